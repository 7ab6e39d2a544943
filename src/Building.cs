/*
 * Gives a destructible building an optional mounted weapon aimed by a HumanAI, plus a staged
 * destroyed look. Awake creates the weapon and prepares the hidden wreck child, and Update steers
 * and fires. changeToDestroyed hides the intact model and starts LateDestroy, which plays the
 * wreck's animation or cache and then settles on the wreck or on the static child.
 */
using System.Collections;
using UnityEngine;

public class Building : Destroyable
{
	private Animation destroyAnimation;
	public HumanAI.humanAIDifficult aiDifficult;
	private HumanAI ai;
	public GameObject weaponGameObject;
	public Vector3 weaponPosition;
	private Weapon weapon;
	private bool runOnce;
	private float prev_shoot_angle;
	public GameObject staticGameObject;
	private bool findLight;
	private byte fadeOut = 255;
	/// <summary>
	/// Keeps the destroyed child active but with animations forced off and rendering off, so that
	/// changeToDestroyed only has to switch them on. Hp is scaled by the world multiplier only when
	/// a weapon is set.
	/// </summary>
	private void Awake()
	{
		if (base.gameObject.transform.Find("destroyed") != null)
		{
			this.destroyedGameObject = base.gameObject.transform.Find("destroyed").gameObject;
			if (this.destroyedGameObject != null)
			{
				this.destroyAnimation = this.destroyedGameObject.GetComponent<Animation>();
				this.destroyedGameObject.SetActive(true);
				Tools.ForceAnimations(this.destroyedGameObject.transform, false);
				Tools.SetRendering(this.destroyedGameObject.transform, false);
			}
		}
		if (base.gameObject.transform.Find("static") != null)
		{
			this.staticGameObject = base.gameObject.transform.Find("static").gameObject;
		}
		if (this.weaponGameObject != null)
		{
			GameObject weaponInstance = UnityEngine.Object.Instantiate(this.weaponGameObject) as GameObject;
			this.weapon = weaponInstance.GetComponent<Weapon>();
			this.weapon.init(weaponInstance, base.gameObject, 0, Teams.TeamB, null);
			this.weapon.activate(this.weaponPosition);
			if (this.aiDifficult != HumanAI.humanAIDifficult.NONE)
			{
				this.ai = HumanAI.GetAI(this.aiDifficult, base.gameObject, weaponInstance, Teams.TeamAList);
			}
			this.hp *= World.GetHPMultiplier();
		}
		this.findLight = Tools.FindLights(base.gameObject.transform);
		this.init();
	}
	/// <summary>
	/// Runs only in game, with an AI and while not destroyed; the muzzle effect is updated on every
	/// such frame, whether or not a shot was fired.
	/// </summary>
	private void Update()
	{
		if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame && this.ai != null && !this.destroyed)
		{
			this.ai.Update();
			if (this.ai.readyForShoot)
			{
				Vector3 shootDirection = this.ai.GetShootDirection();
				float x = 0f - shootDirection.x;
				float z = 0f + shootDirection.z;
				// Mathf.Rad2Deg converts radians to degrees; subtracting 90 turns the zero direction.
				float aimAngle = Mathf.Atan2(z, x) * Mathf.Rad2Deg - 90f;
				float smoothedAngle;
				// Blends 80 percent of the old angle with 20 percent of the new one to smooth
				// turning; when the two sit across the wrap, one is shifted by 360 first. For prev
				// -200 and aim 80: 160*0.8 + 16 = 144, which wraps to -216.
				if (this.prev_shoot_angle < -180f && aimAngle > 0f)
				{
					smoothedAngle = (this.prev_shoot_angle + 360f) * 0.8f + aimAngle * 0.2f;
				}
				else if (this.prev_shoot_angle > 0f && aimAngle < -180f)
				{
					smoothedAngle = this.prev_shoot_angle * 0.8f + (aimAngle + 360f) * 0.2f;
				}
				else
				{
					smoothedAngle = this.prev_shoot_angle * 0.8f + aimAngle * 0.2f;
				}
				if (smoothedAngle > 90f)
				{
					smoothedAngle -= 360f;
				}
				this.weapon.rotate(smoothedAngle);
				this.prev_shoot_angle = smoothedAngle;
				this.weapon.shot(shootDirection);
			}
			this.weapon.playMuzzle();
		}
	}
	/// <summary>
	/// Waits for the wreck's clip if it has an Animation, then plays any MegaCacheOBJ to its last
	/// frame. A wreck with a cache stays, with the cache component removed; otherwise the wreck is
	/// hidden and the static child shown.
	/// </summary>
	private IEnumerator LateDestroy()
	{
		if (this.destroyAnimation != null)
		{
			Tools.ForceAnimations(this.destroyedGameObject.transform, true);
			yield return new WaitForSeconds(this.destroyAnimation.clip.length);
		}
		else if (this.destroyedGameObject != null)
		{
			Tools.ForceAnimations(this.destroyedGameObject.transform, true);
		}
		if (this.destroyedGameObject != null && this.destroyedGameObject.GetComponent<MegaCacheOBJ>() != null)
		{
			this.destroyedGameObject.GetComponent<MegaCacheOBJ>().animate = true;
			while (this.destroyedGameObject.GetComponent<MegaCacheOBJ>().frame < this.destroyedGameObject.GetComponent<MegaCacheOBJ>().framecount - 1)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		base.gameObject.collider.enabled = false;
		if (this.destroyedGameObject != null && this.destroyedGameObject.GetComponent<MegaCacheOBJ>() != null)
		{
			MegaCacheOBJ megaCacheObj = this.destroyedGameObject.GetComponent<MegaCacheOBJ>();
			UnityEngine.Object.Destroy(megaCacheObj);
		}
		else
		{
			if (this.destroyedGameObject != null)
			{
				this.destroyedGameObject.SetActive(false);
			}
			if (this.staticGameObject != null)
			{
				this.staticGameObject.SetActive(true);
			}
		}
		yield break;
	}
	public override void changeToDestroyed()
	{
		base.changeToDestroyed();
		Tools.SetRendering(base.gameObject.transform, false);
		Tools.SetColliders(base.gameObject.transform, false);
		// Light toggling is skipped when Awake found no lights.
		if (this.findLight)
		{
			Tools.SetLights(base.gameObject.transform, false);
		}
		if (this.weaponGameObject != null)
		{
			this.weapon.deActivate();
		}
		if (this.destroyedGameObject != null)
		{
			Tools.SetRendering(this.destroyedGameObject.transform, true);
		}
		base.StartCoroutine(this.LateDestroy());
	}
}
