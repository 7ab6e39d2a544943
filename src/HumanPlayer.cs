/*
 * Controls a Unity player character from joystick and button input, turning it into movement,
 * aiming and animation. The step methods move the CharacterController, set speed and restart a
 * short movingTimer; the shot methods set isShooting and turn shoot_angle toward the aim angle a
 * few degrees per call. UpdateFrame runs each frame: it counts down the timers, picks an animation
 * clip from speed, lookBack, isShooting and the weapon's short name, then defers to the base
 * class. controlEnabled gates movement, shooting and hit reactions; a spawn-point activation
 * leaves it off until setControl(true) turns it back on and re-enables the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class HumanPlayer : Player
{
	/// <summary>
	/// Clip names for hit reactions; hit picks one at random, and an empty or null array means no
	/// hit animation plays.
	/// </summary>
	public string[]	hitAnimations;
	/// <summary>
	/// Each step call sets this to 0.1 s; once it runs out, UpdateFrame zeroes speed, so the walk
	/// or run clip stops about 0.1 s after input stops.
	/// </summary>
	float			movingTimer = 0;
	/// <summary>
	/// Largest change in degrees that rotate_spine applies to shoot_angle in one call.
	/// </summary>
	float			rotateSpeed = 10;
	bool			controlEnabled = false;
	/// <summary>
	/// Hit-animation cooldown in seconds: set to 1.5 when a hit clip starts and reduced every
	/// frame, so a new hit clip plays only once it reaches 0 or less.
	/// </summary>
	float			lastHit = 0;

	public override void init()
	{
		Debug.Log("HumanPlayer.init()");
		rotateBySpine = true;
		// Both bone names must exist under this object, otherwise the chained Find calls end in a
		// null dereference.
		spine = gameObject.transform.Find("mixamorig:Hips").transform.Find("mixamorig:Spine").gameObject;
		characterController = gameObject.GetComponent<CharacterController>();
		// Weapons attach to the spine bone, so they turn with it while aiming.
		weaponContainer = spine;
		base.loadAvatar(name);
	}

	public override void activatePlayer(GameObject spawnPosition)
	{
		// With a spawn point the character is moved there and its controller disabled, and
		// controlEnabled is left unchanged; without one, control is switched on. The base class
		// gets null in both cases.
		if (spawnPosition != null)
		{
			gameObject.transform.position = spawnPosition.transform.position;
			gameObject.GetComponent<CharacterController>().enabled = false;
		}
		else
		{
			controlEnabled = true;
		}
		gameObject.SetActive(true);
		base.activatePlayer(null);
	}

	public override void deactivatePlayer(Player nextPlayer)
	{
		gameObject.SetActive(false);
		base.deactivatePlayer(nextPlayer);
	}

	public override void loadAvatar(string name)
	{
		spine = gameObject.transform.Find("mixamorig:Hips").transform.Find("mixamorig:Spine").gameObject;
		characterController = gameObject.GetComponent<CharacterController>();
		base.loadAvatar(name);
	}

	public void characterSimpleMove(Vector3 direction)
	{
		if (controlEnabled)
		{
			float speed;

			if (lookBack)
			{
				speed = playerHandler.backwardSpeed;
			}
			else
			{
				speed = playerHandler.forwardSpeed;
			}

			// Horizontal velocity is the input times the direction's speed times the weapon's
			// weightMultiplier, e.g. x 1, forwardSpeed 4 and multiplier 0.5 give 2. SimpleMove
			// ignores the 0.5 y component.
			characterController.SimpleMove(new Vector3(direction.x *  speed * currentWeapon.weightMultiplier, 0.5f, direction.z * speed * currentWeapon.weightMultiplier));
		}
	}

	public override void changeToDestroyed()
	{
		// A STRONG final hit plays the mine death clip; any other hit type plays the turret one.
		if (lastHitType == HitType.STRONG)
		{
			Debug.Log("hero_death_mine_01");
			playAnim("hero_death_mine_01", 0.3f);
		}
		else
		{
			Debug.Log("hero_death_turret_01");
			playAnim("hero_death_turret_01", 0.3f);
		}
		base.changeToDestroyed();
	}

	public override void hit(float hit, Vector3 position)
	{
		if (hitAnimations != null && hitAnimations.Length > 0 && !isShooting && controlEnabled && lastHit <= 0)
		{
			playAnim(hitAnimations[Random.Range(0, hitAnimations.Length)], 0.5f);
			lastHit = 1.5f;
		}
		base.hit(hit, position);
	}

	public override Player UpdateFrame()
	{
		// The cooldown is reduced before the early returns, so it keeps running while control is
		// off or the player is destroyed.
		lastHit -= Time.deltaTime;

		if (!controlEnabled)
		{
			return base.UpdateFrame();
		}

		if (isDestroyed)
		{
			return base.UpdateFrame();
		}

		// A controller that has stopped moving resets speed, which lets the idle branch run.
		if (characterController.velocity.magnitude == 0)
		{
			speed = 0;
		}

		// Shooting with a ready weapon takes precedence over idle. The walk and run checks below
		// still run afterwards and can call playAnim again in the same frame.
		if (isShooting && currentWeapon.ready())
		{
			playAnim("hero_"+weapon_short_name+"_shoot_01", 0.2f);
		}
		else
		if (movingTimer <= 0 && !isShooting && speed == 0)
		{
			playAnim("hero_"+weapon_short_name+"_idle_01", 0.1f);
		}

		// Speeds above 0 and below 0.3 count as walking; a joystick magnitude of 0.2, for example,
		// plays the walk clip, or walk_back when lookBack is set.
		if (!isShooting && speed > 0 && speed < 0.3f)
		{
			if (!lookBack)
			{
				playAnim("hero_"+weapon_short_name+"_walk_01", 0.3f);
			}
			else
			{
				playAnim("hero_"+weapon_short_name+"_walk_back_01", 0.3f);
			}
		}

		// Runs at speed 0.3 or more, and at any movement while shooting. The step methods set
		// speed to 1, so they always reach this branch.
		if (speed >= 0.3f || (isShooting && speed > 0))
		{
			if (!lookBack)
			{
				playAnim("hero_"+weapon_short_name+"_run_01", 0.3f);
			}
			else
			{
				playAnim("hero_"+weapon_short_name+"_run_back_01", 0.3f);
			}
		}

		if (movingTimer > 0)
		{
			movingTimer -= Time.deltaTime;
		}
		else
		{
			speed = 0;
		}
		transform();

		return base.UpdateFrame();
	}

	public override void stepDirection(Vector2 direction, float strength)
	{
		if (controlEnabled && !isDestroyed)
		{
			// Speed uses the raw magnitude, taken before clamping: (0.6, 0.8) gives 1.0, and (1.5,
			// 0) gives 1.5 while x is then clamped to 1.
			speed = direction.magnitude;
			if (direction.x > 1) {direction.x = 1;}
			if (direction.y > 1) {direction.y = 1;}
			if (direction.x < -1) {direction.x = -1;}
			if (direction.y < -1) {direction.y = -1;}
			
			// Joystick y drives world -z, so pushing the stick up moves toward negative z.
			characterSimpleMove(new Vector3(direction.x * strength, 0.5f, -direction.y * strength));

			movingTimer = 0.1f;
			float angle = Tools.GetAngle(direction);
			
			rotate(angle);
		}
	}

	/// <summary>
	/// Faces the destination, turns control off and returns the clip length, so the caller can wait
	/// that long. Control stays off until setControl(true).
	/// </summary>
	public float playDelayerAnimation(string animName, Vector3 destination)
	{
		gameObject.transform.LookAt(destination);
		controlEnabled = false;
		playAnim(animName, 0.3f);
		return gameObject.animation[animName].clip.length;
	}

	/// <summary>
	/// Turning control off leaves the controller enabled; turning it on re-enables a controller
	/// that activatePlayer disabled at a spawn point.
	/// </summary>
	public void setControl(bool control)
	{
		controlEnabled = control;
		if (control)
		{
			gameObject.GetComponent<CharacterController>().enabled = true;
		}
	}
	
	/// <summary>
	/// The fixed-direction steps use these angles: forward (+z) 0, right (+x) 90, backward 180 and
	/// left 270. Each sets speed 1, so it plays the run clip.
	/// </summary>
	public override void stepForward(float strength)
	{
		characterSimpleMove(new Vector3(0, 0.5f, strength));
		speed = 1;

		movingTimer = 0.1f;
		rotate(0);
	}
	
	public override void stepBackward(float strength)
	{
		characterSimpleMove(new Vector3(0, 0.5f, -strength));
		speed = 1;

		movingTimer = 0.1f;
		rotate(180);
	}
	
	public override void stepLeft(float strength)
	{
		characterSimpleMove(new Vector3(-strength, 0.5f, 0));
		speed = 1;

		movingTimer = 0.1f;
		rotate(270);
	}
	
	public override void stepRight(float strength)
	{
		characterSimpleMove(new Vector3(strength, 0.5f, 0));
		speed = 1;

		movingTimer = 0.1f;
		rotate(90);
	}

	private void shot(Vector3 direction)
	{
		if (controlEnabled)
		{
			currentWeapon.shot(direction);
			// After each shot, the GUI label at the weapon's index shows the bullet count left.
			InGameGuiHandler.setLabel(currentWeapon.getIdx(), currentWeapon.getBulletCount().ToString());
		}
	}
	
	/// <summary>
	/// Wraps a negative angle once and stores it as move_angle; the spine follows the movement
	/// direction only while not shooting.
	/// </summary>
	public void rotate(float angle)
	{
		if (angle < 0) {angle += 360;}
		move_angle = angle;
		if (!isShooting)
		{
			rotate_spine(angle);
		}
	}
	
	/// <summary>
	/// Turns shoot_angle toward angle by at most rotateSpeed, going the shorter way. From 350
	/// toward 10: dif = 10-350 = -340, plus 360 gives 20, clamped to 10, so shoot_angle becomes
	/// 360. From 10 toward 200: dif 190 is over 180, so it becomes -170, clamped to -10.
	/// </summary>
	public void rotate_spine(float angle)
	{
		if (controlEnabled)
		{

		if (angle < 0) {angle += 360;}
		float an = angle;
		if (an < 0) {an += 360;}
		float sn = shoot_angle;
		if (sn < 0)
			sn += 360;
		// shoot_angle itself is never wrapped and can grow past 360; only these local copies are
		// reduced for the comparison.
		sn %= 360;
		an %= 360;
		float dif = an - sn;
		if (dif < 0)
		{
			dif += 360;
		}
		if (dif > 180)
		{
			dif -= 360;
		}
		shoot_angle += Mathf.Clamp(dif, -rotateSpeed, rotateSpeed);
		}
	}

	public override void shotDirection(Vector2 direction, float strength)
	{
		if (controlEnabled && !isDestroyed)
		{
			// Normalized so that shoot_direction is a unit vector.
			direction.Normalize();
			
			isShooting = true;
			shoot_direction = new Vector3(direction.x, 0, direction.y);
			float angle = Tools.GetReverseAngle(direction);
			
			
			right_angle = angle;
			rotate_spine(angle);
			transform();
			
			
			// When the spine is within 9 degrees of the aim, the shot goes at target_direction if
			// a target is set, e.g. aim 90 and spine 85. Otherwise it fires along the stick and
			// clears the weapon's target.
			float a = angle % 360;
			if (a < 0) a += 360;
			float b = shoot_angle % 360;
			if (b < 0) b += 360;
			
			if (Mathf.Abs(b%360-a%360) < 9)
			{
				if (target != null)
				{
					shot(target_direction);
				}
				else
				{
					shot(shoot_direction);
				}

			}
			else
			{
				shot(shoot_direction);
				currentWeapon.resetTarget();
			}
		}
	}
	
	public override void shotForward(float strength)
	{
		// Turns the spine only one rotateSpeed step toward the axis, but fires along the axis
		// straight away.
		rotate_spine(0);
		isShooting = true;
		shoot_direction = new Vector3(0, 0, 1);
		shot(shoot_direction);
	}
	
	public override void shotBackward(float strength)
	{
		rotate_spine(180);
		isShooting = true;
		shoot_direction = new Vector3(0, 0, -1);
		shot(shoot_direction);
	}
	
	public override void shotLeft(float strength)
	{
		rotate_spine(270);
		isShooting = true;
		shoot_direction = new Vector3(-1, 0, 0);
		shot(shoot_direction);
	}
	
	public override void shotRight(float strength)
	{
		rotate_spine(90);
		isShooting = true;
		shoot_direction = new Vector3(1, 0, 0);
		shot(shoot_direction);
	}

	public override List<string> getControllers()
	{
		// Names of the on-screen controls that this player uses.
		return new List<string>() { "LeftJoy", "RightJoy", "Icon1", "Icon2", "Icon3", "HpBar", "Pause", "Objective", "Score"};
	}
}
