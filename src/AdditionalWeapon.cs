/*
 * Runs a secondary weapon carried by a player. init parents it to the player, parks it out of
 * view, pools its bullets and caches the shot sound, and it must run before shot. Firing is gated
 * by lastFire and delayOnFire, bullets leave from the parent weapon's emit point, and shot and hit
 * counts accumulate.
 */
using UnityEngine;

public class AdditionalWeapon : BaseWeapon
{
    protected int noShot = 0;
    protected int noHit = 0;
    private Weapon parentWeapon;

    public void init(UnityEngine.GameObject gameObjectInstance, UnityEngine.GameObject player, int idx, int ownerTeam, Player owner, Weapon parentWeapon)
    {
        this.owner = owner;
        this.gameObjectInstance = gameObjectInstance;
        this.gameObjectInstance.transform.parent = player.transform;
        // A local offset of 1000 on each axis parks the weapon far from the player; deActivate
        // reuses this spot.
        this.gameObjectInstance.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
        this.ownerTeam = ownerTeam;
        this.parentWeapon = parentWeapon;

        // A bulletPoolCount of 0 falls back to References.BulletPoolCount.
        if (this.bulletPoolCount == 0) { PoolHandler.PoolObject(this.bullet, References.BulletPoolCount); }
        else { PoolHandler.PoolObject(this.bullet, this.bulletPoolCount); }

        base.init();
    }

    public void deActivate()
    {
        this.gameObjectInstance.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
    }

    public void activate()
    {
        this.gameObjectInstance.transform.localPosition = new Vector3(0, 2, 0);
    }

    public void activate(Vector3 position)
    {
        this.gameObjectInstance.transform.localPosition = position;
    }

    public override Vector3 getEmitPosition(Vector3 direction)
    {
        return this.parentWeapon.getEmitPosition(direction);
    }

    public void shot(Vector3 direction)
    {
        if ((this.lastFire + this.delayOnFire) <= Time.time)
        {
            Bullet b = (Bullet)PoolHandler.GetObject(this.bullet);
            b.Emit(this, direction, this.owner, Vector3.zero);
            if (this.shotSound != null)
            {
                this.shotSound.Play();
            }
            this.noShot++;
            this.lastFire = Time.time;
            // ready consumes this flag, so a slow weapon reports ready once per shot.
            this.readyForShoot = true;
        }
        
    }

    public float getNextShotPercent()
    {
        // Share of the cooldown still left: with delayOnFire 2 and 0.5 s since the last shot this
        // is 1 - 0.25 = 0.75; it drops below 0 once the full delay has passed.
        return 1f - ((Time.time - this.lastFire) / this.delayOnFire);
    }

    public bool ready()
    {
        if (this.delayOnFire <= 0.3f)
        {
            //fast gun
            return true;
        }

        if (this.readyForShoot)
        {
            this.readyForShoot = false;
            return true;
        }

        return false;	
    }

    public UnityEngine.GameObject getGameObjectInstance()
    {
        return this.gameObjectInstance;
    }

    public override void addHit()
    {
        this.noHit++;	
    }

    public int getNoShot()
    {
        return this.noShot;	
    }

    public int getNoHit()
    {
        return this.noHit;	
    }
}
