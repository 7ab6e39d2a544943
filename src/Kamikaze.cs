using UnityEngine;
using System.Collections;

/**
 * kamikaze enemy dies after contact with character and explodes
 */
public class Kamikaze : Spawnable {
	public GameObject weaponGameObject;
	
	/// <summary>
	/// Selects the difficulty passed to HumanAI.GetAI when the AI is created in Start.
	/// </summary>
	public HumanAI.humanAIDifficult aiDifficult;
	
	private HumanAI ai;
	private Weapon weapon;
	
	public string[] hitAnimations;
	
	private bool isKilled = false;
	private float serviceTimer = 0;
	
	private byte fadeOut = 255;
	// The children's own materials, given back on reuse (the death fade tints copies of them).
	private Material[] childMaterials;
	
	public void rotate(float angle) {
		//set rotation
		gameObject.transform.localEulerAngles = new Vector3(0, angle, 0);
	}
	
	public override void setUsed() {
		base.setUsed();
		// Joins team B while in use so team A's AI can find it; freeObject removes it again.
		Teams.AddToTeam(Teams.TeamBList, gameObject);
		isKilled = false;
		// A reused kamikaze starts unfaded.
		fadeOut = 255;
		for(int i=0; i < childMaterials.Length; i++) {
			if(childMaterials[i] != null) {
				gameObject.transform.GetChild(i).gameObject.renderer.sharedMaterial = childMaterials[i];
			}
		}
	}
	
	public override void freeObject() {
		Teams.RemoveFromTeam(Teams.TeamBList, gameObject);
		isKilled = false;
		base.freeObject();
	}
	
	/**
	 * start playing
	 */
	void Start() {
		if(renderer != null) {
			origMaterial = renderer.sharedMaterial;
		}
		
		//create weapon game object from prefab
		GameObject weaponGameObject = (GameObject)Instantiate(this.weaponGameObject);
		weaponGameObject.name = this.weaponGameObject.name;
		//init weapon
		weapon = weaponGameObject.GetComponent<Weapon>();
		weapon.init(weaponGameObject, gameObject, 0, Teams.TeamB, null);
		//activate weapon
		weapon.activate();
		
		//spawn ai
		ai = HumanAI.GetAI(aiDifficult, gameObject, weaponGameObject, Teams.TeamAList);
		
		init();
		childMaterials = new Material[gameObject.transform.childCount];
		for(int i=0; i < childMaterials.Length; i++) {
			if(gameObject.transform.GetChild(i).gameObject.renderer != null) {
				childMaterials[i] = gameObject.transform.GetChild(i).gameObject.renderer.sharedMaterial;
			}
		}
		// Everything is built once up front, then the object is left inactive until it is taken
		// into use.
		gameObject.SetActive(false);
	}
	
	/**
	 * hit from player, inherited from Hitable
	 */
	public override void hit(float hit, Vector3 position, Player hitStarter) {
		//play hit animation
		if(hitAnimations != null && hitAnimations.Length > 0 && !isKilled) {
			// Death animations are left alone: once killed, no hit animation is started.
			playAnim(hitAnimations[Random.Range(0, hitAnimations.Length)]);
		}
		base.hit(hit, position, hitStarter);
	}
	
	/**
	 * explode and start death animation
	 */
	public override void changeToKilled() {
		if(!isKilled) {
			//explode
			weapon.shot(Vector3.zero);
			gameObject.collider.enabled = false;
			gameObject.rigidbody.useGravity = false;
			StartCoroutine(LateKilled());
			// Guards against a second explosion or coroutine if this is called again while dying.
			isKilled = true;
			
			base.changeToKilled();
		}
	}
	
	/**
	 * free spawnable
	 */
	public override void FreeSpawnable () {
		// Parks the freed object far from the level, with a random height so parked objects don't
		// stack on one spot.
		gameObjectInstance.transform.position = new Vector3(1000, 1000 + Random.Range(0,1000), 1000);
		//reactivate gravity
		gameObject.collider.enabled = true;
		gameObject.rigidbody.useGravity = true;
		gameObject.rigidbody.isKinematic = false;
		base.FreeSpawnable();
	}
	
	/**
	 * play animation named animName, don't repeat playing if is already playing
	 */
	protected void playAnim(string animName) {
		if(!gameObject.animation.IsPlaying(animName)) {
			gameObject.animation.CrossFade(animName, 0.3f);
		}
	}
	
	/**
	 * wait for death animation
	 */
	IEnumerator LateKilled() {
		if(killedAnimations != null && killedAnimations.Length > 0) {
			string killedAnimation = killedAnimations[Random.Range(0, killedAnimations.Length)];
			playAnim(killedAnimation);
			Debug.Log("killed anim:" + killedAnimation + ", legth:" + gameObject.animation[killedAnimation].clip.length);
			// Fading waits until the chosen death clip has played once.
			yield return new WaitForSeconds(gameObject.animation[killedAnimation].clip.length);
			gameObject.collider.enabled = false;
			// 127 steps of 0.1 s take about 12.7 s and lower fadeOut by 2 each time, from 255 to
			// 1; FixedUpdate applies the value to the child renderers.
			for(int i=0; i<127; i++) {
				if(fadeOut > 1) {
					fadeOut -= 2;
				}
				yield return new WaitForSeconds(.1f);
			}
			FreeSpawnable();
		}
		else {
			FreeSpawnable();
		}
	}
	
	/**
	 * set absolute position, get height from terrain
	 */
	public void setPosition(Vector2 position) {
		//get height
		RaycastHit hit;
		// Casts down from y 9999 and hits only the terrain and non-functional layers, so the enemy
		// lands on the ground and not on other objects.
		if(Physics.Raycast(new Vector3(position.x, 9999, position.y), -Vector3.up, out hit, Mathf.Infinity, (1 << References.terrainLayer) | (1 << References.nonFunctionalLayer))) {
			//try to move object on surface
			gameObject.transform.position = new Vector3(position.x, hit.point.y + 0.1f, position.y);
		}
		else {
			Debug.Log("setPosition failed");
		}
	}
	
	/**
	 * update bad guy AI
	 */
	void FixedUpdate() {
		//check state
		if(InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame) {
			//ai can perform only if is used
			if(getUsed()) {
				if(!isKilled) {
					ai.Update();
					Vector3 moveDirection = ai.GetDirection();
				
					//set rotation
					//numbers are relative to player rotation, last one is origin non zero rotation
					float deltaX = 0f - moveDirection.x;
					float deltaZ = 0f + moveDirection.z;
					// Converts the move direction to a yaw in degrees. For example, direction
					// (1,0,0) gives atan2(0,-1) = 180, minus 90 = 90.
					float angle = (Mathf.Atan2(deltaZ, deltaX) * 180f / Mathf.PI) - 90f;
					rotate(angle);
				
					//set anim
					if(ai.readyForShoot) {
						playAnim("hero_ak_shoot_01");
						Vector3 shootDirection = ai.GetShootDirection();
						
						weapon.shot(shootDirection);
						// Frees the enemy and calls the base kill directly, skipping this class's
						// changeToKilled, so there is no second shot and no death animation.
						FreeSpawnable();
						base.changeToKilled();
					}
					else {
						playAnim("kamikaze_run_01");
						//move
						Vector3 pos = gameObject.transform.position;
						// ai.speed is added once per FixedUpdate, so the speed is per physics
						// step, not per second.
						pos.x += moveDirection.normalized.x * ai.speed;
						pos.z += moveDirection.normalized.z * ai.speed;
						
						gameObject.transform.position = pos;
					}
					weapon.playMuzzle();
					
					//terrain fix
					if(path == null && serviceTimer < Time.time - 0.3f) {
						setPosition(new Vector2(gameObject.transform.position.x, gameObject.transform.position.z));
						serviceTimer = Time.time;
					}
				}
				else {
					// fadeOut stays at 255 until LateKilled starts lowering it, so nothing is
					// recoloured during the death animation.
					if(fadeOut < 255) {
						//fade out
						for(int i=0; i < gameObject.transform.childCount; i++) {
							if(gameObject.transform.GetChild(i).gameObject.renderer != null) {
								gameObject.transform.GetChild(i).gameObject.renderer.material.color = new Color32(200, 200, 200, fadeOut);
							}
						}
					}
				}
			}
		}
	}
}
