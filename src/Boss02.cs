/*
 * Runs a pooled minigun boss together with a lava hazard. Start caches the body renderer, the
 * minigun in the right hand and the HP bar. It also caches four lava slots, each pairing a scene
 * corner emitter with an extra fire emitter. While the game is in play and the boss is used,
 * FixedUpdate first schedules and ages lava eruptions, then steps the phase machine. Walk turns
 * toward the player until within 15 units, Fire tracks and shoots for 2 seconds, and StopFire
 * returns to Walk. setUsed faces the player and attaches a hitter to them, and freeObject removes
 * it.
 */
using UnityEngine;
using System.Collections;

public class Boss02 : Spawnable {
	
	bool isKilled = false;
	Phases phase = Phases.Nothing;
	GameObject fireGameObject;
	float phaseTime = 0f;
	UISprite iconSprite;
	public GameObject messageIcon;
	public GameObject smokeTorch;
	GameObject playerGO;
	GameObject enemyHitter;
	/// <summary>
	/// Current yaw in degrees, written to the transform by rotate. Walk and Fire add small turns to
	/// it each step.
	/// </summary>
	float dirAngle = 0;
	float fireAngle = 0f;
	Weapon weapon;

	Vector3 lastWayPoint = new Vector3(0,0,100000);
	
	bool firstTime = true;
	/// <summary>
	/// Seconds until the next eruption. The first comes 2 s in, and each later gap is the previous
	/// delay_lava_fire_timer.
	/// </summary>
	float start_lava_fire_timer = 2f;
	/// <summary>
	/// Shrinks by delay_reduce per eruption down to min_delay. The gaps therefore run 2, 4, 3.7,
	/// 3.4 and so on down to 2.2, then stay at 2.
	/// </summary>
	float delay_lava_fire_timer = 4f;
	float delay_reduce = 0.3f;
	float min_delay = 2f;

	/// <summary>
	/// Seconds left for each slot; zero or below means the slot is free.
	/// </summary>
	float[] lava_timers;

	/// <summary>
	/// Each eruption lasts 6 s. The extra fire joins once 4 s remain, that is, 2 s in.
	/// </summary>
	float lava_fire_length = 6f;
	float lava_extra_fire_start = 4f;

	/// <summary>
	/// Index-matched with lava_corners and lava_timers, so slot i drives fires[i], corners[i] and
	/// timers[i].
	/// </summary>
	LavaGameObject[] lava_fires;
	LavaGameObject[] lava_corners;

	float rotateSpeed = 1f;
	
	void init() {

		origMaterial = transform.Find("boss_blackman_01").renderer.sharedMaterial;
		
		onHitRenderer = transform.Find("boss_blackman_01").renderer;

		GameObject weaponGO = gameObject.transform.Find("mixamorig:Hips")
			.Find("mixamorig:Spine").Find("mixamorig:Spine1")
				.Find("mixamorig:Spine2").Find("mixamorig:RightShoulder")
				.Find("mixamorig:RightArm").Find("mixamorig:RightForeArm")
				.Find("mixamorig:RightHand").Find("Weapons_Minigun_01").gameObject;
		// Captures the hand-relative position and parent before weapon.init. It then puts the
		// weapon back under that parent and activates it at the captured position.
		Vector3 pos = weaponGO.transform.localPosition;
		Transform parent = weaponGO.transform.parent;
		weapon = weaponGO.GetComponent<Weapon>();
		weapon.init(weaponGO, gameObject, 0, Teams.TeamB, null);
		weaponGO.transform.parent = parent;
		weapon.activate(pos);
		
		maxHp = hp;
		if(hpBar != null){
			GameObject hpBarGo = (GameObject) Instantiate(hpBar);
			
			hpBarGo.name = "HPBar_" + gameObject.name;
			hpBarGo.transform.position = new Vector3(-1000, -1000, 0);
			hpBarInstance = hpBarGo.GetComponent<UISprite>();
			UISprite hpLostBarInstance = hpBarGo.transform.GetChild(1).GetComponent<UISprite>();
			iconSprite = hpBarGo.transform.GetChild(0).GetComponent<UISprite>();
		}

		// Each slot object is created and given its GameObject before active is set, because the
		// setter reads gameObject.collider.
		lava_fires = new LavaGameObject[4];
		for(int i=0; i<4; i++) {
			lava_fires[i] = new LavaGameObject();
		}

		lava_fires[0].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("p_lava_fire_01").gameObject;
		lava_fires[1].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("p_lava_fire_02").gameObject;
		lava_fires[2].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("p_lava_fire_03").gameObject;
		lava_fires[3].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("p_lava_fire_04").gameObject;

		// Clearing active also disables the fire emitters' colliders. The corners keep their
		// default false without their colliders being touched.
		lava_fires[0].active = false;
		lava_fires[1].active = false;
		lava_fires[2].active = false;
		lava_fires[3].active = false;

		lava_corners = new LavaGameObject[4];
		for(int i=0; i<4; i++) {
			lava_corners[i] = new LavaGameObject();
		}
		
		lava_corners[0].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("props_lava_02").Find("corner_01").gameObject;
		lava_corners[1].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("props_lava_02").Find("corner_02").gameObject;
		lava_corners[2].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("props_lava_02").Find("corner_03").gameObject;
		lava_corners[3].gameObject = GameObject.Find("Buildings").transform.Find("Props_Lattice_01")
			.Find("props_lava_02").Find("corner_04").gameObject;

		lava_timers = new float[4];
	}
	// Use this for initialization
	void Start () {
		init();
		gameObject.SetActive(false);
	}
	
	public override void changeToKilled() {
		if(!isKilled) {
			isKilled = true;
			
			gameObject.collider.enabled = false;
			gameObject.rigidbody.useGravity = false;
			CameraHandler.shakeCamera(2f);
			StartCoroutine(LateKilled());
			base.changeToKilled();

			GameObject.Find("Collider_group").transform.Find("Collider_boss").Find("Collider_Boss").gameObject.SetActive(false);

			if(smokeTorch != null){
				GameObject newSmokeTorch = (GameObject) Instantiate(smokeTorch);
				newSmokeTorch.SetActive(true);
				newSmokeTorch.transform.position = new Vector3(World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.x,
				                                               World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.y,
				                                               World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.z);
			}
		}
	}
	
	IEnumerator LateKilled() {
		if(killedAnimations != null && killedAnimations.Length > 0) {
			string killedAnimation = killedAnimations[Random.Range(0,killedAnimations.Length)];
			phase = Phases.Death;
			playAnim (killedAnimation);
			
			Debug.Log("killed anim:"+killedAnimation+", legth:"+gameObject.animation[killedAnimation].clip.length);
			
			
			yield return new WaitForSeconds(gameObject.animation[killedAnimation].clip.length);
			
			gameObject.collider.enabled = false;
		} else {
			FreeSpawnable();
		}
	}
	
	
	#region Spawnable functions
	
	
	public override void setUsed() {
		base.setUsed();
		Teams.AddToTeam(Teams.TeamBList, gameObject);
		
		isKilled = false;
		phase = Phases.FirstStep;

		// freeObject destroys the hitter, so a reused boss adds only its own.
		enemyHitter = new GameObject();
		
		playerGO = GameObject.Find("World").gameObject.GetComponent<World>().getPlayer().gameObject;
		enemyHitter.transform.parent = playerGO.transform;
		enemyHitter.name = "BossHitter";
		// The hitter sits 2 units below the player, with a taller 2x12x2 box than the flamethrower
		// boss uses.
		enemyHitter.transform.localPosition = new Vector3(0,-2f,0);
		enemyHitter.layer = LayerMask.NameToLayer("Boss01Hitter");
		
		BoxCollider hitboxCollider = enemyHitter.AddComponent<BoxCollider>();
		hitboxCollider.size = new Vector3(2, 12, 2);
		
		Boss01HitHandler enemyHitHandler = enemyHitter.AddComponent<Boss01HitHandler>();
		enemyHitHandler.init(playerGO);

		// Unity reports collision and trigger events only when one side has a Rigidbody. Making it
		// kinematic keeps the hitter moving only with the player's transform.
		Rigidbody playerRigidbody = enemyHitter.AddComponent<Rigidbody>();
		playerRigidbody.isKinematic = true;

		// Faces the player at spawn; Walk turns the boss step by step from there.
		dirAngle = directionToAngle(getDirection());
		rotate(dirAngle);

	}
	
	public override void freeObject() {
		Teams.RemoveFromTeam(Teams.TeamBList, gameObject);
		
		isKilled = false;
		phase = Phases.Nothing;
		Destroy(enemyHitter);

		base.freeObject();
	}
	
	public override void FreeSpawnable() {
		gameObjectInstance.transform.position = new Vector3(1000,1000 + Random.Range(0,1000), 1000);
		gameObject.collider.enabled = true;
		gameObject.rigidbody.useGravity = true;

		base.FreeSpawnable();
	}
	
	#endregion
	
	#region Enemy functions
	
	public enum Phases {
		Nothing,
		FirstStep,
		Walk,
		StartFire,
		Fire,
		StopFire,
		Idle,
		Death
	}
	
	
	protected void playAnim(string animName) {
		if(!gameObject.animation.IsPlaying(animName)) {
			gameObject.animation.CrossFade(animName, 0.3f);
		}
	}
	
	public override void showHpBar() {
		if(hpBarInstance != null) {
			hpBarInstance.gameObject.transform.localPosition = new Vector3(0, -115, 0);
			iconSprite.transform.localPosition = new Vector3(-105, -15, 0);
			hpBarInstance.fillAmount = hp / (maxHp * World.GetHPMultiplier());
		}
	}

	/// <summary>
	/// Returns the unit vector from boss to player in 3D. Vector3.normalized returns zero when the
	/// two positions coincide.
	/// </summary>
	private Vector3 getDirection()
	{
		return new Vector3((playerGO.transform.position.x - gameObject.transform.position.x),
		                   (playerGO.transform.position.y - gameObject.transform.position.y),
		                   (playerGO.transform.position.z - gameObject.transform.position.z)).normalized;
	}

	/// <summary>
	/// Converts a direction to a yaw in degrees from its x and z only. For example, (0,0,1) gives
	/// atan2(1,0) = 90, minus 90 = 0, and (1,0,0) gives 180 - 90 = 90. Results lie in (-270, 90].
	/// </summary>
	private float directionToAngle(Vector3 direction){
		float x = 0f - direction.x;
		float y = 0f + direction.z;
		
		float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg - 90;
		
		return angle;
	}

	private void rotate(float angle)
	{
		gameObject.transform.localEulerAngles = new Vector3(0, angle, 0);
	}
	
	private float getRange(){
		return Vector3.Distance(playerGO.transform.position, gameObject.transform.position);
	}

	void FixedUpdate () {
		if(InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && getUsed()) {
			if(hp > 0) {
				// New eruptions are scheduled only while the boss has hp. Eruptions already
				// running still age and stop below.
				start_lava_fire_timer -= Time.deltaTime;
				if(start_lava_fire_timer <= 0) {
					start_lava_fire_timer = delay_lava_fire_timer;
					delay_lava_fire_timer -= delay_reduce;
					if(delay_lava_fire_timer < min_delay) {
						delay_lava_fire_timer = min_delay;
					}

					// Starts at a random slot from 0 to 3 and scans at most all four, wrapping to
					// 0, for a free one. If all are busy, this interval passes without an
					// eruption. Example: if slot 2 is busy and slot 3 is free, slot 3 is used.
					int index = Random.Range(0,4);
					
					for(int i = 0; i < 4; i++) {
						if(lava_timers[index] <= 0f) {
							break;
						}
						index++;
						if(index >= 4) {
							index = 0;
						}
					}
					if(lava_timers[index] <= 0f) {
						lava_timers[index] = lava_fire_length;
					}
				}


			}
			
			for(int i = 0; i < 4; i++) {

				// Exact equality works because the scheduler above sets the timer to
				// lava_fire_length in this same step, before the decrement at the end of this
				// loop.
				if(lava_timers[i] == lava_fire_length && !lava_corners[i].active) {
					lava_corners[i].gameObject.particleSystem.Play();
					lava_corners[i].active = true;
				}

				if(lava_timers[i] <= lava_extra_fire_start && lava_timers[i] > 0f && !lava_fires[i].active) {
					lava_fires[i].gameObject.particleSystem.Play();
					lava_fires[i].active = true;
				}

				if(lava_timers[i] <= 0f && lava_corners[i].active) {
					lava_corners[i].gameObject.particleSystem.Stop();
					lava_corners[i].active = false;
					lava_fires[i].gameObject.particleSystem.Stop();
					lava_fires[i].active = false;
				}

				// Timers keep counting below zero, and any value at or below zero reads as free.
				lava_timers[i] -= Time.deltaTime;
			}

			if(hp > 0) {
				showHpBar();
			} else {
				hideHpBar();
			}
			if(!isKilled) {
				switch(phase) {
				case Phases.FirstStep:
					phase = Phases.Walk;
					break;
				case Phases.Walk:
					playAnim("hero_minigun_walk_01");

					Vector3 direction = getDirection();
					float aimAngle = directionToAngle(direction);
					
					// Turns at most 2 degrees per step, the short way round. The difference gets
					// 360 added when it is negative. Values up to 180 turn positive and larger
					// ones turn negative. Example: aim 30 and yaw 350 give -320 + 360 = 40, so the
					// turn is +2; aim 10 and yaw 20 give 350, so the turn is -2.
					float angleFinish = aimAngle - dirAngle;
					
					if(angleFinish < 0){
						angleFinish += 360;
					}

					if(angleFinish > 2 && angleFinish <= 180){
						angleFinish = 2;
					}
					
					if(angleFinish < -2 || angleFinish > 180){
						angleFinish = -2;
					}
					
					dirAngle += angleFinish;
					
					if(dirAngle > 360)
					{
						dirAngle -= 360;
					}
					
					rotate(dirAngle);

					if(getRange() < 15){
						phase = Phases.StartFire;
					}
					break;
				case Phases.StartFire:
					phase = Phases.Fire;
					phaseTime = Time.time;
					break;
				case Phases.Fire:
					playAnim("hero_minigun_shoot_01");
					if(Time.time > phaseTime + 2f) {
						phase = Phases.StopFire;
					}

					direction = getDirection();
					aimAngle = directionToAngle(direction);
					angleFinish = aimAngle - dirAngle;
					if(angleFinish < 0){
						angleFinish += 360;
					}

					// Tracking speed adapts. Within 4.5 degrees of the aim it drops by 0.2 per
					// step; otherwise it grows by 0.05. It is clamped to 1..5.5, so from 1 it
					// takes 90 steps to reach 5.5.
					if(Mathf.Abs(angleFinish) < 4.5f){
						rotateSpeed -= 0.2f;
					} else {
						rotateSpeed += 0.05f;
					}
					if(rotateSpeed < 1f) {
						rotateSpeed = 1f;
					}
					if(rotateSpeed > 5.5f) {
						rotateSpeed = 5.5f;
					}

					// The clamp only picks a side. A difference above 1 and up to 180 turns by
					// +rotateSpeed, one above 180 turns by -rotateSpeed, and one within ±1 is
					// applied exactly. Example: a difference of 40 with rotateSpeed 3 turns +3.
					if(angleFinish > 1 && angleFinish <= 180){
						angleFinish = 1;
					}
	
					if(angleFinish < -1 || angleFinish > 180){
						angleFinish = -1;
					}

					if(angleFinish == 1){
						fireAngle = rotateSpeed;
					}
					if(angleFinish == -1){
						fireAngle = rotateSpeed * -1;
					}
					if(angleFinish > -1 && angleFinish < 1) {
						fireAngle = angleFinish;
					}

					dirAngle += fireAngle;
					
					rotate(dirAngle);
					weapon.shot(weapon.gameObject.transform.forward);
					break;
				case Phases.StopFire:
					// StopFire returns to Walk at once, so firing resumes on the next Walk step if
					// the player is still within 15 units.
					phase = Phases.Walk;
					phaseTime = Time.time;
					break;
				case Phases.Idle:
					playAnim("hero_minigun_rage_01");
					if(Time.time > phaseTime + 4f) {
						phase = Phases.StartFire;
						if(firstTime){
							MessageHandler.CreateMessage("Na vĂ©gre, Ăşjra m?kĂ¶dik!\nMost vĂ©ged!", messageIcon, 3f);
						}
						firstTime = false;
					}
					break;
				case Phases.Death:
					phase = Phases.Nothing;
					break;
				}
			}
		}
	}

	#endregion

	#region Lava fire helper class

	/// <summary>
	/// Pairs a lava emitter with an on/off flag. Setting the flag also switches the emitter's
	/// collider when it has one, so gameObject must be assigned first.
	/// </summary>
	public class LavaGameObject {
		public GameObject gameObject;
		bool _active = false;
		public LavaGameObject() {

		}
		
		public bool active {
			get {
				return _active;
			}
			set {
				_active = value;
				if(gameObject.collider != null) {
					gameObject.collider.enabled = value;
				}
			}
		}
	}

	#endregion
}
