/*
 * Drives a wheeled player along its path. It steers two front WheelColliders toward the next
 * waypoint, holds speed near a cap using motor and brake torque, and keeps the wheel meshes
 * aligned with the colliders. Each UpdateFrame applies the torques left by the previous
 * DriveToTarget call, then calls DriveToTarget again to store new torques and a new steer angle in
 * shared fields. Pausing and deactivation lock both wheels with infinite brake torque. Shots go to
 * the current or additional weapon, aimed at target_direction when a target is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclePlayer : Player
{
    public GameObject mFr; // wheel visual fr
    public GameObject mFl; // wheel visual fl
    public GameObject[] wheels;

    private WheelCollider fr;
    private WheelCollider fl;

    private float brakeTorque;
    private float thrustTorque;
	public float thrust = 4000.0f;

    protected float turn;

    /// <summary>
    /// Finds the wheels by name, so the avatar needs "wheel_fr" and "wheel_fl" children that carry
    /// WheelColliders. speed is set after base.loadAvatar, so the cap of 40 is the final value.
    /// </summary>
    public override void init()
    {
        Debug.Log("VehiclePlayer.init()");

        mFr = gameObject.transform.Find("wheel_fr").gameObject;
        mFl = gameObject.transform.Find("wheel_fl").gameObject;

        fl = mFl.GetComponent<WheelCollider>();
        fr = mFr.GetComponent<WheelCollider>();

        base.loadAvatar(name);

        speed = 40.0f;
    }

    public override void deactivatePlayer(Player nextPlayer)
    {
        // Zero motor torque with infinite brake torque locks the wheels while another player is in
        // control.
        fl.motorTorque = 0.0f;
        fl.brakeTorque = Mathf.Infinity;
        fr.motorTorque = 0.0f;
        fr.brakeTorque = Mathf.Infinity;

        currentWeapon.gameObject.SetActive(false);

        base.deactivatePlayer(nextPlayer);
    }

    public override void activatePlayer(GameObject spawnPosition)
    {
        Debug.Log("VEHICLE PLAYER ACTIVATED !!!!!!!!!!!!!!!" + spawnPosition);

        base.activatePlayer(spawnPosition);
    }

    public override void loadAvatar(string name)
    {
        Debug.Log("LoadPlayerAvatar(" + "Prefabs/Players/Vehicle/" + name + ")");

        mFr = gameObject.transform.Find("wheel_fr").gameObject;
        mFl = gameObject.transform.Find("wheel_fl").gameObject;

        fl = mFl.GetComponent<WheelCollider>();
        fr = mFr.GetComponent<WheelCollider>();

        base.loadAvatar(name);

        speed = 40.0f;
    }

	/// <summary>
	/// Stores the thrust or brake torque that keeps speed near the cap. It also picks a steer angle
	/// toward the waypoint, limited to 25 degrees, with its sign taken from the target's local x.
	/// </summary>
	private void DriveToTarget(Vector3 targetPos)
	{
		Vector3 localTargetPos = gameObject.transform.InverseTransformPoint(targetPos);

		brakeTorque = 0.0f;
		thrustTorque = 0.0f;

		// At exactly the cap both torques stay zero and the vehicle coasts.
		if (gameObject.rigidbody.velocity.magnitude < speed)
		{
			thrustTorque = thrust;
		}
		if (gameObject.rigidbody.velocity.magnitude > speed)
		{
			brakeTorque = thrust;
		}

		float angle = Mathf.Min(Vector3.Angle(Vector3.forward, new Vector3(localTargetPos.x, 0.0f, localTargetPos.z)), 25.0f);

		if (localTargetPos.x > 0.0f)
		{
			angle = angle;
		}
		else
		{
			angle = -angle;
		}

		// Averages the current steer angle with the new one to smooth steering: a steerAngle of 10
		// and an angle of 20 give a turn of 15.
		turn = (fl.steerAngle + angle) * 0.5f;
	}

    public override Player UpdateFrame()
    {
		if(InGameGuiHandler.getGameState() != InGameGuiHandler.GameState.inGame)
		{
			fl.brakeTorque = Mathf.Infinity;
			fr.brakeTorque = Mathf.Infinity;
			
			return base.UpdateFrame();
		}
        if(nextPlayer==null)
        {
            Vector3 target = path.GetNextWayPoint(gameObject.transform.position);

			// A zero vector counts as no waypoint: motor torque drops to zero and brake torque
			// grows by 1000 every frame.
			if (target == Vector3.zero)
			{
				fl.motorTorque = 0.0f;
				fr.motorTorque = 0.0f;

				fl.brakeTorque += 1000.0f;
				fr.brakeTorque += 1000.0f;
			}
			else
			{
				// These torques were computed by DriveToTarget on the previous frame; the call
				// below prepares the ones for the next frame.
				fl.motorTorque = thrustTorque;
				fl.brakeTorque = brakeTorque;

				fr.motorTorque = thrustTorque;
				fr.brakeTorque = brakeTorque;

				DriveToTarget(target);

				for (int i = 0; i < wheels.Length; i++)
				{
					// Spins the wheel visuals by a fixed speed/10 degrees per frame (4 with the
					// default speed), whatever the real velocity.
					wheels[i].transform.Rotate(new Vector3(speed / 10.0f, 0.0f));
				}
			}

			fl.steerAngle = turn;
			fr.steerAngle = turn;

			mFl.transform.localPosition = fl.transform.localPosition; // update wheel position
			mFr.transform.localPosition = fr.transform.localPosition; // update wheel position

			if (turn >= 0.0f)
			{
				mFl.transform.localEulerAngles = new Vector3(0.0f, turn, 0.0f);
			}
			else
			{
				// Negative angles are written as 360 plus the angle, so a turn of -15 becomes 345.
				mFl.transform.localEulerAngles = new Vector3(0.0f, 360.0f + turn, 0.0f);
            }

			mFr.transform.localEulerAngles = mFl.transform.localEulerAngles;
        }
        return base.UpdateFrame();
        
        
    }
    public Player UpdateFrameFromBase()
    {
        return base.UpdateFrame();
    }
    public override void setCurrentWeapon(int id)
    {
        base.setCurrentWeapon(id);
        // After the base class switches weapons, the new weapon's object is stored as spine.
        spine = currentWeapon.gameObject;
    }

	public override void shotDirection(Vector2 direction, float strength)
	{
		if(!isDestroyed)
		{
			// The 2D input is normalized and laid on the XZ plane, with y mapped to z.
			direction.Normalize();
			
			isShooting = true;
			
			shoot_direction = new Vector3(direction.x, 0.0f, direction.y);
			shoot_angle = Tools.GetReverseAngle(direction);
			
			transform();
			
			if (target != null)
			{
				currentWeapon.shot(target_direction);
			}
			else
			{
				currentWeapon.shot(shoot_direction);
			}
		}
	}

	public override void shotAdditionalWeapon()
	{
		if(!isDestroyed)
		{
			if (target != null)
			{
				additionalWeapon.shot(target_direction);
			}
			else
			{
				additionalWeapon.shot(shoot_direction);
			}
		}
	}


	public override void shotForward(float strength)
	{
		// Unlike shotDirection, this method and the three below fire along fixed unit vectors and
		// do not check isDestroyed.
		isShooting = true;
		
		shoot_direction = new Vector3(0.0f, 0.0f, 1.0f);
		
		currentWeapon.shot(shoot_direction);
	}
	
	public override void shotBackward(float strength)
	{
		isShooting = true;
		
		shoot_direction = new Vector3(0.0f, 0.0f, -1.0f);
		
		currentWeapon.shot(shoot_direction);
	}
	
	public override void shotLeft(float strength)
	{
		isShooting = true;
		
		shoot_direction = new Vector3(-1.0f, 0.0f, 0.0f);
		
		currentWeapon.shot(shoot_direction);
	}
	
	public override void shotRight(float strength)
	{
		isShooting = true;
		
		
		
		shoot_direction = new Vector3(1.0f, 0.0f, 0.0f);
		
		currentWeapon.shot(shoot_direction);
	}
    override public List<string> getControllers()
    {
        return new List<string> { "RightJoy", "Icon1", "HpBar", "Pause", "Objective", "Score", "AdditionalRPG" };
    }
}
