/*
 * Fires pooled bullets under an ammo count and a fire delay, plays muzzle and shell particles, and
 * counts shots and hits. init must run first. It parents the weapon instance under the player,
 * parks it at a far local position, finds the muzzle particle objects in the player's hierarchy
 * and fills the bullet pool. shot spends ammo and sets isMuzzle, and a later playMuzzle call
 * consumes that flag to emit one particle burst per shot. When ammo runs out, shot plays an empty
 * sound and switches the owner to weapon 0. activate and deActivate show and hide the weapon by
 * moving it.
 */
using UnityEngine;

public class Weapon : BaseWeapon
{
	private int idx;
	private bool isMuzzle;
	private GameObject target = null;
	private GameObject muzzleObject;
    private GameObject[] muzzleChildObjects; // muzzles
    private GameObject[] bulletShellChildObjects; // bulletshell
    private Vector3 muzzlePosition;
    public GameObject icon;
    public string anim_name_prefix;
    protected int noShot;
    protected int noHit;

	public float weightMultiplier = 1.0f;

	/// <summary>
	/// -1 means unlimited ammo; shot and addBullet leave it at -1.
	/// </summary>
	protected int bulletCount = -1;
	public void setBullet(int count)
	{
		bulletCount = count;
		
		// The label is refreshed only for positive counts, so setting 0 or -1 leaves the old text.
		if ( count > 0 )
		{
			InGameGuiHandler.setLabel(idx, bulletCount.ToString());
		}
	}
	public void addBullet(int count)
	{
		// With unlimited ammo the count stays -1, but a positive count still updates the label:
		// addBullet(5) shows "-1".
		if( bulletCount != - 1 )
		{
			bulletCount += count;
		}
		
		if ( count > 0 )
		{
			InGameGuiHandler.setLabel(idx, bulletCount.ToString());
		}
	}
	
	public GameObject getTarget()
	{
		return target;
	}

	public void setTarget(GameObject target)
	{
		this.target = target;
	}

	public int getBulletCount()
	{
		return bulletCount;
	}

    public int getIdx()
    {
        return idx;
    }
    public string getAnimNamePrefix()
    {
        return anim_name_prefix;
    }
	public void rotate(float angle)
	{
        gameObjectInstance.transform.eulerAngles = new Vector3(0.0f, angle, 0.0f);
	}

	public GameObject FindMuzzleObject(Transform aParent, string aName)
	{
	   // Depth-first search for the first descendant whose name starts with aName, ignoring case.
	   // Each child is tested before its own children, and null is returned when nothing matches.
	   for (int i = 0; i < aParent.childCount; i++)
	   {
			if (aParent.GetChild(i).name.ToLower().StartsWith(aName.ToLower()))
			{
				return aParent.GetChild(i).gameObject;
	       }
		   
		   GameObject res = FindMuzzleObject(aParent.GetChild(i), aName);

		   if (res != null)
		   {
		   		return res;
		   }
	   }
		
	   return null;
	}

    Animation shotAnimation;

	public void init(GameObject gameObjectInstance, GameObject player, int idx, int ownerTeam, Player owner)
	{
		this.owner = owner;
		this.gameObjectInstance = gameObjectInstance;
        this.gameObjectInstance.transform.parent = player.transform;
        // The far offset keeps the weapon out of view until activate moves it.
        this.gameObjectInstance.transform.localPosition = new Vector3(1000.0f, 1000.0f, 1000.0f);
		this.idx = idx;
		this.ownerTeam = ownerTeam;
        // The muzzle parent is found under the player by this component's object name.
        GameObject muzzleParent = FindMuzzleObject(player.transform, gameObject.name);
        if (muzzleParent != null && muzzleParent.animation != null)
        {
            shotAnimation = muzzleParent.animation;
        }
		if (muzzleParent != null && muzzleParent.transform.childCount > 0)
		{
			muzzleObject = FindMuzzleObject(muzzleParent.transform, "p_muzzle");
			// Looping is turned off so particles appear only when playMuzzle emits them.
			muzzleObject.particleSystem.loop = false;

            if (muzzleObject.transform.childCount > 0)
            {
                // find cloned muzzles and bulletshells
                // and assign to GameObject[]
                int noMuzzle = 0;
                int noBulletshell = 0;
                // Two passes: the first counts children to size the arrays, the second fills them.
                // A name containing both "muzzle" and "bulletshell" lands in both arrays.
                for (int i = 0; i < muzzleObject.transform.childCount; i++)
                {
                    if(muzzleObject.transform.GetChild(i).name.Contains("muzzle"))
                    {
                        noMuzzle++;
                    }
                    if (muzzleObject.transform.GetChild(i).name.Contains("bulletshell"))
                    {
                        noBulletshell++;
                    }
                }
                muzzleChildObjects = new GameObject[noMuzzle];
                bulletShellChildObjects = new GameObject[noBulletshell];
                noMuzzle = 0;
                noBulletshell = 0;
                for (int i = 0; i < muzzleObject.transform.childCount; i++)
                {
                    if(muzzleObject.transform.GetChild(i).name.Contains("muzzle"))
                    {
                        muzzleChildObjects[noMuzzle] = muzzleObject.transform.GetChild(i).gameObject;
                        muzzleChildObjects[noMuzzle].particleSystem.loop = false;
                        noMuzzle++;
                    }
                    if (muzzleObject.transform.GetChild(i).name.Contains("bulletshell"))
                    {
                        bulletShellChildObjects[noBulletshell] = muzzleObject.transform.GetChild(i).gameObject;
                        bulletShellChildObjects[noBulletshell].particleSystem.loop = false;
                        noBulletshell++;
                    }
                }
            }
		}
		
		// A bulletPoolCount of 0 falls back to the shared default pool size.
		if(bulletPoolCount==0)
			PoolHandler.PoolObject(bullet, References.BulletPoolCount);
		else
			PoolHandler.PoolObject(bullet, bulletPoolCount);
		
		init();
	}

	protected Vector3 prevPosition;
	
	public void playMuzzle()
	{
        if (muzzleObject != null)
        {
            muzzlePosition = muzzleObject.transform.position;
        }

		// shot sets isMuzzle and this clears it, so each shot yields at most one burst however
		// often this is called.
		if (isMuzzle)
		{
            if (muzzleObject != null)
            {
                muzzleObject.particleSystem.Emit(1);
            }
            if (muzzleChildObjects != null && muzzleChildObjects.Length > 0)
            {
                foreach (GameObject muzzle in muzzleChildObjects)
                {
                    muzzle.particleSystem.Emit(1);
                }
            }
            if (bulletShellChildObjects != null && bulletShellChildObjects.Length > 0)
            {
                foreach (GameObject bulletshell in bulletShellChildObjects)
                {
                    bulletshell.particleSystem.Emit(1);
                }
            }

            isMuzzle = false;
		}
	}

    public void deActivate()
    {
        gameObjectInstance.transform.localPosition = new Vector3(1000.0f, 1000.0f, 1000.0f);
    }
    public void activate()
    {
        gameObjectInstance.transform.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
    }
    public void activate(Vector3 position)
    {
        gameObjectInstance.transform.localPosition = position;
    }

	public override Vector3 getEmitPosition(Vector3 direction)
	{
		if (muzzleObject != null)
		{
			return muzzleObject.transform.position;
		}

		// With no muzzle, the bullet starts offset from the weapon by 4 units horizontally and 2
		// vertically: direction (1,0,0) gives +4 on x, (0,1,0) gives +2 on y.
		Vector3 position = getGameObjectInstance().transform.position;
		
		position.x += (direction.x * 4.0f);
		position.y += (direction.y * 2.0f);
		position.z += (direction.z * 4.0f);
		
		return position;
	} 
	public void resetTarget() {
		target = null;		
	}
	
	public void shot(Vector3 direction)
	{
		// Fires when ammo remains or is unlimited and at least delayOnFire seconds have passed
		// since lastFire.
		if ((bulletCount > 0) || (bulletCount == -1))
		{
			if (lastFire + delayOnFire <= Time.time)
			{
				target = null;
				Bullet inst = (Bullet)PoolHandler.GetObject(bullet);
				
				if (bulletCount > 0)
				{
					bulletCount--;
				}

				inst.Emit(this, direction, owner, new Vector3());
				
				if (shotSound != null)
				{
					// A random volume of 0.7 to 1 and pitch of 0.85 to 1 vary repeated shots.
					shotSound.volume = Random.Range(0.7f, 1.0f);
					shotSound.pitch = Random.Range(0.85f, 1.0f);
					
					shotSound.Play();
				}

				noShot++;
				
				lastFire = Time.time;
				
				isMuzzle = true;
				readyForShoot = true;

                if (shotAnimation != null)
                    shotAnimation.Play();
			}
		}
		else
		{
			// The empty branch also waits for the delay, then sets lastFire one second ahead, so
			// the empty sound and message repeat at most every delayOnFire + 1 seconds.
			if (lastFire + delayOnFire <= Time.time)
			{
                SoundControl.PlaySfx(emptySound, gameObject);

				MessageHandler.outOfAmmoMessage();

				lastFire = Time.time + 1.0f;

				target = null;

				if (owner != null) 
				{
					owner.setCurrentWeapon(0);
				}
			}
		}
	}

    public bool ready()
    {
        // Weapons with a delay of 0.3 s or less always report ready. Slower ones report ready once
        // per shot, because this read clears the flag that shot set.
        if (delayOnFire <= 0.3f)
        {
            return true;
        }

        if (readyForShoot)
        {
            readyForShoot = false;
            return true;
        }

        return false;
    }

	public GameObject getGameObjectInstance()
	{
		return gameObjectInstance;
	}


	public override void addHit()
	{
		noHit++;
	}

	public int getNoShot()
	{
		return noShot;
	}

	public int getNoHit()
	{
		return noHit;
	}

	private void OnWillRenderObject()
	{
		Vector3 pos = gameObject.transform.position;

		// velocity here is displacement since the previous render callback, not per second.
		velocity = pos - prevPosition;

		prevPosition = pos;
	}
}
