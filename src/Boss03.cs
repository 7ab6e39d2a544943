/*
 * Runs a three-turret boss fight as a state machine over Phases that advances once per
 * FixedUpdate. When the player is a SentryPlayer, the boss is activated and glides toward x 160.
 * It then loops: pick a living turret, open its door, let its HumanAI fire for 3.5 seconds, close
 * the door, and pick again. Each turret's health sits on its Building component and drives the HP
 * bar fills, turret choice and the end of the fight, which begins when all three reach 0. While a
 * turret fires, pooled minions spawn on two sides and are walked into queues, and door lamps
 * announce the next turret.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss03 : Spawnable
{
	private bool isKilled;
	/// <summary>
	/// Current state of the FixedUpdate state machine; Nothing, the default, has no case, so the
	/// boss idles until setUsed sets Begining.
	/// </summary>
	private Boss03.Phases phase;
	private GameObject fireGameObject;
	private float phaseTime;
	public GameObject secondWeaponGameObject;
	private float secondWeaponDelay;
	private SecondWeapon secondWeapon;
	private float weaponHeat;
	private UISprite iconSprite;
	private UISprite turret1hpBar;
	private UISprite turret2hpBar;
	private UISprite turret3hpBar;
	private UISprite turret1hpBarEdge;
	private UISprite turret2hpBarEdge;
	private UISprite turret3hpBarEdge;
	public GameObject messageIcon;
	public GameObject smokeTorch;
	/// <summary>
	/// Turret numbers are 1-based, 1 to 3; they index lamps as number minus one and build child
	/// names such as door_02_a for turret 2.
	/// </summary>
	private int currentTurret;
	private int nextTurret;
	/// <summary>
	/// Countdown shared by OpenProgressTurret, UseTurret and CloseProgressTurret; the phase that
	/// enters each of them reloads it.
	/// </summary>
	private float timer;
	private Weapon turret1;
	private Weapon turret2;
	private Weapon turret3;
	private HumanAI turret1AI;
	private HumanAI turret2AI;
	private HumanAI turret3AI;
	private HumanAI nextAI;
	private HumanAI currentAI;
	/// <summary>
	/// Starts at 0, so the first UseTurret step already spawns a minion; after that it is reset to
	/// 5 seconds.
	/// </summary>
	private float minionSpawnTime;
	public GameObject minionPrefab;
	private Weapon nextWeapon;
	private Weapon currentWeapon;
	private GameObject hpBarInstanceGO;
	private float turret1maxHp;
	private float turret2maxHp;
	private float turret3maxHp;
	private Vector3 lastWayPoint = new Vector3(0f, 0f, 100000f);
	private bool firstTime = true;
	/// <summary>
	/// Live minions in spawn order; list order decides which minion on a side counts as the front
	/// one in handleMinions.
	/// </summary>
	private List<Boss03.MinionType> minions = new List<Boss03.MinionType>();
	/// <summary>
	/// Units moved along x per fixed step; z moves by a fifth of this.
	/// </summary>
	private float minionSpeed = 0.3f;
	private GameObject[] lamps = new GameObject[3];
	/// <summary>
	/// Seconds until the lit lamp moves to the next turret; init replaces this starting value with
	/// 3.2.
	/// </summary>
	private float lamp_timer = 4f;
	/// <summary>
	/// Scales hp by the world multiplier before copying it to maxHp, and parks the HP bar instance
	/// off screen at -1000 until showHpBar moves it into view.
	/// </summary>
	private void init()
	{
		this.hp *= World.GetHPMultiplier();
		this.objectiveName = "objective06_01_02";
		this.maxHp = this.hp;
		if (this.hpBar != null)
		{
			this.hpBarInstanceGO = UnityEngine.Object.Instantiate(this.hpBar) as GameObject;
			this.hpBarInstanceGO.name = "HPBar_" + base.gameObject.name;
			this.hpBarInstanceGO.transform.position = new Vector3(-1000f, -1000f, 0f);
			this.iconSprite = this.hpBarInstanceGO.transform.Find("Name").GetComponent<UISprite>();
			this.turret1hpBarEdge = this.hpBarInstanceGO.transform.Find("Turret1HP").GetComponent<UISprite>();
			this.turret2hpBarEdge = this.hpBarInstanceGO.transform.Find("Turret2HP").GetComponent<UISprite>();
			this.turret3hpBarEdge = this.hpBarInstanceGO.transform.Find("Turret3HP").GetComponent<UISprite>();
			this.turret1hpBar = this.hpBarInstanceGO.transform.Find("Turret1HP").GetChild(0).GetComponent<UISprite>();
			this.turret2hpBar = this.hpBarInstanceGO.transform.Find("Turret2HP").GetChild(0).GetComponent<UISprite>();
			this.turret3hpBar = this.hpBarInstanceGO.transform.Find("Turret3HP").GetChild(0).GetComponent<UISprite>();
		}
		// The turrets are the children gun_01 to gun_03; each is a Weapon on team B, aimed by a
		// HARD HumanAI against the team A list, and its starting Building hp becomes its bar
		// maximum.
		this.turret1 = base.gameObject.transform.Find("gun_01").GetComponent<Weapon>();
		this.turret2 = base.gameObject.transform.Find("gun_02").GetComponent<Weapon>();
		this.turret3 = base.gameObject.transform.Find("gun_03").GetComponent<Weapon>();
		this.turret1maxHp = this.turret1.gameObject.GetComponent<Building>().hp;
		this.turret2maxHp = this.turret2.gameObject.GetComponent<Building>().hp;
		this.turret3maxHp = this.turret3.gameObject.GetComponent<Building>().hp;
		Vector3 turret1LocalPosition = this.turret1.gameObject.transform.localPosition;
		Vector3 turret2LocalPosition = this.turret2.gameObject.transform.localPosition;
		Vector3 turret3LocalPosition = this.turret3.gameObject.transform.localPosition;
		this.turret1.init(this.turret1.gameObject, base.gameObject, 0, Teams.TeamB, null);
		this.turret1.activate(turret1LocalPosition);
		this.turret2.init(this.turret2.gameObject, base.gameObject, 0, Teams.TeamB, null);
		this.turret2.activate(turret2LocalPosition);
		this.turret3.init(this.turret3.gameObject, base.gameObject, 0, Teams.TeamB, null);
		this.turret3.activate(turret3LocalPosition);
		this.turret1AI = HumanAI.GetAI(HumanAI.humanAIDifficult.HARD, this.turret1.gameObject, this.turret1.gameObject, Teams.TeamAList);
		this.turret2AI = HumanAI.GetAI(HumanAI.humanAIDifficult.HARD, this.turret2.gameObject, this.turret2.gameObject, Teams.TeamAList);
		this.turret3AI = HumanAI.GetAI(HumanAI.humanAIDifficult.HARD, this.turret3.gameObject, this.turret3.gameObject, Teams.TeamAList);
		// Ten minions are pooled up front; spawnMinion draws from this pool.
		PoolHandler.PoolObject(this.minionPrefab, 10);
		// The boss stays invisible until setUsed turns rendering back on.
		Tools.SetRendering(base.transform, false);
		this.lamps[0] = base.gameObject.transform.Find("p_doorlamp_01").gameObject;
		this.lamps[1] = base.gameObject.transform.Find("p_doorlamp_02").gameObject;
		this.lamps[2] = base.gameObject.transform.Find("p_doorlamp_03").gameObject;
		// Random.Range with ints excludes the upper bound, so this gives 1, 2 or 3, and only that
		// turret's lamp is lit.
		this.nextTurret = UnityEngine.Random.Range(1, 4);
		this.lamps[0].SetActive(false);
		this.lamps[1].SetActive(false);
		this.lamps[2].SetActive(false);
		this.lamps[this.nextTurret - 1].SetActive(true);
		this.lamp_timer = 3.2f;
		if (this.nextTurret == 1)
		{
			this.nextWeapon = this.turret1;
			this.nextAI = this.turret1AI;
		}
		else if (this.nextTurret == 2)
		{
			this.nextWeapon = this.turret2;
			this.nextAI = this.turret2AI;
		}
		else
		{
			this.nextWeapon = this.turret3;
			this.nextAI = this.turret3AI;
		}
		this.destroyedGameObject = base.gameObject.transform.Find("destroyed").gameObject;
	}
	private void Awake()
	{
		this.init();
	}
	/// <summary>
	/// The isKilled guard makes repeat calls do nothing; both the all-turrets-dead branch and the
	/// Death phase call this. Collider and gravity are switched off here and back on by
	/// FreeSpawnable.
	/// </summary>
	public override void changeToKilled()
	{
		if (!this.isKilled)
		{
			this.isKilled = true;
			base.gameObject.collider.enabled = false;
			base.gameObject.rigidbody.useGravity = false;
			CameraHandler.shakeCamera(2f);
			base.StartCoroutine(this.LateKilled());
			base.changeToKilled();
		}
	}
	/// <summary>
	/// Plays one randomly chosen kill animation and waits for its clip length before disabling the
	/// collider; with no kill animations it calls FreeSpawnable at once instead.
	/// </summary>
	private IEnumerator LateKilled()
	{
		if (this.killedAnimations != null && this.killedAnimations.Length > 0)
		{
			string killedAnimation = this.killedAnimations[UnityEngine.Random.Range(0, this.killedAnimations.Length)];
			this.phase = Boss03.Phases.Death;
			this.playAnim(killedAnimation);
			Debug.Log(string.Concat(new object[]
			{
				"killed anim:",
				killedAnimation,
				", legth:",
				base.gameObject.animation[killedAnimation].clip.length
			}));
			yield return new WaitForSeconds(base.gameObject.animation[killedAnimation].clip.length);
			base.gameObject.collider.enabled = false;
		}
		else
		{
			this.FreeSpawnable();
		}
		yield break;
	}
	/// <summary>
	/// Makes the boss visible, registers it in TeamBList and starts the approach by setting
	/// Begining.
	/// </summary>
	public override void setUsed()
	{
		Tools.SetRendering(base.transform, true);
		base.setUsed();
		Teams.AddToTeam(Teams.TeamBList, base.gameObject);
		this.isKilled = false;
		this.phase = Boss03.Phases.Begining;
	}
	/// <summary>
	/// Reverses setUsed: removes the boss from TeamBList and parks the state machine in Nothing
	/// before the base release.
	/// </summary>
	public override void freeObject()
	{
		Teams.RemoveFromTeam(Teams.TeamBList, base.gameObject);
		this.isKilled = false;
		this.phase = Boss03.Phases.Nothing;
		base.freeObject();
	}
	/// <summary>
	/// Only restores the collider and gravity that changeToKilled turned off; it does not call the
	/// base version.
	/// </summary>
	public override void FreeSpawnable()
	{
		base.gameObject.collider.enabled = true;
		base.gameObject.rigidbody.useGravity = true;
	}
	/// <summary>
	/// The IsPlaying check keeps calls made every step from restarting a running clip; CrossFade
	/// blends over 0.3 seconds.
	/// </summary>
	protected void playAnim(string animName)
	{
		if (!base.gameObject.animation.IsPlaying(animName))
		{
			base.gameObject.animation.CrossFade(animName, 0.3f);
		}
	}
	/// <summary>
	/// Called each fixed step while hp is above 0; moves the bar into view and sets each turret
	/// fill to current over starting hp, so 50 of 200 gives 0.25.
	/// </summary>
	public override void showHpBar()
	{
		if (this.hpBarInstanceGO != null)
		{
			this.hpBarInstanceGO.transform.localPosition = new Vector3(-100f, -115f, 0f);
			this.iconSprite.transform.localPosition = new Vector3(-100f, -13f, 0f);
			this.turret1hpBarEdge.transform.localPosition = new Vector3(-10f, 10f, 0f);
			this.turret2hpBarEdge.transform.localPosition = new Vector3(-10f, -12f, 0f);
			this.turret3hpBarEdge.transform.localPosition = new Vector3(-10f, -35f, 0f);
			this.turret1hpBar.transform.localPosition = new Vector3(-142f, 0f, 0f);
			this.turret2hpBar.transform.localPosition = new Vector3(-142f, 0f, 0f);
			this.turret3hpBar.transform.localPosition = new Vector3(-142f, 0f, 0f);
			this.turret1hpBar.fillAmount = this.turret1.gameObject.GetComponent<Building>().hp / this.turret1maxHp;
			this.turret2hpBar.fillAmount = this.turret2.gameObject.GetComponent<Building>().hp / this.turret2maxHp;
			this.turret3hpBar.fillAmount = this.turret3.gameObject.GetComponent<Building>().hp / this.turret3maxHp;
		}
	}
	/// <summary>
	/// Balances the sides: if one side already holds two minions, the new one goes to the other
	/// side; otherwise Random.Range(0, 2), which gives 0 or 1, decides. With the cap of four set in
	/// UseTurret, 2 left and 1 right yields right.
	/// </summary>
	private void spawnMinion()
	{
		Boss03.MinionSide minionSide;
		int leftCount = 0;
		int rightCount = 0;
		foreach (Boss03.MinionType entry in this.minions)
		{
			if (entry.minionSide == Boss03.MinionSide.Left)
			{
				leftCount++;
			}
			if (entry.minionSide == Boss03.MinionSide.Right)
			{
				rightCount++;
			}
		}
		if (leftCount == 2)
		{
			minionSide = Boss03.MinionSide.Right;
		}
		else if (rightCount == 2)
		{
			minionSide = Boss03.MinionSide.Left;
		}
		else if (UnityEngine.Random.Range(0, 2) == 0)
		{
			minionSide = Boss03.MinionSide.Left;
		}
		else
		{
			minionSide = Boss03.MinionSide.Right;
		}
		Boss03.MinionType minionType = new Boss03.MinionType();
		minionType.minionSide = minionSide;
		// Pooled objects are reused, so position, facing and hp are set again on every spawn.
		Poolable pooled = PoolHandler.GetObject(this.minionPrefab);
		minionType.minion = pooled.gameObject;
		if (minionType.minionSide == Boss03.MinionSide.Left)
		{
			minionType.minion.transform.position = new Vector3(127f, 60.4f, 477f);
			minionType.minion.transform.eulerAngles = new Vector3(0f, 70f, 0f);
		}
		else
		{
			minionType.minion.transform.position = new Vector3(212f, 60.4f, 494f);
			minionType.minion.transform.eulerAngles = new Vector3(0f, 257f, 0f);
		}
		minionType.minion.gameObject.GetComponent<Vehicle>().resetHp();
		this.minions.Add(minionType);
	}
	/// <summary>
	/// Moves minions along fixed lanes. On each side the first minion in list order advances to a
	/// front line, and the rest stop short of it, so they queue behind.
	/// </summary>
	private void handleMinions()
	{
		int leftCount = 0;
		int rightCount = 0;
		Boss03.MinionType minionInformation = null;
		foreach (Boss03.MinionType entry in this.minions)
		{
			Vector3 position = entry.minion.transform.position;
			if (entry.minionSide == Boss03.MinionSide.Left)
			{
				// Left minions move toward +x: the front one stops at x 164, the others at 149; z
				// rises by a fifth of the step, so 0.3 on x adds 0.06 on z.
				if (leftCount == 0)
				{
					if (position.x < 164f)
					{
						position.x += this.minionSpeed;
						position.z += this.minionSpeed / 5f;
					}
				}
				else if (position.x < 149f)
				{
					position.x += this.minionSpeed;
					position.z += this.minionSpeed / 5f;
				}
				leftCount++;
			}
			if (entry.minionSide == Boss03.MinionSide.Right)
			{
				// Right minions mirror this toward -x, with the front one stopping at 179 and the
				// rest at 194.
				if (rightCount == 0)
				{
					if (position.x > 179f)
					{
						position.x -= this.minionSpeed;
						position.z -= this.minionSpeed / 5f;
					}
				}
				else if (position.x > 194f)
				{
					position.x -= this.minionSpeed;
					position.z -= this.minionSpeed / 5f;
				}
				rightCount++;
			}
			Vehicle vehicle = entry.minion.GetComponent<Vehicle>();
			// Dead minions are neither moved nor ticked; the last dead one seen is noted for
			// removal.
			if (vehicle.hp > 0f)
			{
				entry.minion.transform.position = position;
				vehicle.simpleFrame();
			}
			else
			{
				minionInformation = entry;
			}
		}
		// Removal waits until after the loop because changing a List during foreach throws; only
		// one dead entry goes per call, and any others go on later calls.
		if (minionInformation != null)
		{
			this.minions.Remove(minionInformation);
		}
	}
	/// <summary>
	/// Plays the wreck's MegaCacheOBJ, polling every 0.1 seconds until its frame reaches framecount
	/// minus 1. It then drops the collider, waits 10 seconds, rewinds and stops the cache, and
	/// restores collider and gravity through FreeSpawnable.
	/// </summary>
	public virtual IEnumerator LateDestroy()
	{
		if (this.destroyedGameObject != null && this.destroyedGameObject.GetComponent<MegaCacheOBJ>() != null)
		{
			this.destroyedGameObject.GetComponent<MegaCacheOBJ>().animate = true;
			Debug.Log("frame:" + this.destroyedGameObject.GetComponent<MegaCacheOBJ>().frame);
			Debug.Log("framecnt:" + this.destroyedGameObject.GetComponent<MegaCacheOBJ>().framecount);
			while (this.destroyedGameObject.GetComponent<MegaCacheOBJ>().frame < this.destroyedGameObject.GetComponent<MegaCacheOBJ>().framecount - 1)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		base.gameObject.collider.enabled = false;
		yield return new WaitForSeconds(10f);
		// As in the first check, only a wreck with a MegaCacheOBJ is rewound.
		if (this.destroyedGameObject != null && this.destroyedGameObject.GetComponent<MegaCacheOBJ>() != null)
		{
			this.destroyedGameObject.GetComponent<MegaCacheOBJ>().time = 0f;
			this.destroyedGameObject.GetComponent<MegaCacheOBJ>().animate = false;
		}
		this.FreeSpawnable();
		yield break;
	}
	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime is the fixed step, so the timers here count in seconds.
	/// Nothing runs outside the inGame state, and an unused boss only waits for the player to be a
	/// SentryPlayer.
	/// </summary>
	private void FixedUpdate()
	{
		if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
		{
			if (this.getUsed())
			{
				if (this.hp > 0f)
				{
					this.showHpBar();
					this.handleMinions();
				}
				else
				{
					// Once hp is 0, the bar is parked off screen again.
					this.hpBarInstanceGO.transform.position = new Vector3(-1000f, -1000f, 0f);
					this.hideHpBar();
				}
				if (!this.isKilled)
				{
					switch (this.phase)
					{
					case Boss03.Phases.Begining:
					{
						// Moves x a seventieth of the way toward 160 each step, so x 230 becomes
						// 229; z is then reduced using the updated x. Because this only approaches
						// 160, the phase switches once x drops below 167.
						Vector3 position = base.gameObject.transform.position;
						position.x -= (position.x - 160f) / 70f;
						position.z -= (position.x - 160f) / 70f / 5f;
						base.gameObject.transform.position = position;
						if (position.x < 167f)
						{
							this.phase = Boss03.Phases.FirstStep;
						}
						break;
					}
					// FirstStep lasts a single step.
					case Boss03.Phases.FirstStep:
						this.phase = Boss03.Phases.RandomizeTurret;
						break;
					case Boss03.Phases.RandomizeTurret:
						// A turret destroyed while it was out has its doors hidden, for example
						// door_02_a and door_02_b for turret 2.
						if (this.currentWeapon != null && this.currentWeapon.gameObject.GetComponent<Building>().hp <= 0f)
						{
							base.gameObject.transform.Find("door_0" + this.currentTurret + "_a").gameObject.SetActive(false);
							base.gameObject.transform.Find("door_0" + this.currentTurret + "_b").gameObject.SetActive(false);
						}
						// Once all three turrets are at 0, the fight ends: boss hp is set to 0,
						// the intact model parts are hidden, the destroyed model is shown and the
						// end checkpoint is triggered.
						if (this.turret1.gameObject.GetComponent<Building>().hp <= 0f && this.turret2.gameObject.GetComponent<Building>().hp <= 0f && this.turret3.gameObject.GetComponent<Building>().hp <= 0f)
						{
							this.phase = Boss03.Phases.Death;
							Debug.Log("boss fight end");
							this.hp = 0f;
							base.renderer.enabled = false;
							base.gameObject.transform.Find("bossship_reflektor_01").gameObject.SetActive(false);
                            base.gameObject.transform.Find("radar").gameObject.SetActive(false);
                            base.gameObject.transform.Find("p_waterfoam_01").gameObject.SetActive(false);
                            base.gameObject.transform.Find("p_reflektor_01").gameObject.SetActive(false);
							base.gameObject.transform.Find("p_reflektor_01").gameObject.SetActive(false);
                            base.gameObject.transform.Find("p_reflektor_02").gameObject.SetActive(false);
							base.gameObject.transform.Find("p_reflektor_02").gameObject.SetActive(false);
							this.destroyedGameObject.SetActive(true);
							base.StartCoroutine(this.LateDestroy());
							this.changeToKilled();
							GameObject.Find("CheckPoints").transform.Find("CheckPoint_sentrygun_end").GetComponent<CheckPoint>().Trigger(null);
						}
						else
						{
							// The turret announced earlier becomes current, and a new next one is
							// drawn, which may be the same turret.
							this.currentTurret = this.nextTurret;
							this.currentWeapon = this.nextWeapon;
							this.currentAI = this.nextAI;
							// The draw repeats until it lands on a turret with hp above 0; the
							// all-dead case is checked first, so such a turret exists.
							do
							{
								this.nextTurret = UnityEngine.Random.Range(1, 4);
								if (this.nextTurret == 1)
								{
									this.nextWeapon = this.turret1;
									this.nextAI = this.turret1AI;
								}
								else if (this.nextTurret == 2)
								{
									this.nextWeapon = this.turret2;
									this.nextAI = this.turret2AI;
								}
								else
								{
									this.nextWeapon = this.turret3;
									this.nextAI = this.turret3AI;
								}
							}
							while (this.nextWeapon.gameObject.GetComponent<Building>().hp <= 0f);
							this.phase = Boss03.Phases.OpenTurret;
						}
						break;
					case Boss03.Phases.OpenProgressTurret:
						this.timer -= Time.deltaTime;
						if (this.timer < 0f)
						{
							this.phase = Boss03.Phases.UseTurret;
							this.timer = 3.5f;
						}
						break;
					case Boss03.Phases.CloseProgressTurret:
						this.timer -= Time.deltaTime;
						if (this.timer < 0f)
						{
							this.phase = Boss03.Phases.RandomizeTurret;
						}
						break;
					case Boss03.Phases.OpenTurret:
						// Opening plays door_0N_open forward and CloseTurret plays the same clip
						// at speed -1; each then waits the clip length. CloseCollider is off while
						// the door is open and on again once it closes.
						base.animation["door_0" + this.currentTurret + "_open"].speed = 1f;
						this.playAnim("door_0" + this.currentTurret + "_open");
						this.phase = Boss03.Phases.OpenProgressTurret;
						this.timer = base.animation["door_0" + this.currentTurret + "_open"].length;
						this.currentWeapon.gameObject.transform.Find("CloseCollider").gameObject.SetActive(false);
						break;
					case Boss03.Phases.CloseTurret:
						base.animation["door_0" + this.currentTurret + "_open"].speed = -1f;
						this.playAnim("door_0" + this.currentTurret + "_open");
						this.phase = Boss03.Phases.CloseProgressTurret;
						this.timer = base.animation["door_0" + this.currentTurret + "_open"].length;
						this.currentWeapon.gameObject.transform.Find("CloseCollider").gameObject.SetActive(true);
						break;
					case Boss03.Phases.UseTurret:
						// The AI aims every step, and the turret fires only while alive. After 3.5
						// seconds a living turret closes, while a destroyed one loses its doors
						// and selection runs again.
						this.currentAI.Update();
						{
							Vector3 shootDirection = this.currentAI.GetShootDirection();
							if (this.currentWeapon.gameObject.GetComponent<Building>().hp > 0f)
							{
								this.currentWeapon.shot(shootDirection);
							}
							this.timer -= Time.deltaTime;
							if (this.timer < 0f)
							{
								if (this.currentWeapon.gameObject.GetComponent<Building>().hp > 0f)
								{
									this.phase = Boss03.Phases.CloseTurret;
								}
								else
								{
									base.gameObject.transform.Find("door_0" + this.currentTurret + "_a").gameObject.SetActive(false);
									base.gameObject.transform.Find("door_0" + this.currentTurret + "_b").gameObject.SetActive(false);
									this.phase = Boss03.Phases.RandomizeTurret;
								}
							}
							// Every 5 seconds of firing, a minion spawns if fewer than four exist.
							this.minionSpawnTime -= Time.deltaTime;
							if (this.minionSpawnTime < 0f)
							{
								this.minionSpawnTime = 5f;
								if (this.minions.Count < 4)
								{
									this.spawnMinion();
								}
							}
							// Every 3.2 seconds the current turret's lamp goes out and the next
							// turret's lamp lights, announcing it.
							this.lamp_timer -= Time.deltaTime;
							if (this.lamp_timer < 0f)
							{
								this.lamps[this.currentTurret - 1].SetActive(false);
								this.lamps[this.nextTurret - 1].SetActive(true);
								this.lamps[this.nextTurret - 1].particleSystem.renderer.enabled = true;
								this.lamp_timer = 3.2f;
							}
						}
						break;
					case Boss03.Phases.Death:
						// Runs changeToKilled and then idles in Nothing.
						this.changeToKilled();
						this.phase = Boss03.Phases.Nothing;
						break;
					}
				}
			}
			else if (World.player is SentryPlayer)
			{
				this.setUsed();
			}
		}
	}
	/// <summary>
	/// Pairs a pooled minion with the lane it walks in.
	/// </summary>
	public class MinionType
	{
		public GameObject minion;
		public Boss03.MinionSide minionSide;
	}
	public enum MinionSide
	{
		Left,
		Right
	}
	public enum Phases
	{
		Nothing,
		Begining,
		FirstStep,
		RandomizeTurret,
		OpenTurret,
		OpenProgressTurret,
		CloseTurret,
		CloseProgressTurret,
		UseTurret,
		Death,
		Killed
	}
}
