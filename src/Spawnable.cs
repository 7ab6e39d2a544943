/*
 * Base class for pooled enemies, covering health, damage, death effects, objectives, an HP bar and
 * an off-screen indicator. init must run once before any Spawn: it caches the renderer and
 * material for the hit flash, pre-pools ten of each hit and explosion effect, stores hp as maxHp
 * and builds the HP bar. Spawn restores hp scaled by World.GetHPMultiplier and places the object.
 * hit lowers hp, and the first drop to 0 runs changeToKilled, which reports to objectives and to
 * the emitting spawn point. FreeSpawnable returns the object to the pool.
 */
using UnityEngine;
using System.Collections;

public class Spawnable : Poolable {
	public float hp;
	public float score;
	public Path path;

	public AudioClip[] spawnSounds;
	public int spawnSoundChance = 100;
	
	public GameObject[] onHitHandlers;
	public GameObject[] onExplosionHandlers;
	public Vector3 explosionPosition = Vector3.zero;
	public float explosionScale = 0f;
	public string[] killedAnimations;
	public LootHandler.DropType dropType = LootHandler.DropType.Nothing;
	/// <summary>
	/// Guards the kill path in hit, so loot, score and changeToKilled happen once per life.
	/// </summary>
	private bool destroyed = false;

	public GameObject destroyedGameObject;

	public GameObject hpBar;
	public float hpBarSize = 1f;
	protected UISprite hpBarInstance;
	protected float maxHp;
	public Vector3 hpBarPosition;

	protected string objectiveName;
	public float objectiveIndicatorSize;
	protected Poolable indicator;

	public int spawnCount = 0;
	protected Material origMaterial;
	protected Renderer onHitRenderer;

	protected bool needFeedbackOnDie = false;
	protected GameObject emittedBySpawnPoint;
	
	protected UISprite enemyIndicator;
	protected float enemyIndicatorTimer = 0f;

	public AudioClip destroyedSound;

	public void init() {
		// Uses the object's own renderer, else the first child's; with neither, there is no hit
		// flash.
		if (this.renderer != null) {
			origMaterial = this.renderer.sharedMaterial;
			onHitRenderer = this.renderer;
		} else if (this.transform.childCount > 0 && this.transform.GetChild(0) != null 
			&& this.transform.GetChild(0).renderer != null) {
			origMaterial = this.transform.GetChild(0).renderer.sharedMaterial;
			onHitRenderer = this.transform.GetChild(0).renderer;
		}

		if (onHitHandlers != null) {
			for (int i=0;i<onHitHandlers.Length;i++) {
				PoolHandler.PoolObject(onHitHandlers[i], 10);
			}
		}

		if (onExplosionHandlers != null) {
			for (int i=0;i<onExplosionHandlers.Length;i++) {
				PoolHandler.PoolObject(onExplosionHandlers[i], 10);
			}
		}

		// maxHp is the unscaled configured value; Spawn rescales from it each time.
		maxHp = this.hp;

		if (hpBar != null) {
			GameObject tHpbarInstance = Instantiate(hpBar) as GameObject;
			tHpbarInstance.name = "HPBar_"+this.gameObject.name;
			tHpbarInstance.transform.position = new Vector3(-1000, -1000, 0);
			hpBarInstance = tHpbarInstance.GetComponent<UISprite>();
			// Sized from the screen: with hpBarSize 1 on 1280×720, the bar is 64×1280/1000 = 81.92
			// → 82 wide and 16×720/400 = 28.8 → 29 high.
			hpBarInstance.width = Mathf.RoundToInt(64f * hpBarSize * Screen.width / 1000);
			hpBarInstance.height = Mathf.RoundToInt(16f * hpBarSize * Screen.height / 400f);
		}
	}

	private IEnumerator onHitChangeMaterial() {
		onHitRenderer.sharedMaterial = References.onHitMaterial;
		yield return new WaitForSeconds(References.onHitShowTime);
		onHitRenderer.sharedMaterial = origMaterial;
	}

	public virtual void Spawn(GameObject parent, Path path, Vector3 localPosition,
	                          string objectiveName, bool sound, bool needFeedbackOnDie = false) {
		// Restores the original material in case a hit flash was still showing when the object was
		// last freed.
		if (origMaterial != null) {
			onHitRenderer.sharedMaterial = origMaterial;
		}
		destroyed = false;

		this.hp = this.maxHp;
		// For example, maxHp 100 with a multiplier of 1.5 gives 150 hp.
		this.hp *= World.GetHPMultiplier();

		this.path = path;
		this.needFeedbackOnDie = needFeedbackOnDie;
		this.emittedBySpawnPoint = parent;
		// On a path, the object starts at waypoint 0 and faces the next waypoint, using the same
		// yaw formula as Soldier.
		if (path != null) {
			path.init();
			this.gameObject.transform.position = path.GetWayPoint(0, parent);
			
			Vector3 nextPosition = path.GetNextWayPoint(this.gameObject.transform.position, new Vector3(0f, 0f,0f));
			Vector3 aiReadyDirection = nextPosition-this.gameObject.transform.position;
			float deltaX = 0f - aiReadyDirection.x;
			float deltaY = 0f + aiReadyDirection.z;
			
			float rotateAngle = Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg - 90;
			this.gameObject.transform.localEulerAngles = new Vector3(0f, rotateAngle, 0f);
			
		} else {
			// Without a path, the object sits at the parent's position plus the offset and copies
			// the parent's local rotation.
			Vector3 pos = parent.transform.position + localPosition;
			this.gameObject.transform.position = pos;
			this.gameObject.transform.localRotation = parent.transform.localRotation;
		}
		
		// Throws if objectiveName is null; callers must pass an empty string for "no objective".
		// A reused object keeps no objective or indicator from its last spawn.
		this.objectiveName = objectiveName;
		this.indicator = null;
		if (objectiveName.Length > 0) {
			this.indicator = ObjectiveHandler.getIndicator(this.gameObject, objectiveIndicatorSize);
		}
		
		// Range(0,100) yields 0–99, so a spawnSoundChance of 100 always passes and 0 never does;
		// the sound goes through the shared channeled throttle.
		if (sound && spawnSounds.Length > 0 && 
		    UnityEngine.Random.Range(0, 100)<spawnSoundChance) {
			SoundControl.PlayChanneledSfx(spawnSounds[UnityEngine.Random.Range(0, spawnSounds.Length)], this.gameObject);
		}
	}

	public void resetHp() {
		hp = maxHp;
	}

	/// <summary>
	/// Every hit flashes, costs hp and plays a hit effect, even after death; only the first drop to
	/// 0 or below gives loot, score and the kill.
	/// </summary>
	public virtual void hit(float hit, Vector3 position, Player hitStarter) {
		if (origMaterial != null) {
			StartCoroutine(onHitChangeMaterial());
		}
		
		hp-=hit;

		if (hp <= 0f && !destroyed) {
			LootHandler.drop(this.gameObject.transform.position, dropType);
			World.player.addScore(score, this.gameObject.transform.position, true);
			changeToKilled();
			if (hitStarter != null) hitStarter.playSpeech();
		}

		playHit(position);
	}

	public virtual void playHit(Vector3 position) {
		if (onHitHandlers != null && onHitHandlers.Length > 0) {
			OnHitHandler onHit = (OnHitHandler)PoolHandler.GetObject(onHitHandlers[UnityEngine.Random.Range(0, onHitHandlers.Length)]);
			onHit.OnHit(position);
		}
	}

	public virtual void changeToKilled() {
		destroyed = true;

		if (destroyedSound != null) {
			SoundControl.PlaySfx(destroyedSound, this.gameObject);
		}

		if (onExplosionHandlers != null && onExplosionHandlers.Length > 0) {
			OnExplosionHandler onExplosion = (OnExplosionHandler) PoolHandler.GetObject(onExplosionHandlers[UnityEngine.Random.Range(0, onExplosionHandlers.Length)]);
			onExplosion.onExplosion(this.gameObject.transform.position, explosionPosition, explosionScale);
		}

		// Objective credit and indicator release need a non-empty objective name.
		if (objectiveName != null && objectiveName.Length > 0) {
			ObjectiveHandler.incObjective(objectiveName);
			if (indicator != null) {
				ObjectiveHandler.freeIndicator(indicator);
			}
		}

		if (enemyIndicator != null) {
			NGUITools.SetActive(enemyIndicator.gameObject, false);
			enemyIndicator = null;
		}

		// Tells the emitting spawn point it may release its next wave; failures, such as a spawn
		// point that has since destroyed itself, are only logged.
		if (needFeedbackOnDie) {
			try {
				this.emittedBySpawnPoint.BroadcastMessage("FeedBack");
			} catch (System.Exception tErr) {
				Debug.Log("Error:"+tErr);
			}
		}
	}

	/// <summary>
	/// Clears the path and the kill flag so the next Spawn starts fresh, and parks the HP bar off
	/// screen.
	/// </summary>
	public virtual void FreeSpawnable() {
		path = null;
		destroyed = false;
		PoolHandler.FreeObject(this.gameObjectInstance);
		if (hpBarInstance != null) hpBarInstance.gameObject.transform.localPosition = new Vector3(-1000f, -1000f, 0f);
		freeObject();
	}

	public virtual void showHpBar() {
		if (hpBarInstance != null) {
			Vector3 cameraPosition = CameraHandler.mainCamera.WorldToScreenPoint(this.gameObject.transform.position + hpBarPosition);
			hpBarInstance.gameObject.transform.localPosition = new Vector3((cameraPosition.x-(Screen.width/2))/InGameGuiHandler.getScreenScale().x, 
				(cameraPosition.y-(Screen.height/2))/InGameGuiHandler.getScreenScale().y, 0f);
			// Divides by the same scaled maximum that Spawn used: hp 75 against 100 × 1.5 gives
			// 0.5.
			hpBarInstance.fillAmount = hp/(maxHp*World.GetHPMultiplier());
		}
	}

	public void hideHpBar() {
		if (hpBarInstance != null) hpBarInstance.gameObject.transform.localPosition = new Vector3(-1000f, -1000f, 0f);
	}

	void LateUpdate() {
		// Bars show only in game while the player has weapons, and only for living objects within
		// 40 units of the camera; otherwise they are parked.
		if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && World.player.getWeapons().Length>0) {
			if (getUsed()) {
				if (hp > 0f && Vector3.Distance(CameraHandler.cameraPosition, 
					gameObject.transform.position) < 40) {
					showHpBar();
				} else {
					hideHpBar();
				}

				// In arenas, a living object outside the main camera's frustum borrows an edge
				// indicator and gives it back once it is visible again.
				if (hp > 0f && InGameGuiHandler.getWorldType() == WorldProperty.WorldType.Arena && onHitRenderer != null) {
					enemyIndicatorTimer -= Time.deltaTime;
					if (enemyIndicatorTimer < Time.time) {
						bool onScreen = false;
						Plane[] planes = null;
						if (Camera.main != null)
							planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
						
						if (planes != null) {
							onScreen = GeometryUtility.TestPlanesAABB(planes, onHitRenderer.bounds);
						}
						
						//show indicator
						if (!onScreen && enemyIndicator == null) {
							GameObject indicator = InGameGuiHandler.getEnemyIndicator();
							if (indicator != null) {
								enemyIndicator = indicator.GetComponent<UISprite>();
								NGUITools.SetActive(enemyIndicator.gameObject, true);
							}
						}
						
						//hide indicator
						if (onScreen && enemyIndicator != null) {
							NGUITools.SetActive(enemyIndicator.gameObject, false);
							enemyIndicator = null;
						}

						enemyIndicatorTimer = Time.time + 0.4f;
					}
					

					if (enemyIndicator != null) {
						// Points the indicator from the player toward this object in screen x,y,
						// at 0.9 from the centre.
						enemyIndicator.transform.position = new Vector3(
							(World.player.gameObject.transform.position.x - this.transform.position.x) * -1, 
							(World.player.gameObject.transform.position.z - this.transform.position.z) * -1 , 
							0)
							.normalized * 0.9f;
						// Alpha is 1 within 32 units, falls to 0.5 at 44 and stays there beyond;
						// at distance 38 it is 1/(18/12) ≈ 0.67.
						enemyIndicator.alpha = Mathf.Clamp(1 / (Mathf.Max(Vector3.Distance(World.player.gameObject.transform.position, this.transform.position)-20, 0f)/12),0.5f, 1f);
					}
				}	
			}
		} else {
			if (getUsed()) {
				hideHpBar();
			}
		}
	}
}
