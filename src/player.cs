/*
 * Base player character: loadAvatar wires up the PlayerHandler on the same GameObject,
 * instantiates its weapon prefabs, pools hit effects and sets armor from the upgrade table, and
 * activatePlayer then joins Teams.TeamAList and equips weapon 0. On each shooting update,
 * transform() locks onto the nearest soldier-layer object inside a cone via FindTarget, turns the
 * spine toward it and moves a red arrow over it. Damage comes in through hit, drains armor before
 * hp and starts the mission-failed sequence at zero hp. Control passes to another Player when
 * deactivatePlayer stores it and UpdateFrame returns it; the empty step and shot methods are for
 * subclasses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//対戦67回を経て、イマイチ保守性悪いよなと思っていたクラス。
public class Player : MonoBehaviour
{
	protected PlayerHandler playerHandler;
	protected Weapon currentWeapon;
	/// <summary>
	/// Filled by LoadWeapons in the order of PlayerHandler.weapons; an index into this array is the
	/// id used by setCurrentWeapon, the bullet get/set methods and the GUI icons.
	/// </summary>
	protected Weapon[] weapons;
	protected AdditionalWeapon additionalWeapon;

	protected CharacterController characterController;
	protected Vector3 lastPosition;
	protected float speed;

	protected GameObject spine;
	protected GameObject weaponContainer;

	/// <summary>
	/// Yaw angles in degrees; shoot_angle is set from FindTarget, and transform() derives the two
	/// transform_ values from shoot_angle and move_angle.
	/// </summary>
	protected float move_angle;
	protected float shoot_angle;
	protected float right_angle;
	protected float transform_move_angle;
	protected float transform_shoot_angle;

	/// <summary>
	/// True when the shoot and move angles differ by more than 90 and less than 270 degrees; see
	/// transform().
	/// </summary>
	protected bool lookBack;

	/// <summary>
	/// Last object locked by FindTarget, or null when the last search found nothing.
	/// </summary>
	protected GameObject target;
	protected Vector3 target_direction;
	protected Vector3 shoot_direction;

	protected bool isShooting;
	protected Path path;

	/// <summary>
	/// hp and armor stay at 1 until setHP and loadAvatar set the real values; max_hp is set only by
	/// setHP, so the hp bar ratios depend on that call.
	/// </summary>
	protected float hp = 1;
	protected float max_hp;
	protected float armor = 1;
	protected float maxArmor = 1;
	protected string weapon_short_name;

	/// <summary>
	/// Successor set by deactivatePlayer; while it is non-null, UpdateFrame returns it so the
	/// caller can switch control to it.
	/// </summary>
	public Player nextPlayer;
	protected GameObject exitPosition;

	/// <summary>
	/// Chooses how transform() turns the model: body and spine together, or the spine alone.
	/// </summary>
	protected bool rotateBySpine;

	public GameObject[] onHitHandlers;
	public AudioClip[] speeches;
	public GameObject pathObject;

	public bool alignCamera = true;

	/// <summary>
	/// Passed to the weapon's activate whenever setCurrentWeapon switches weapons.
	/// </summary>
	public Vector3 weaponPosition;

	public float lastSpeech; //RPG音声用

	/// <summary>
	/// Set on the first hit that takes hp to zero or below, so the death path runs once until
	/// loadAvatar clears it.
	/// </summary>
	protected bool isDestroyed;

	/// <summary>
	/// Kind of the last hit: STRONG when the damage after the multiplier exceeds 150.
	/// </summary>
	public enum HitType
	{
		SIMPLE = 0,
		STRONG = 1
	}

	protected HitType lastHitType;

	protected int soldierLayer;
	/// <summary>
	/// Angle from the last FindTarget call, reused by transform() while the weapon keeps a target.
	/// </summary>
	protected float prev_target_angle;
	/// <summary>
	/// Red marker detached from the player in loadAvatar and placed above the current soldier
	/// target.
	/// </summary>
	protected GameObject targetArrow;
	/// <summary>
	/// Target read from the weapon right after a search; transform() clears it when its collider is
	/// disabled.
	/// </summary>
	protected GameObject currTarget;

	public virtual void init()
	{

	}

	public virtual void loadAvatar(string name)
	{
		soldierLayer = LayerMask.NameToLayer("Soldier");
		Debug.Log("LoadAvatar:" + name);

		isDestroyed = false;


		// PlayerHandler must be fetched before LoadWeapons, which reads its weapon prefabs;
		// registering this Player lets the handler forward hits here.
		playerHandler = gameObject.GetComponent<PlayerHandler>();
		playerHandler.setPlayer(this);

		// Without a dedicated container, weapon models are searched for among this GameObject's
		// own children.
		if (weaponContainer == null) {
			weaponContainer = gameObject;
		}

		LoadWeapons();

		if (pathObject != null) {
			setPath(pathObject);
		}

		Transform found = gameObject.transform.Find("ExitPoint");
		if (found != null) {
			exitPosition = found.gameObject;
		}

		// Ten instances of each hit effect are prepared up front; PoolObject skips any effect
		// whose pool already exists.
		if (onHitHandlers != null && onHitHandlers.Length > 0) {
			//On Hit PoolObject
			for (int i = 0; i < onHitHandlers.Length; i++) {
				PoolHandler.PoolObject(onHitHandlers[i], 10);
			}
		}

		// The arrow is unparented so it keeps its own position and rotation instead of following
		// the player; the high sorting values draw it over other sprites.
		if (gameObject.transform.Find("p_redarrow_01") != null) {
			targetArrow = gameObject.transform.Find("p_redarrow_01").gameObject;
			targetArrow.transform.parent = null;
			targetArrow.renderer.sortingOrder = 50000;
			targetArrow.renderer.sortingLayerID = 50000;
		}

		// Armor scales with the upgrade level: a table value of 1.5 at the current level gives a
		// maxArmor of 150, and armor starts full.
		maxArmor = 100f * References.upgradeArmorModifer[World.upgradeArmorValue];
		armor = maxArmor;
	}

	public GameObject getExitPosition()
	{
		return exitPosition;
	}

	public virtual void activatePlayer(GameObject spawnPosition)
	{
		Teams.AddToTeam(Teams.TeamAList, gameObject);
		nextPlayer = null;

		if (currentWeapon == null) {
			setCurrentWeapon(0);
		}
	}
	
	public virtual void deactivatePlayer(Player nextPlayer)
	{
		Teams.RemoveFromTeam(Teams.TeamAList, gameObject);
		this.nextPlayer = nextPlayer;
	}

	public Weapon[] getWeapons()
	{
		return weapons;
	}

	/// <summary>
	/// Returns the player itself when nothing is locked, so callers never receive null.
	/// </summary>
	public GameObject getTarget()
	{
		if (target != null) {
			return target;
		} else {
			return gameObject;
		}
	}

	public AdditionalWeapon GetAdditionalWeapon()
	{
		return additionalWeapon;
	}

	/// <summary>
	/// Maps the 2D x,y onto world x,z and casts a ray down from height 9999 against the terrain
	/// layer only, placing the player 0.1 above the hit point; on a miss the position is left
	/// unchanged.
	/// </summary>
	public void setPosition(Vector2 position)
	{
		//Terrainと交差した位置を求める
		RaycastHit hit;
		if (Physics.Raycast(new Vector3(position.x, 9999f, position.y), -Vector3.up, out hit, Mathf.Infinity, 1 << References.terrainLayer)) {
			//甘い補正
			gameObject.transform.position = new Vector3(position.x, hit.point.y + 0.1f, position.y);
		} else {
			Debug.Log("setPosition failed");
		}
	}

	public void setPosition3D(Vector3 position)
	{
		gameObject.transform.position = position;
	}

	/// <summary>
	/// Indices past the weapon array are ignored, so a save holding three slots restores only two
	/// on a two-weapon player.
	/// </summary>
	public void setWeaponBullet(int weaponIdx, int bulletCount)
	{
		if (weaponIdx < weapons.Length) {
			weapons[weaponIdx].setBullet(bulletCount);
		}
	}

	/// <summary>
	/// Returns 0 for an index past the weapon array, which lets the save code always store three
	/// slots.
	/// </summary>
	public int getWeaponBullet(int weaponIdx)
	{
		if (weaponIdx < weapons.Length) {
			return weapons[weaponIdx].getBulletCount();
		}
		return 0;
	}

	/// <summary>
	/// Hides the objective and the controls at once, then waits two seconds before showing the
	/// mission-failed screen.
	/// </summary>
	IEnumerator MissionFailed()
	{
		InGameGuiHandler.hideObjective();
		InGameGuiHandler.hidePlayerControlls(this);
		yield return new WaitForSeconds(2f);
		InGameGuiHandler.missionFailedActivate();
	}

	/// <summary>
	/// Damage is scaled by the world multiplier, then taken from armor first, with any excess taken
	/// from hp. Example: armor 30 and a scaled hit of 50 leave hp lowered by 20 and armor at 0; a
	/// hit equal to the armor also empties it with no hp loss.
	/// </summary>
	public virtual void hit(float hit, Vector3 position)
	{
		hit *= World.GetDamageMultiplier();

		if (armor > hit) {
			armor -= hit;
			InGameGuiHandler.setArmorBar(armor / maxArmor);
		} else {
			if (armor > 0) {
				hp -= (hit - armor);
				armor = 0;
				InGameGuiHandler.setHPBar(hp / max_hp , hit);
				InGameGuiHandler.setArmorBar(armor / maxArmor);
			} else {
				hp -= hit;
				InGameGuiHandler.setHPBar(hp / max_hp , hit);
			}
		}

		playHit(position);

		// The threshold compares the scaled damage, so a multiplier can turn a normal hit into a
		// STRONG one.
		if (hit > 150f) {
			lastHitType = HitType.STRONG;
		} else {
			lastHitType = HitType.SIMPLE;
		}

		//あたり
		if (hp <= 0 && !isDestroyed) {
			//ゲームオーバーを通知する
			isDestroyed = true;
			// In god mode the first fatal hit returns before the feeling change below; isDestroyed
			// is already set, so later hits skip this block and the player stays alive.
			if (AppManager.isGodMode()) {
				return;
			}

			changeToDestroyed();
		}

		InGameGuiHandler.setFeeling(InGameGuiHandler.FeelingType.BLOODY);

	}

	public virtual void playHit(Vector3 position)
	{
		if (onHitHandlers != null && onHitHandlers.Length > 0) {
			// Picks one effect prefab at random; GetObject hands out a free pooled instance or the
			// one taken longest ago.
			OnHitHandler onHitHandler =	(OnHitHandler)PoolHandler.GetObject(onHitHandlers[Random.Range(0, onHitHandlers.Length)]);
			onHitHandler.OnHit(position);
		}
	}
	
	/// <summary>
	/// Subclasses can override the death response; this one starts the mission-failed coroutine.
	/// </summary>
	public virtual void changeToDestroyed()
	{
		StartCoroutine(MissionFailed());
	}

	public void fillArmor()
	{
		armor = maxArmor;
	}

	public float getArmor()
	{
		return armor;
	}

	/// <summary>
	/// The HP is scaled by the upgrade and max_hp follows it, so addHP clamps to the upgraded value
	/// and the HP bar shows full.
	/// </summary>
	public void setHP(float hp)
	{
		this.hp = hp * References.upgradeHealthModifer[World.upgradeHealthValue];
		max_hp = this.hp;
		InGameGuiHandler.setHPBar(this.hp/ max_hp, 0);
		InGameGuiHandler.setArmorBar(armor / maxArmor);
	}
	
	/// <summary>
	/// Raises hp but never above max_hp, so setHP must have run first to set max_hp.
	/// </summary>
	public void addHP(float hpCharge)
	{
		hp += hpCharge; 
		if (hp > max_hp) {
			hp = max_hp;
		}

		InGameGuiHandler.setHPBar(hp/ max_hp, 0);
	}
	
	public float getHP()
	{
		return hp;
	}

	/// <summary>
	/// Queues a cross-fade to the clip and, when the returned state has not advanced yet, also
	/// starts a direct cross-fade over fadeValue seconds.
	/// </summary>
	protected void playAnim(string animName, float fadeValue = 0.3f)
	{
		AnimationState animState = gameObject.animation.CrossFadeQueued(animName);

		if (animState.time == 0) 
			gameObject.animation.CrossFade(animName, fadeValue);
	}

	public virtual void stopShooting()
	{
		isShooting = false;
	}

	/// <summary>
	/// Called each frame by the owner; returns the successor after deactivatePlayer, otherwise this
	/// player.
	/// </summary>
	public virtual Player UpdateFrame()
	{
		if (nextPlayer != null) {
			return nextPlayer;
		} else {
			return this;
		}
	}

	protected void LoadWeapons()
	{
		Debug.Log("LoadWeapons");

		// A weapon's idx matches its position in the prefab array; renaming each instance to its
		// prefab name keeps it equal to the name setCurrentWeapon searches for in the weapon
		// container.
		weapons = new Weapon[playerHandler.weapons.Length];
		int idx = 0;
		foreach(GameObject weaponPrefab in playerHandler.weapons)
		{
			GameObject weaponInstance = (GameObject)Instantiate(weaponPrefab);
			weaponInstance.name = weaponPrefab.name;
			Weapon weaponObj = weaponInstance.GetComponent<Weapon>();
			weaponObj.init(weaponInstance, gameObject, idx, Teams.TeamA, this);
			weapons[idx] = weaponObj;
			idx++;
		}

		// The additional weapon gets the next free index and a reference to weapon 0, so at least
		// one main weapon must exist.
		if (playerHandler.additionalWeapon != null) {
			GameObject weaponInstance = (GameObject)Instantiate(playerHandler.additionalWeapon);
			weaponInstance.name = playerHandler.additionalWeapon.name;
			AdditionalWeapon weaponObj = weaponInstance.GetComponent<AdditionalWeapon>();
			weaponObj.init(weaponInstance, gameObject, idx, Teams.TeamA, this, weapons[0]);
			additionalWeapon = weaponObj;
		}
	}

	public void playSpeech()
	{
		// At most one attempt per References.playerSpeechDeltaTime seconds of fixed time, and only
		// one attempt in four plays a clip; the timer resets even when nothing plays.
		if (Time.fixedTime - lastSpeech > References.playerSpeechDeltaTime) {
			if (Random.Range(0, 4) == 0) {
				SoundControl.PlaySfx(speeches[Random.Range(0, speeches.Length)], gameObject);
			}
			lastSpeech = Time.fixedTime;
		}
	}

	public void addBullet(string bulletName, int count)
	{
		// Every weapon whose bullet object has this name receives the full count.
		foreach(Weapon weapon in weapons)
		{
			if (weapon.bullet.name.Equals(bulletName)) {
				weapon.addBullet(count);
			}
		}
	}

	//Tagを使った方がコード少なくなるが，敢えて探索する。
	public GameObject FindWeaponObject(Transform aParent, string aName)
	{
		// Depth-first search of aParent's descendants, not aParent itself, returning the first
		// whose name starts with aName ignoring case; for example Rifle matches rifle_mesh.
		for (int i = 0; i < aParent.childCount; i++) {
			if (aParent.GetChild(i).name.ToLower().StartsWith(aName.ToLower())) {
				return aParent.GetChild(i).gameObject;
			} else {
				GameObject found = FindWeaponObject(aParent.GetChild(i), aName);
				if (found != null) {
					return found;
				}
			}
		}
		return null;
	}

	//武器の変更
	public virtual void setCurrentWeapon(int id)
	{
		// Only a different index does any work: the old weapon is deactivated and its model hidden
		// before the new one is activated and shown, then the animation prefix and GUI icons
		// follow the change.
		if (currentWeapon == null || id != currentWeapon.getIdx()) {
			if (currentWeapon != null) {
				currentWeapon.deActivate();
				GameObject foundObject = FindWeaponObject(weaponContainer.transform, currentWeapon.name);
				if (foundObject != null) {
					foundObject.SetActive(false);
				}
			}
			currentWeapon = weapons[id];
			currentWeapon.activate(weaponPosition);
			GameObject newWeaponObject = FindWeaponObject(weaponContainer.transform, currentWeapon.name);
			if (newWeaponObject != null) {
				newWeaponObject.SetActive(true);
			}
			weapon_short_name = currentWeapon.getAnimNamePrefix();
			
			InGameGuiHandler.ChangeIcons(id);
		}
		
	}

	/// <summary>
	/// Returns 0 when no weapon is equipped, the same value as weapon 0.
	/// </summary>
	public int getCurrentWeapon()
	{
		if (currentWeapon != null) {
			return currentWeapon.getIdx();
		}
		return 0;
	}

	/// <summary>
	/// Searches colliders within References.findTargetDistance of the weapon and returns the yaw
	/// toward the chosen target, or -999 when none qualifies. Only soldier-layer objects count;
	/// trees and objects with neither Spawnable nor Building are skipped. The weighted distance is
	/// cut to a hundredth on the soldier layer and multiplied by 20 for a destroyed building, and
	/// the smallest weighted distance inside References.findTargetAngle of the flat shoot direction
	/// wins.
	/// </summary>
	public float FindTarget(float input_angle)
	{
		Collider[] cols = Physics.OverlapSphere(currentWeapon.getGameObjectInstance().transform.position, References.findTargetDistance);

		//ターゲットが見つからない場合
		if (!(cols.Length > 0)) {
			return -999;
		}

		GameObject tempTarget = null;
		float maxDistance = 9999999f;
		float tempAngle = 0;
		Vector3 d;
		
		//距離が近い者からロックオン
		Vector3 shoot_direction_no_pitch = shoot_direction;
		// Pitch is removed from both the shoot direction and each offset, so the cone test
		// compares horizontal headings only.
		shoot_direction_no_pitch.y = 0;
		for (int i = 0; i < cols.Length; i++) {
			if (cols[i].gameObject.layer.Equals(soldierLayer)) {
				d = cols[i].transform.position - spine.transform.position;

				float dist = d.magnitude;
				
				if (cols[i].gameObject.layer == soldierLayer) {
					dist *= 0.01f;
				}

				if (cols[i].gameObject.tag.Equals("Tree")) {
					continue;
				}

				if (cols[i].gameObject.GetComponent<Spawnable>() == null) {
					if (cols[i].gameObject.GetComponent<Building>() != null) {
						//建物判定
						if (cols[i].gameObject.GetComponent<Building>().hp <= 0) {
							dist *= 20.0f;
						}
					} else {
						continue;
					}
				}
				d.y = 0;

				tempAngle = Vector3.Angle(d, shoot_direction_no_pitch);
				if (tempAngle <= References.findTargetAngle && dist < maxDistance) {
					tempTarget = cols[i].gameObject;
					maxDistance = dist;
				}
			}
		}
		
		if (tempTarget != null) {
			//ロックオンしたものを記憶させその後は絶えず追跡する
			currentWeapon.setTarget(tempTarget);
			target = tempTarget;
			Vector3 e;
			// Aim point: a collider centred less than 2 above the player is aimed 1.2 below its
			// centre, a higher one 1 above; without a collider the transform position is used.
			if (tempTarget.collider != null) {
				//地上落下物
				if (tempTarget.collider.bounds.center.y < gameObject.transform.position.y + 2f) {
					//オブジェクトの下部
					e = new Vector3(tempTarget.collider.bounds.center.x, tempTarget.collider.bounds.center.y - 1.2f, tempTarget.collider.bounds.center.z);
				} else {
					//オブジェクトの中腹部
					e = new Vector3(tempTarget.collider.bounds.center.x, tempTarget.collider.bounds.center.y + 1f, tempTarget.collider.bounds.center.z);
				}
			} else {
				//障害物の位置にターゲットを合わせる。
				e = tempTarget.transform.position;
			}

			
			Vector3 temp_direction = new Vector3(e.x - currentWeapon.getGameObjectInstance().transform.position.x,
			                                     e.y - currentWeapon.getGameObjectInstance().transform.position.y,
			                                     e.z - currentWeapon.getGameObjectInstance().transform.position.z
			                                     ).normalized;
			// The 0.1 downward nudge is applied after normalising, so the vector is no longer unit
			// length; it does not change the returned yaw.
			target_direction = temp_direction;
			//的が手持ち武器の位置よりも高いと下部に弾が当たる。
			target_direction.y = target_direction.y - 0.1f;

			// Atan2 of z against negated x minus 90 gives Unity's yaw: direction (0,0,1) gives 90
			// - 90 = 0, and (1,0,0) gives 180 - 90 = 90.
			float temp_dx = 0 - target_direction.x;
			float temp_dz = 0 + target_direction.z;
			
			return Mathf.Atan2(temp_dz, temp_dx) * Mathf.Rad2Deg - 90;
		} else {
			target = null;
			
			return -999;
		}
	}
	 
	/// <summary>
	/// The path is initialised before its first waypoint is read, and the player snaps to that
	/// waypoint.
	/// </summary>
	public void setPath(GameObject pathObject)
	{
		path = pathObject.GetComponent<Path>();
		path.init();

		gameObject.transform.position = path.GetWayPoint(0, null);
	}

	public Vector2 getPosition()
	{
		return new Vector2(gameObject.transform.position.x, gameObject.transform.position.z);
	}
	
	public Vector3 getPosition3D()
	{
		return gameObject.transform.position;
	}

	/// <summary>
	/// Per-frame aiming and pose update. While shooting with no locked target it searches again;
	/// with a target it keeps the angle from the search that made the lock. A result of -999 leaves
	/// shoot_angle as it was.
	/// </summary>
	public void transform()
	{
		if (isShooting) {
			InGameGuiHandler.setFeeling(InGameGuiHandler.FeelingType.AGONY);

			float target_angle;
			//標的が見つからない場合
			if (currentWeapon.getTarget() == null) {
				target_angle = FindTarget(right_angle);
				currTarget = currentWeapon.getTarget();
				if (currTarget == null) {
					// Hides the arrow and its child when the search found nothing.
					if (targetArrow != null && targetArrow.renderer.enabled) {
						targetArrow.renderer.enabled = false;
						targetArrow.transform.GetChild(0).renderer.enabled = false;
					}
				}
				prev_target_angle = target_angle;
			} else {
				target_angle = prev_target_angle;
			}
			
			if (target_angle != -999) {
				shoot_angle = target_angle;
			}
		}
		
		// The arrow tracks only soldier-layer targets; a target whose collider was disabled is
		// dropped and the arrow hidden, otherwise the arrow sits 4 units above it.
		if (targetArrow != null && currTarget != null && currTarget.layer == soldierLayer) {
			//対象が存在する場合は、対象物を赤矢印で印をする
			if (currTarget.collider != null && !currTarget.collider.enabled) {
				targetArrow.renderer.enabled = false;
				targetArrow.transform.GetChild(0).renderer.enabled = false;
				currTarget = null;
			} else {
				targetArrow.renderer.enabled = true;
				targetArrow.transform.GetChild(0).renderer.enabled = true;
				targetArrow.transform.position = new Vector3(currTarget.transform.position.x, 
				                                             currTarget.transform.position.y + 4f, 
				                                             currTarget.transform.position.z
				                                             );
			}
		}

		// When the aim is more than 90 degrees from the move heading, the body turns around.
		// Example: shoot 200 and move 10 give a difference of 190, so lookBack is true, the body
		// yaw becomes 190 and the spine offset 370. In both branches the body yaw plus the spine
		// offset equals the shoot angle modulo 360.
		float d = shoot_angle - move_angle;
		if(Mathf.Abs(shoot_angle - move_angle) > 90 && Mathf.Abs(shoot_angle - move_angle) < 270) {
			lookBack = true;
		} else {
			lookBack = false;
		}
		
		if(lookBack) {
			d = d + 180f;
		}
		
		transform_shoot_angle = d;
		
		float ang = move_angle;
		if(lookBack) {
			ang = ang + 180f;
		}
		transform_move_angle = ang;

		//戦闘変形
		if (rotateBySpine) {
			gameObject.transform.localEulerAngles = new Vector3(0, transform_move_angle, 0);
			spine.transform.localEulerAngles = new Vector3(0, transform_shoot_angle, 0);
		} else {
			// Without body rotation, only the spine turns, by the difference between shoot_angle
			// and the body's current local yaw.
			spine.transform.localEulerAngles = new Vector3(0, shoot_angle - gameObject.transform.localEulerAngles.y, 0);
		}

		currentWeapon.playMuzzle();
	}

	/// <summary>
	/// The floating text shows the raw score, and only when it is positive and the multiplier
	/// applies; with scoreMultiplier false the score is added unscaled. Example: 100 with a
	/// multiplier of 2 shows +100 but adds 200.
	/// </summary>
	public void addScore(float score, Vector3 position, bool scoreMultiplier = true)
	{
		if (score > 0 && scoreMultiplier) {
			FloatingText.showText("+" + score, new Vector3(position.x, position.y + 2.5f, position.z - 1), Color.white, 30, 4);
		}

		if (scoreMultiplier) {
			score *= World.GetScoreMultiplier();
		}


		World.accountScore += score;
		InGameGuiHandler.setScore(World.accountScore);
		InGameGuiHandler.setFeeling(InGameGuiHandler.FeelingType.INTENT);
		
	}

	/// <summary>
	/// Movement and shooting inputs do nothing here; subclasses override the ones they support.
	/// </summary>
	public virtual void stepDirection(Vector2 direction, float strength)
	{
	}

	public virtual void stepForward(float strength)
	{
	}

	public virtual void stepBackward(float strength)
	{
	}

	public virtual void stepLeft(float strength)
	{
	}
	
	public virtual void stepRight(float strength)
	{
	}

	public virtual void shotDirection(Vector2 direction, float strength)
	{
	}

	public virtual void shotAdditionalWeapon()
	{

	}

	public virtual void shotForward(float strength)
	{
	}
	public virtual void shotBackward(float strength)
	{
	}
	public virtual void shotLeft(float strength)
	{
	}

	public virtual void shotRight(float strength)
	{
	}

	/// <summary>
	/// The base player returns null, not an empty list.
	/// </summary>
	public virtual List<string> getControllers()
	{
		return null;
	}


}
