/*
 * Drives one pooled team-B infantry enemy, turning AI decisions into movement, animation and fire.
 * Start builds the weapons and the HumanAI, records the child materials and then deactivates the
 * object. setUsed and freeObject add it to the team list and remove it as the pool hands it out
 * and takes it back. While alive, FixedUpdate gets a direction from the AI each physics step and
 * walks, runs or follows a path, or, when the AI is ready to shoot, strafes, rolls, kneels and
 * fires. Once killed, LateKilled plays a death clip, fades the body when clips exist and returns
 * it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Soldier : Spawnable {
	public GameObject weaponGameObject;
	public GameObject secondWeaponGameObject;
	public HumanAI.humanAIDifficult aiDifficult;
	
	private HumanAI ai;
	private Weapon weapon;
	private SecondWeapon secondWeapon;

	/// <summary>
	/// Clip names picked at random when the soldier is hit while alive.
	/// </summary>
	public string[] hitAnimations;

	/// <summary>
	/// Set once by changeToKilled; it gates the alive branch of FixedUpdate and turns repeat kills
	/// into no-ops.
	/// </summary>
	private bool isKilled = false;
	private bool useSecondWeapon = false;
	/// <summary>
	/// Seconds left before grenade throws are tried; randomized in setUsed.
	/// </summary>
	private float secondWeaponDelay = 0;
	/// <summary>
	/// Seconds spent ready to shoot without a strafe step; past 2 s the soldier kneels when
	/// useKnees is set.
	/// </summary>
	private float shootTimer = 0f;

	public bool useKnees = true;

	public bool useRoll = true;
	/// <summary>
	/// Countdown to the next roll, lowered only while shooting in place.
	/// </summary>
	private float rollTimer = 0f;
	/// <summary>
	/// Signed sideways step per physics step during a roll: -0.2 is left, 0.2 is right.
	/// </summary>
	private float rollDirection = 0f;
	/// <summary>
	/// Seconds of roll left; while above zero, FixedUpdate does nothing but the roll.
	/// </summary>
	private float rollDelta = 0f;
	public AudioClip rollSound;

	/// <summary>
	/// Weapon animation prefix, spliced into clip names such as hero_&lt;prefix&gt;_shoot_01.
	/// </summary>
	private string weapon_short_name;

	/// <summary>
	/// Time of the last ground snap.
	/// </summary>
	private float serviceTimer = 0;

	/// <summary>
	/// Path walking speed, seeded from the AI and then replaced each step by the value Path.walk
	/// returns.
	/// </summary>
	private float speed = 0;

	/// <summary>
	/// Alpha of the death fade: 255 means unfaded, and LateKilled lowers it by 2 every 0.1 s.
	/// </summary>
	private byte fadeOut = 255;
	// The children's own materials, given back on reuse (the death fade tints copies of them).
	private Material[] childMaterials;
	
	public void rotate(float angle) {
		this.gameObject.transform.localEulerAngles = new Vector3(0f, angle, 0f);
	}

	/// <summary>
	/// Called when the pool hands this soldier out: it rejoins team B, clears the kill flag and
	/// restores the materials recorded in Start.
	/// </summary>
	public override void setUsed() {
		base.setUsed();

		Teams.AddToTeam(Teams.TeamBList, this.gameObject);
		isKilled = false;
		// A reused soldier starts unfaded.
		fadeOut = 255;
		// Putting the shared materials back drops the per-instance copies the fade made through
		// renderer.material.
		for( int k = 0; k < childMaterials.Length; ++k){
			if (childMaterials[k] != null) {
				gameObject.transform.GetChild(k).gameObject.renderer.sharedMaterial = childMaterials[k];
			}
		}
		// Random offsets of 0–2 s keep soldiers spawned together from throwing and rolling in
		// step.
		secondWeaponDelay = Random.Range(0f, 2f);
		rollTimer = Random.Range(0f, 2f);
	}
	public override void freeObject() {
		Teams.RemoveFromTeam(Teams.TeamBList, this.gameObject);
		isKilled = false;
		base.freeObject();
	}
	
	/// <summary>
	/// Depth-first search for the first descendant whose name starts with aName, ignoring case;
	/// each child is tested before its own children, and null comes back when nothing matches.
	/// </summary>
	public GameObject FindWeaponObject(Transform aParent, string aName){
		for( int i = 0; i < aParent.childCount; ++i ){
			if (aParent.GetChild(i).name.ToLower().StartsWith(aName.ToLower())){
				return aParent.GetChild(i).gameObject;
			}
			
			GameObject go = FindWeaponObject(aParent.GetChild(i), aName);
			if (go != null){
				return go;
			}
		}
		return null;
	}

	void Start () {
		if (this.renderer != null) origMaterial = this.renderer.sharedMaterial;
		
		// The clone takes the prefab's name, because Instantiate would otherwise add a (Clone)
		// suffix and FindWeaponObject could not match it to the model's weapon child; Start
		// enables that child without a null check.
		GameObject go = GameObject.Instantiate(weaponGameObject) as GameObject;
		go.name = weaponGameObject.name;
		weapon = go.GetComponent<Weapon>();
		weapon.init(go, this.gameObject, 0, Teams.TeamB, null);
		weapon.activate();
		
		GameObject tGoWeapon = FindWeaponObject(this.gameObject.transform, weapon.name);
		tGoWeapon.SetActive(true);
		weapon_short_name = weapon.getAnimNamePrefix();

		if (secondWeaponGameObject != null) {
			GameObject secondGo = GameObject.Instantiate(secondWeaponGameObject) as GameObject;
			secondGo.name = secondWeaponGameObject.name;
			secondWeapon = secondGo.GetComponent<SecondWeapon>();
			secondWeapon.init(secondGo, this.gameObject, Teams.TeamB, null, 6f);
		}

		// The AI targets team A and is handed the weapon clone.
		ai = HumanAI.GetAI(aiDifficult, this.gameObject, go, Teams.TeamAList);
		speed = ai.speed;

		// init stores hp as maxHp and pools the hit and explosion effects that Spawn and hit
		// depend on.
		init();

		// Child materials are recorded before any fade can tint them, so that setUsed can restore
		// them.
		childMaterials = new Material[this.gameObject.transform.childCount];
		for( int k = 0; k < childMaterials.Length; ++k){
			if (gameObject.transform.GetChild(k).gameObject.renderer != null) {
				childMaterials[k] = gameObject.transform.GetChild(k).gameObject.renderer.sharedMaterial;
			}
		}

		// The instance waits inactive until the pool hands it out.
		this.gameObject.SetActive(false);
	}

	public override void hit(float hit, Vector3 position, Player hitStarter) {
		// The hit clip plays only while alive, so it cannot override the death clip.
		if (hitAnimations != null && hitAnimations.Length > 0 && !isKilled) {
			playAnim(hitAnimations[Random.Range(0, hitAnimations.Length)]);
		}

		base.hit(hit, position, hitStarter);
	}

	public override void changeToKilled() {
		// Gravity goes off together with the collider, so the body does not fall through the
		// ground during the death clip and fade.
		if (!isKilled) {
			isKilled = true;
			gameObject.collider.enabled = false;
			gameObject.rigidbody.useGravity = false;
			StartCoroutine(LateKilled());
			base.changeToKilled();
		}
	}

	public override void FreeSpawnable() {
		// Parks the body far from play at a random height from 1000 to 1999 and restores the
		// physics that changeToKilled turned off, ready for reuse.
		gameObjectInstance.transform.position = new Vector3(1000f, 1000f + Random.Range(0, 1000), 1000f);
		gameObject.collider.enabled = true;
		gameObject.rigidbody.useGravity = true;
		gameObject.rigidbody.isKinematic = false;
		base.FreeSpawnable();
	}

	protected void playAnim(string animName) {
		// Skipping a clip that is already playing lets FixedUpdate call this every step without
		// restarting it; any other clip blends in over 0.3 s.
		if (!gameObject.animation.IsPlaying(animName)) {
			gameObject.animation.CrossFade(animName, 0.3f);
		}
	}

	/// <summary>
	/// With death clips, waits one clip length, then spends 127 steps of 0.1 s lowering fadeOut
	/// from 255 to 1 (12.7 s) while FixedUpdate applies it as alpha, and then frees the body;
	/// without clips, the body is freed at once.
	/// </summary>
	IEnumerator LateKilled() {
		if (killedAnimations != null && killedAnimations.Length > 0) {
			string killedAnimation = killedAnimations[Random.Range(0, killedAnimations.Length)];
			playAnim(killedAnimation);
			Debug.Log("killed anim:"+killedAnimation+", legth:"+gameObject.animation[killedAnimation].clip.length);
			yield return new WaitForSeconds(gameObject.animation[killedAnimation].clip.length);
			gameObject.collider.enabled = false;
			int i = 0;
			while (i<127) {
				if (fadeOut > 1) fadeOut -= 2;

				yield return new WaitForSeconds(0.1f);
				i++;
			}
			FreeSpawnable();
		} else {
			FreeSpawnable();
		}
	}

	/// <summary>
	/// Maps the 2D x,y onto world x,z, casts down from height 9999 onto the terrain and
	/// non-functional layers, and stands the soldier 0.01 above the hit; on a miss the position is
	/// left as it is.
	/// </summary>
	public void setPosition(Vector2 position) {
		RaycastHit hit;
		if (Physics.Raycast(
			new Vector3(position.x, 9999f, position.y), 
			-Vector3.up, out hit, Mathf.Infinity,
			1<<References.terrainLayer | 1<<References.nonFunctionalLayer)) {
			this.gameObject.transform.position = new Vector3(position.x, hit.point.y + 0.01f, position.y);
		} else {
			Debug.Log("setPosition failed");
		}
	}

	void FixedUpdate() {
		if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame) {
			
			if (getUsed()) {
			
				if (!isKilled) {
					ai.Update();
					
					Vector3 aiReadyDirection;
					// While walking a path, the path sets the heading; otherwise the AI's
					// direction is used.
					if (!ai.readyForShoot && this.path != null) {
						aiReadyDirection = this.path.getDirection();
					} else {
						aiReadyDirection = ai.GetDirection();
					}
					float deltaX = 0f - aiReadyDirection.x;
					float deltaY = 0f + aiReadyDirection.z;
					
					// Turns the direction into a yaw: (0,0,1) gives atan2(1,0) = 90°, minus 90 =
					// 0°, facing +z; (1,0,0) gives atan2(0,-1) = 180°, minus 90 = 90°, facing +x.
					float rotateAngle = Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg - 90;
					rotate(rotateAngle);
					
					if (ai.readyForShoot) {
						shootTimer += Time.deltaTime;
						// On a path, the soldier holds its spot by walking with speed 0 while
						// shooting.
						if (this.path != null) {
							float currentMovementDelta;
							this.gameObject.transform.position = this.path.walk(0, out currentMovementDelta);
						} else if (rollDelta > 0f) {
							// Roll process
							Vector3 position = this.gameObject.transform.position;
							// Moves 0.2 units per physics step along its own left or right axis;
							// the early return skips aiming, firing and the ground snap until the
							// roll ends.
							if (rollDirection < 0f) {
								Vector3 worldDirection = transform.TransformDirection(Vector3.left);
								position += worldDirection * (rollDirection * -1f);
							}
							if (rollDirection > 0f) {
								Vector3 worldDirection = transform.TransformDirection(Vector3.right);
								position += worldDirection * (rollDirection);
							}
							
							this.gameObject.transform.position = position;
							rollDelta -= Time.deltaTime;
							return;
						} 

						Vector3 enemyDirection = ai.GetShootDirection();

						// A free-standing soldier whose yaw falls in one of eight 15° bands steps
						// 0.02 along a world axis instead of standing still; for example, yaw 20°
						// gives 2, a step toward +x. Outside the bands, or on a path, the value
						// stays 0.
						float angle = this.gameObject.transform.eulerAngles.y;
						int strafingDirection = 0;
						if (this.path == null) {
							if (angle > 15f && angle < 30f) {
								strafingDirection = 2;
							} else if (angle > 60f && angle < 75f) {
								strafingDirection = 4;
							} else if (angle > 105f && angle < 120f) {
								strafingDirection = 3;
							} else if (angle > 150f && angle < 165f) {
								strafingDirection = 2;
							} else if (angle > 195f && angle < 210f) {
								strafingDirection = 1;
							} else if (angle > 240f && angle < 255f) {
								strafingDirection = 3;
							} else if (angle > 285f && angle < 300f) {
								strafingDirection = 4;
							} else if (angle > 330f && angle < 345f) {
								strafingDirection = 1;
							}
						}

						if (strafingDirection == 1) {
							// left
							shootTimer = 0f;
							playAnim("hero_strafe_left_01");
							Vector3 tPosition = gameObject.transform.position;
							tPosition.x -= 0.02f;
							gameObject.transform.position = tPosition;
						} else if (strafingDirection == 2) {
							// right
							shootTimer = 0f;
							playAnim("hero_strafe_right_01");
							Vector3 tPosition = gameObject.transform.position;
							tPosition.x += 0.02f;
							gameObject.transform.position = tPosition;
						} else if (strafingDirection == 3) {
							// top
							shootTimer = 0f;
							playAnim("hero_strafe_left_01");
							Vector3 tPosition = gameObject.transform.position;
							tPosition.z -= 0.02f;
							gameObject.transform.position = tPosition;
						} else if (strafingDirection == 4) {
							// bottom
							shootTimer = 0f;
							playAnim("hero_strafe_right_01");
							Vector3 tPosition = gameObject.transform.position;
							tPosition.z += 0.02f;
							gameObject.transform.position = tPosition;
						} else if (strafingDirection == 0) {
							// Kneels after 2 s of uninterrupted standing fire, because any strafe
							// step or leaving shoot mode resets shootTimer.
							if (shootTimer < 2f || !useKnees) {
								playAnim("hero_"+weapon_short_name+"_shoot_01");
							} else {
								playAnim("hero_"+weapon_short_name+"_shoot_onknees_01");
							}
							
							rollTimer -= Time.deltaTime;
							// A roll needs no path, a moving AI and useRoll; each roll lasts
							// 0.7–0.9 s, and the next comes 2–3 s later.
							if (this.path == null && rollTimer < 0f && ai.speed != 0f && useRoll) {
								int randomDirection = Random.Range(0, 2);
								if (randomDirection == 0) {
									rollDirection = -0.2f;
									playAnim("hero_roll_left_01");
								} else {
									rollDirection = 0.2f;
									playAnim("hero_roll_right_01");
								}
								
								rollDelta = 0.7f + Random.Range(0f, 0.2f);
								rollTimer = 2f + Random.Range(0f, 1f);
								SoundControl.PlaySfx(rollSound, this.gameObject, 100f);
							}
						}
						
						// The weapon fires on every ready step, strafe steps included; only roll
						// steps skip it.
						weapon.shot(enemyDirection);
						weapon.playMuzzle();
						
						secondWeaponDelay -= Time.deltaTime;
						// Once the delay set in setUsed has run out, a throw is tried on every
						// ready step, and the throw clip plays only when the second weapon reports
						// a shot.
						if (secondWeaponDelay <= 0 && secondWeaponGameObject != null) {
							useSecondWeapon = secondWeapon.shot(ai.GetEnemyPosition());
							if (useSecondWeapon) {
								playAnim("hero_throw_grenade_01");
								useSecondWeapon = false;
							}
						}
					} else {
						shootTimer = 0f;
						if (this.path != null) {
							if (speed != 0) {
								playAnim("hero_"+weapon_short_name+"_walk_01");
							} else {
								playAnim("hero_"+weapon_short_name+"_idle_01");
							}
							
							// The returned speed is kept and decides whether the next step plays
							// the walk clip or the idle clip.
							this.gameObject.transform.position = this.path.walk(speed, out speed);
						} else if (ai.speed != 0f) {
							playAnim("hero_"+weapon_short_name+"_run_01");
							
							Vector3 tPosition = this.gameObject.transform.position;
							// Running moves ai.speed units per physics step along the direction.
							tPosition.x += aiReadyDirection.normalized.x * ai.speed;
							tPosition.z += aiReadyDirection.normalized.z * ai.speed;
							this.gameObject.transform.position = tPosition;
						} else {
							playAnim("hero_"+weapon_short_name+"_idle_01");
						}
					}

					// Without a path, the soldier is put back on the ground at most every 0.3 s.
					if (path == null && serviceTimer < Time.time - 0.3f) {
						setPosition(new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.z));
						serviceTimer = Time.time;
					}
				} else {
					// Writes the fade alpha, with a fixed grey tint, into each child renderer's
					// per-instance material.
					if (this.fadeOut < 255) {
						for( int k = 0; k < this.gameObject.transform.childCount; ++k){
							if (gameObject.transform.GetChild(k).gameObject.renderer != null) {
								gameObject.transform.GetChild(k).gameObject.renderer.material.color = new Color32(200,200,200,this.fadeOut);
							}
						}
					}
				}
			}
		}
	}
}
