/*
 * A pooled projectile that is launched, moved, aged and then resolved against whatever it touches.
 * Awake and OnLevelWasLoaded prepare non-TRAP bullets and deactivate them for the pool, while TRAP
 * bullets are marked used at once and stay put. Emit places a bullet along a direction and
 * EmitWithForce throws it with rigidbody force; both reset emitter, owner, team and life.
 * FixedUpdate then moves the bullet and counts its life down, and the three trigger callbacks all
 * feed bulletHit, which applies damage according to the bullet type. FreeBullet spawns any
 * explosion bullet and hands the object back to the pool.
 */
using System;
using UnityEngine;

public class Bullet : Poolable
{	
	/// <summary>
	/// Units per second along direction in FixedUpdate, added on top of the weapon's per-step
	/// baseSpeed.
	/// </summary>
	public float speed = 1.0f;
	/// <summary>
	/// Seconds of flight; copied into life on each emit and counted down in FixedUpdate until
	/// FreeBullet runs.
	/// </summary>
	public float lifeCycle = 1.0f;
	/// <summary>
	/// Base damage before the upgrade multiplier that bulletHit applies when an owner is set.
	/// </summary>
	public float damage = 1.0f;
	
	/// <summary>
	/// Copied from the weapon's ownerTeam on emit and compared with Teams.GetTeam of hit objects,
	/// so same-team Spawnables and players are skipped unless References.FriendlyFire is set.
	/// </summary>
	public int emittedByTeam;
	
	public Bullet.BulletType bulletType; 

	/// <summary>
	/// Optional prefab, pooled ten at a time in init and emitted by FreeBullet at this bullet's
	/// position with a zero direction.
	/// </summary>
	public GameObject explosionBullet;
	
	public AudioClip onHitSound;
	
	public GameObject positionIndicator;
	/// <summary>
	/// Created once in init and parented at the bullet's local origin, so it moves with the bullet.
	/// </summary>
	protected GameObject positionIndicatorInstance;

	protected BaseWeapon emitterWeapon;
	/// <summary>
	/// Reset to 0 on each emit and incremented once per FixedUpdate step while the bullet is used.
	/// </summary>
	protected int frameCounter;
	/// <summary>
	/// Cached result of checkParticle from init, so emits walk the hierarchy to play particles only
	/// when a non-looping system exists.
	/// </summary>
	protected bool playParticle;
	
	protected Player owner;

	/// <summary>
	/// NORMAL damages one target and frees itself; AREA damages everything within its collider
	/// radius with distance falloff; TIMED ignores contacts and only expires; TRAP never moves or
	/// expires and deals damage only to players.
	/// </summary>
	public enum BulletType
	{
		NORMAL,
		AREA,
		TIMED,
		TRAP,
	};

	private float life;
	private Vector3 direction;
	/// <summary>
	/// Weapon velocity captured on emit and added whole on every physics step, without being scaled
	/// by deltaTime.
	/// </summary>
	protected Vector3 baseSpeed;

	protected TrailRenderer trailRenderer;

	/// <summary>
	/// Seconds before the trail renderer is turned back on; Emit sets 0.1 and EmitWithForce sets
	/// 0.2.
	/// </summary>
	protected float trailingDelay;

	/// <summary>
	/// Depth-first search of the transform tree that returns true at the first node holding a
	/// non-looping particle system, and false if no node has one.
	/// </summary>
	public bool checkParticle (Transform aParent)
	{
		if (aParent.particleSystem != null && !aParent.particleSystem.loop) {
			return true;
		}
		for (int i = 0; i < aParent.childCount; i++) {
			bool result = checkParticle(aParent.GetChild(i));
			if (result) return result;
		}
		return false;
	}
	
	/// <summary>
	/// Plays every non-looping particle system in the tree, recursing through all children; looping
	/// systems are left alone.
	/// </summary>
	public void playAllParticle (Transform aParent)
	{
		if (aParent.particleSystem != null && !aParent.particleSystem.loop) {
			aParent.particleSystem.Play();
		}
		for (int i = 0; i < aParent.childCount; i++) {
			playAllParticle(aParent.GetChild(i));
		}
	}
	
	/// <summary>
	/// Setup for pool-managed bullets: pre-pools the explosion, caches particle presence, attaches
	/// the indicator and caches the TrailRenderer, which is null when absent and changes how
	/// FreeBullet moves the object.
	/// </summary>
	private void init()
	{
		if (explosionBullet != null) 
		{
			PoolHandler.PoolObject(explosionBullet, 10);
		}

		playParticle = checkParticle(gameObject.transform);

		if (positionIndicator != null)
		{
			positionIndicatorInstance = (GameObject)Instantiate(positionIndicator);
			positionIndicatorInstance.transform.parent = gameObject.transform;
			positionIndicatorInstance.transform.localPosition = new Vector3(0, 0, 0);
		}
		trailRenderer = this.GetComponent<TrailRenderer>();
	}

	void OnLevelWasLoaded()
	{
		// After a level load, non-TRAP bullets rerun init and are deactivated.
		if (bulletType != BulletType.TRAP) 
		{
			init();
			gameObject.SetActive(false);
		}
	}

	private void Awake() 
	{
		if (bulletType != BulletType.TRAP) 
		{
			init();
			// The collider stays off until Emit turns it on, so an idle pooled bullet raises no
			// trigger events.
			gameObject.collider.enabled = false;
			gameObject.SetActive(false);
		}
		else
		{
			// TRAP bullets are marked used immediately, so bulletHit handles their contacts
			// without any emit.
			setUsed();
		}
	}
	
	/// <summary>
	/// A zero position, the default, means use the weapon's emit point for this direction; any
	/// other position spawns the bullet there, as FreeBullet does for explosions.
	/// </summary>
	public void Emit(BaseWeapon weapon, Vector3 direction, Player owner, Vector3 position = new Vector3())
	{
		trailingDelay = 0.1f;
		baseSpeed = weapon.velocity;
		
		frameCounter = 0;
		emitterWeapon = weapon;
		
		this.owner = owner;
		
		if (position == Vector3.zero)
		{
			gameObjectInstance.transform.position = weapon.getEmitPosition(direction);
		}
		else
		{
			gameObjectInstance.transform.position = position;
		}


		// Looks at a point behind along direction, so the forward axis faces opposite to travel.
		gameObjectInstance.transform.LookAt(gameObjectInstance.transform.position - direction);
		
		this.direction = direction;
		life = lifeCycle;

		emittedByTeam = weapon.ownerTeam;
		
		if (playParticle) {
			playAllParticle(gameObjectInstance.transform);
		}

		gameObject.collider.enabled = true;
	}
	

	
	/// <summary>
	/// Throws the bullet physically: direction is left at zero, so FixedUpdate never repositions it
	/// and the rigidbody carries it.
	/// </summary>
	public void EmitWithForce(BaseWeapon weapon, Vector3 targetPosition, Player owner)
	{
        trailingDelay = 0.2f;
        baseSpeed = weapon.velocity;

		frameCounter = 0;
		emitterWeapon = weapon;
		
		this.owner = owner;
		
		gameObjectInstance.transform.position = weapon.getEmitPosition(targetPosition);
		
		Vector3 direction;

		direction.x = targetPosition.x - gameObjectInstance.transform.position.x;
		direction.z = targetPosition.z - gameObjectInstance.transform.position.z;
		direction.y = targetPosition.y - gameObjectInstance.transform.position.y;

		direction = direction.normalized;

		// The push is 500 along the weapon's forward, with only y replaced by the normalized aim
		// y, which lies between -1 and 1; aiming straight down gives y = -1 against 500 forward.
		Vector3 newForce = weapon.gameObject.transform.forward * 500.0f;
		newForce.y = direction.y;

		// Random torque of 0 to 12 about x and 0 to -6 about y, so each throw tumbles differently.
		Vector3 newTorque = new Vector3(UnityEngine.Random.value * 12.0f, -UnityEngine.Random.value * 6.0f, 0.0f);

		rigidbody.AddForce(newForce);
		rigidbody.AddTorque(newTorque);
		
		this.direction = Vector3.zero;
		life = lifeCycle;
		
		emittedByTeam = weapon.ownerTeam;
		
		if (playParticle) {
			playAllParticle(gameObjectInstance.transform);
		}
		
		gameObject.collider.enabled = true;
	}
	
	/// <summary>
	/// Spawns the explosion bullet at the current position first, then moves this object away and
	/// returns it to the pool.
	/// </summary>
	private void FreeBullet()
	{
		if (explosionBullet != null)
		{
			Bullet bullet = (Bullet)PoolHandler.GetObject(explosionBullet);
			bullet.Emit(emitterWeapon, Vector3.zero, owner, gameObjectInstance.transform.position);			
		}
		
		// Bullets without a trail, and TIMED ones, are moved to x 1000, z 1000 and a random y from
		// 1000 to 1999.
		if (trailRenderer == null || bulletType == BulletType.TIMED) 
		{
			gameObjectInstance.transform.position = new Vector3(1000, 1000 + UnityEngine.Random.Range(0, 1000), 1000);
		}
		
		// With a trail, the renderer is switched off before the move so no streak is drawn to the
		// far position; FixedUpdate turns it back on after trailingDelay.
		if (trailRenderer != null)
		{
			trailRenderer.enabled = false;
			gameObjectInstance.transform.position = new Vector3(1000, 1000 + UnityEngine.Random.Range(0, 1000), 1000);
		}
		
		PoolHandler.FreeObject(gameObjectInstance);

	}

	private void FixedUpdate()
	{
		
		// Only bullets the pool has marked used are simulated, and TRAP bullets return at once, so
		// they never age.
		if (getUsed())
		{	
			if (bulletType == BulletType.TRAP) return;
			
			Vector3 tmpPosition = gameObjectInstance.transform.position;
			
			// Example: speed 10, direction (1,0,0), deltaTime 0.02 and baseSpeed (0.1,0,0) advance
			// x by 0.2 + 0.1 = 0.3 per step.
			tmpPosition.x = tmpPosition.x + direction.x * speed * Time.deltaTime + baseSpeed.x;
			tmpPosition.y = tmpPosition.y + direction.y * speed * Time.deltaTime + baseSpeed.y;			
			tmpPosition.z = tmpPosition.z + direction.z * speed * Time.deltaTime + baseSpeed.z;
			
			// A zero direction, as from EmitWithForce or an explosion, leaves the position to
			// physics or in place.
			if (direction != Vector3.zero)
			{
				gameObjectInstance.transform.position = tmpPosition;
			}
			
			if (trailRenderer != null && trailingDelay>0)
			{
				// We delay this a little because if the weapons reloads sooner the trail from an immediate reload will be visible.
				trailingDelay -= Time.deltaTime;
				if (trailingDelay<=0)
				{
					trailRenderer.enabled = true;
				}
			}
			
			life -= Time.deltaTime;
			// With lifeCycle 1 and a fixed step of 0.02, FreeBullet runs on the 50th step.
			if (life <= 0) FreeBullet();
			
			frameCounter++;
			
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Entering, staying in and leaving a trigger all call bulletHit, so a contact is resolved
		// on every physics step while the colliders overlap.
		bulletHit(other);
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		bulletHit(other);
	}
	
	void OnTriggerStay(Collider other)
	{
		bulletHit(other);
	}
	
	
	
	/// <summary>
	/// Damage is scaled by the upgrade table when an owner exists. AREA bullets gather every
	/// collider within their capsule or sphere radius, while other types use only the touched
	/// collider. Each target is checked as Destroyable, then Spawnable, then NonFunctionalObject,
	/// then PlayerHandler, and the first match handles it.
	/// </summary>
	private void bulletHit(Collider other)
	{
		if (getUsed())
		{
			if (bulletType == BulletType.TIMED) return;
			
			float modifedDamage = damage;

			if (owner != null)
			{
				modifedDamage = modifedDamage * References.upgradeWeaponModifer[World.upgradeWeaponValue];
			}

			float howBigRadius = 1.0f;

			if (bulletType == BulletType.AREA)
			{
				// Exact type checks; any other collider type keeps the radius of 1.
				if(base.collider.GetType() == typeof(CapsuleCollider))
				{
					howBigRadius = ((CapsuleCollider)base.collider).radius;
				}

				if(base.collider.GetType() == typeof(SphereCollider))
				{
					howBigRadius = ((SphereCollider)base.collider).radius;
				}
			}

			Collider[] hitCollider;

			if (bulletType == BulletType.AREA)
			{
				hitCollider = Physics.OverlapSphere(gameObject.transform.position, howBigRadius);
			}
			else
			{
				hitCollider = new Collider[]{other};
			}

			if (onHitSound != null)
			{
				SoundControl.PlaySfx(onHitSound, gameObjectInstance);
			}
			
			

			foreach(Collider hC in hitCollider)
			{
				try
				{
					Vector3 hitPosition;
					GameObject hitGO;

					// NORMAL uses the bullet's own position and the touched object, since its list
					// holds only that collider.
					if (bulletType == BulletType.NORMAL)
					{
						hitPosition =  gameObject.transform.position;
						hitGO = other.gameObject;
					}
					else
					{
						hitPosition =  hC.transform.position;
						hitGO = hC.gameObject;
					}


					Destroyable destroyable = hitGO.GetComponent<Destroyable>();
					if (destroyable != null)
					{
						// Destroyables register a hit for every bullet type, including TIMED and
						// TRAP types that deal no damage here.
						emitterWeapon.addHit();
									
						if (bulletType == BulletType.NORMAL)
						{
							destroyable.hit(modifedDamage, hitPosition, owner);
							FreeBullet();
							return; 
						}
						else if (bulletType == BulletType.AREA)
						{
							// Area damage is full within 10 units and falls with distance beyond:
							// at 20 it is halved.
							destroyable.hit(modifedDamage / Mathf.Max(1f, Vector3.Distance(gameObjectInstance.transform.position, hitPosition)/10), hitPosition, owner);
						}
						
						continue;
					}
						

					Spawnable spawnable = hitGO.GetComponent<Spawnable>();
					if (spawnable != null)
					{
						// Same-team Spawnables are skipped unless friendly fire is on; they then
						// fall through to the later checks.
						if (References.FriendlyFire || Teams.GetTeam(hitGO) != emittedByTeam) 
						{
							emitterWeapon.addHit();
							
							if (bulletType == BulletType.NORMAL)
							{
								spawnable.hit(modifedDamage, hitPosition, owner);
								FreeBullet();
								return; 
							}
							else if (bulletType == BulletType.AREA)
							{
								spawnable.hit(modifedDamage / Mathf.Max(1f, Vector3.Distance(gameObjectInstance.transform.position, hitPosition)/10), hitPosition, owner);
							}
							
							continue;
						}
					}

					NonFunctionalObject nonFunctionalObject = hitGO.GetComponent<NonFunctionalObject>();
					if (nonFunctionalObject != null)
					{
						if (bulletType == BulletType.NORMAL)
						{
							nonFunctionalObject.hit(modifedDamage, hitPosition, owner);
							
							FreeBullet();
							return;
						}
						else if (bulletType == BulletType.AREA)
						{
							nonFunctionalObject.hit(modifedDamage / Mathf.Max(1f, Vector3.Distance(gameObjectInstance.transform.position, hitPosition)/10), hitPosition, owner);
						}
						
						continue;
					}


					
					PlayerHandler playerHandler = hitGO.GetComponent<PlayerHandler>();
					// A player counts only when getPlayer().nextPlayer is null and its team is
					// defined.
					if (playerHandler != null && playerHandler.getPlayer().nextPlayer == null)
					{
						if (Teams.GetTeam(hitGO) == Teams.Team.Undefined) continue;

						if (References.FriendlyFire || Teams.GetTeam(hitGO) != emittedByTeam) 
						{
							// TRAP hits are not counted on the emitter weapon.
							if (bulletType != BulletType.TRAP) emitterWeapon.addHit();
							
							if (bulletType == BulletType.NORMAL)
							{
								playerHandler.hit(modifedDamage, hitPosition);
								
								FreeBullet();
								return;
							}
							else if (bulletType == BulletType.AREA)
							{
								playerHandler.hit(modifedDamage / Mathf.Max(1f, Vector3.Distance(gameObjectInstance.transform.position, hitPosition)/10), hitPosition);
								
							}				
							else if (bulletType == BulletType.TRAP)
							{
								// A TRAP deals full damage to the first matching player and
								// returns without freeing itself, so each later trigger call on an
								// overlapping player hits again.
								playerHandler.hit(modifedDamage , hitPosition);
								
								return;
							}					
							
							continue;
						}
					}

				}
				catch(Exception e)
				{
					// A failure on one target is logged and the loop goes on to the next collider.
					Debug.Log("Error:" + e);
				}
			}
			
			if (bulletType == BulletType.NORMAL)
			{
				// A NORMAL bullet whose contact matched no damaging branch is freed here as well,
				// so every resolved contact ends it.
				FreeBullet();
			}

			if (bulletType == BulletType.AREA)
			{
				// AREA bullets turn their collider off after one resolution; later contacts are
				// ignored until the next Emit turns it back on, while life keeps counting down.
				gameObject.collider.enabled = false;
			}
		}
	}
}
