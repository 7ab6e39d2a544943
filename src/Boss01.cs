/*
 * Runs a pooled flamethrower boss. Start caches the flame emitter in the rig's right hand, an
 * optional second weapon and an HP bar with a heat bar, then deactivates the object. setUsed
 * registers the boss with team B and parents a damage hitter to the player, and freeObject undoes
 * both. While the game is in play and the boss is used, FixedUpdate moves it along its path, then
 * loops 8 seconds of fire, with heat rising, and 4 seconds of rest, with heat falling.
 * changeToKilled acts once per life: it starts the death coroutine and clears the mine pool.
 */
using UnityEngine;
using System.Collections;

public class Boss01 : Spawnable {

	/// <summary>
	/// Set by changeToKilled so that its body runs only once per life. While it is true,
	/// FixedUpdate skips the phase machine. setUsed and freeObject clear it.
	/// </summary>
	bool isKilled = false;
	Phases phase = Phases.Nothing;
	GameObject fireGameObject;
	GameObject overheatedGO;
	/// <summary>
	/// Holds the Time.time at which Fire or Idle began. It is measured against their 8 and 4 second
	/// windows.
	/// </summary>
	float phaseTime = 0f;
	public GameObject secondWeaponGameObject;
	float secondWeaponDelay = 0f;
	SecondWeapon secondWeapon;
	UISprite otherBarInstance;
	/// <summary>
	/// Fill of the heat bar. Fire adds deltaTime/8 per step, so 8 seconds add 1. Idle removes
	/// deltaTime/4, so 4 seconds take 1 away.
	/// </summary>
	float weaponHeat = 0f;
	UISprite iconSprite;
	public GameObject messageIcon;
	public GameObject smokeTorch;
	GameObject enemyHitter;

	/// <summary>
	/// Starts at z = 100000 (again on each setUsed) so the first waypoint read is never treated as
	/// the end of the path.
	/// </summary>
	Vector3 lastWayPoint = new Vector3(0,0,100000);

	/// <summary>
	/// Limits the "working again" message to the first Idle-to-StartFire change. setUsed does not
	/// reset it.
	/// </summary>
	bool firstTime = true;

	void init() {

		// Caches the body renderer and its material in the inherited fields. If the child is
		// missing, Find returns null and the property access throws.
		origMaterial = transform.Find("boss_flamethrower").renderer.sharedMaterial;

		onHitRenderer = transform.Find("boss_flamethrower").renderer;

		fireGameObject = gameObject.transform.Find("Bip001")
			.Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1")
				.Find("Bip001 Spine2").Find("Bip001 Neck").Find("Bip001 R Clavicle")
				.Find("Bip001 R UpperArm").Find("Bip001 R Forearm")
				.Find("Bip001 R Hand").Find("p_flamethrower_01").transform.gameObject;
		
		if(secondWeaponGameObject != null) {
			GameObject weapon = (GameObject) Instantiate(secondWeaponGameObject);
			
			weapon.name = secondWeaponGameObject.name;
			secondWeapon = weapon.GetComponent<SecondWeapon>();
			secondWeapon.init(weapon, gameObject, Teams.TeamB, null, 8f);
		}
		
		// maxHp keeps the hp set before spawning; showHpBar divides by it.
		maxHp = hp;
		if(hpBar != null){
			GameObject hpBarGo = (GameObject) Instantiate(hpBar);
			
			hpBarGo.name = "HPBar_" + gameObject.name;
			hpBarGo.transform.position = new Vector3(-1000, -1000, 0);
			overheatedGO = hpBarGo.transform.Find("OtherBar").Find("Overheated").gameObject;
			hpBarInstance = hpBarGo.GetComponent<UISprite>();
			// Child order matters here: 0 is the icon, 1 is the heat bar and 2 is the lost-HP bar.
			// Child 1 must also be the "OtherBar" that holds "Overheated".
			otherBarInstance = hpBarGo.transform.GetChild(1).GetComponent<UISprite>();
			UISprite hpLostBarInstance = hpBarGo.transform.GetChild(2).GetComponent<UISprite>();
			UISprite hpLostBarFront = hpBarGo.transform.GetChild(1).GetChild(0).GetComponent<UISprite>();
			iconSprite = hpBarGo.transform.GetChild(0).GetComponent<UISprite>();

			overheatedGO.SetActive(false);
		}

	}
	// Use this for initialization
	void Start () {
		init();
		gameObject.SetActive(false);
	}

	public override void changeToKilled() {
		if(!isKilled) {
			isKilled = true;
			
			// Collider and gravity are turned off so the dying body neither blocks nor falls.
			// FreeSpawnable restores both.
			gameObject.collider.enabled = false;
			gameObject.rigidbody.useGravity = false;
			CameraHandler.shakeCamera(2f);
			StartCoroutine(LateKilled());
			base.changeToKilled();
			if(smokeTorch != null){
				GameObject newSmokeTorch = (GameObject) Instantiate(smokeTorch);
				newSmokeTorch.SetActive(true);
				newSmokeTorch.transform.position = new Vector3(World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.x,
				                                               World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.y,
				                                               World.checkPointHandler.getCheckPoint(-1).gameObject.transform.position.z);
			}
			// Sends ForceDestroy to every object under Pool/Mine. If either name is missing, the
			// lookup throws.
			GameObject pool = GameObject.Find("Pool").transform.Find("Mine").gameObject;
			pool.BroadcastMessage("ForceDestroy");
		}
	}
	
	/// <summary>
	/// With death animations, it picks one at random. Random.Range with ints excludes the upper
	/// bound, so any index from 0 to Length-1 can come up. It then stops the flame and waits for
	/// the clip's length. Without any death animations, the boss is freed at once.
	/// </summary>
	IEnumerator LateKilled() {
		if(killedAnimations != null && killedAnimations.Length > 0) {
			string killedAnimation = killedAnimations[Random.Range(0,killedAnimations.Length)];
			setFire(fireGameObject, false);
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
	
	
	/// <summary>
	/// Resets state for a new life and builds a hitter 2 units above the player. The hitter is a
	/// 1x4x1 box on layer Boss01Hitter, carrying a Boss01HitHandler aimed at that player.
	/// </summary>
	public override void setUsed() {
		base.setUsed();
		Teams.AddToTeam(Teams.TeamBList, gameObject);
		
		isKilled = false;
		phase = Phases.FirstStep;
		lastWayPoint = new Vector3(0,0,100000);
		// A new hitter is parented to the player on every setUsed; freeObject destroys it.
		enemyHitter = new GameObject();
		
		GameObject player = GameObject.Find("World").gameObject.GetComponent<World>().getPlayer().gameObject;
		enemyHitter.transform.parent = player.transform;
		enemyHitter.name = "BossHitter";
		enemyHitter.transform.localPosition = new Vector3(0,2f,0);
		enemyHitter.layer = LayerMask.NameToLayer("Boss01Hitter");
		
		BoxCollider hitboxCollider = enemyHitter.AddComponent<BoxCollider>();
		hitboxCollider.size = new Vector3(1, 4, 1);
		
		Boss01HitHandler enemyHitHandler = enemyHitter.AddComponent<Boss01HitHandler>();
		enemyHitHandler.init(player);
	}
	
	public override void freeObject() {
		Teams.RemoveFromTeam(Teams.TeamBList, gameObject);
		
		isKilled = false;
		phase = Phases.Nothing;
		Destroy(enemyHitter);
		
		base.freeObject();
	}

	public override void FreeSpawnable() {
		// Moves the body to x and z of 1000 and a random y from 1000 to 1999. It also restores the
		// collider and gravity turned off in changeToKilled.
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
	
	
	/// <summary>
	/// Cross-fades over 0.3 s only when the clip is not already playing, so calling it every step
	/// does not restart it.
	/// </summary>
	protected void playAnim(string animName) {
		if(!gameObject.animation.IsPlaying(animName)) {
			gameObject.animation.CrossFade(animName, 0.3f);
		}
	}

	/// <summary>
	/// Plays or stops the particle system on the object and, recursively, on every descendant. A
	/// system already in the wanted state is left alone.
	/// </summary>
	public void setFire (GameObject parentGO, bool isEnabled) {
		if(parentGO.particleSystem != null) {
			if(isEnabled) {
				Debug.Log("parentGO.particleSystem.Play(); ");
				if(!parentGO.particleSystem.isPlaying){
					parentGO.particleSystem.Play();
				}
			} else {
				Debug.Log("parentGO.particleSystem.Stop(); ");
				if(parentGO.particleSystem.isPlaying){
					parentGO.particleSystem.Stop();
				}
			}
		}
		for(int i=0; i<parentGO.transform.childCount; i++) {
			setFire(parentGO.transform.GetChild(i).transform.gameObject, isEnabled);
		}
	}
	
	public override void showHpBar() {
		if(hpBarInstance != null) {
			hpBarInstance.gameObject.transform.localPosition = new Vector3(0, -115, 0);
			otherBarInstance.gameObject.transform.localPosition = new Vector3 (0, -30f, 0);
			iconSprite.transform.localPosition = new Vector3(-105, -15, 0);
			// Example: hp 300, maxHp 200 and multiplier 1.5 give 300 / 300 = 1, a full bar.
			hpBarInstance.fillAmount = hp / (maxHp * World.GetHPMultiplier());
			otherBarInstance.fillAmount = weaponHeat;
		}
	}
	
	void FixedUpdate () {
		// Nothing runs outside the in-game state or while the boss is unused. The HP bar is
		// refreshed before the phase step.
		if(InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && getUsed()) {
			if(hp > 0) {
				showHpBar();
			} else {
				hideHpBar();
			}
			if(!isKilled) {
				switch(phase) {
				case Phases.FirstStep:
					setFire(fireGameObject, false);
					phase = Phases.Walk;
					break;
				case Phases.Walk:
					if(path != null) {
						playAnim("Flame_walk_01");
						
						float wptime;
						gameObject.transform.position = path.walk(0.1f, out wptime);
						Vector3 nextWayPoint = path.GetNextWayPoint(gameObject.transform.position, new Vector3());

						// Waypoints are expected to come with falling z, and a rise marks the end
						// of the path. Example: with a stored z of 40, a next z of 20 is stored; a
						// following 60 > 20 starts firing.
						if(nextWayPoint.z > lastWayPoint.z) {
							MessageHandler.CreateMessage("What a nice day!\nBut unfortunatelly not for you...\n...because I will kill you!\nha-ha-ha", messageIcon, 3f);
							phase = Phases.StartFire;
						} else {
							lastWayPoint = nextWayPoint;
						}
					}
					break;
				case Phases.StartFire:
					overheatedGO.SetActive(false);
					setFire(fireGameObject, true);
					phase = Phases.Fire;
					phaseTime = Time.time;
					break;
				case Phases.Fire:
					playAnim("Flame_fire_01");
					// Fires the second weapon, if it has one, once per second; the delay counts down
					// each step and the first shot is immediate.
					if(secondWeapon != null && secondWeaponDelay <= 0f) {
						secondWeapon.shot(new Vector3(381f,30f,2000));
						secondWeaponDelay = 1f;
					}
					secondWeaponDelay -= Time.deltaTime;
					if(Time.time > phaseTime + 8f) {
						phase = Phases.StopFire;
					}
					weaponHeat += Time.deltaTime / 8f;
					break;
				case Phases.StopFire:
					overheatedGO.SetActive(true);
					setFire(fireGameObject, false);
					MessageHandler.CreateMessage("Arrrggghhhh...\nMy gun is overheated!\nI can't use it..", messageIcon, 3f);
					phase = Phases.Idle;
					phaseTime = Time.time;
					break;
				case Phases.Idle:
					playAnim("Flame_rage_01");
					// After 4 seconds of rest the loop returns to StartFire, giving 8 seconds of
					// fire in every 12 second cycle.
					if(Time.time > phaseTime + 4f) {
						phase = Phases.StartFire;
						if(firstTime){
							MessageHandler.CreateMessage("Finally, it's working again!\nNow, you will be a roasted chicken!", messageIcon, 3f);
						}
						firstTime = false;
					}
					weaponHeat -= Time.deltaTime / 4f;
					break;
				case Phases.Death:
					phase = Phases.Nothing;
					break;
				}
			}
		}
	}
	
	#endregion
}
