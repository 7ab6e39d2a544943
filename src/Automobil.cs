/*
 * Drives a pooled car enemy with front wheel colliders along a path while its AI aims and fires.
 * On each physics step in game, a killed car has its velocities zeroed. A live car updates its AI,
 * turns the weapon to a smoothed angle and fires, then either brakes hard to shoot in place or
 * follows the next waypoint. DriveToTarget only computes thrustTorque, brakeTorque and turn;
 * FixedUpdate applies them to both front wheel colliders and copies the steer angle onto the wheel
 * models.
 */
using UnityEngine;

public class Automobil : Vehicle {
    public GameObject mFr;
    public GameObject mFl;
    public GameObject[] wheels;
    private WheelCollider fr;
    private WheelCollider fl;
    private float brakeTorque;
    private float thrustTorque;
    public float speed = 3f;
    /// <summary>
    /// The speed set up, given back when the path goes on after its end or a stop.
    /// </summary>
    private float pathSpeed;
    public float thrust = 1000f;
    private float turn;
    private Vector3 prevPosition = Vector3.zero;

    public override void setUsed()
    {
        base.setUsed();
    }

	void Start () {
        this.fl = this.mFl.GetComponent<WheelCollider>();
        this.fr = this.mFr.GetComponent<WheelCollider>();
        // Captured before a path stop can set speed to 0.
        this.pathSpeed = this.speed;
        init();
        this.gameObject.SetActive(false);
	}

    /// <summary>
    /// Applies thrust when slower than speed and the same torque as brake when faster, and neither
    /// at exactly speed; with speed 0, any motion brakes.
    /// </summary>
    private void DriveToTarget(Vector3 targetPos)
    {
        Vector3 localTarget = this.gameObject.transform.InverseTransformPoint(targetPos);

        this.brakeTorque = 0f;
        this.thrustTorque = 0f;

        if (this.rigidbody.velocity.magnitude < this.speed)
        {
            this.thrustTorque = this.thrust;
        }
        if (this.rigidbody.velocity.magnitude > this.speed)
        {
            this.brakeTorque = this.thrust;
        }

        // Steering is capped at 25 degrees, and the sign then comes from which side of the car the
        // target lies on, with right positive.
        float angle = Mathf.Min(Vector3.Angle(Vector3.forward, new Vector3(localTarget.x, 0, localTarget.z)), 25f);

        if (localTarget.x > 0)
        {
            angle = angle;
        }
        else
        {
            angle = -angle;
        }

        // Moves halfway from the current steer angle to the target on each step: from steer 0
        // toward 20 it gives 10, then 15.
        turn = (this.fl.steerAngle + angle) / 2f;

    }

	void FixedUpdate () 
	{
        if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
            if (this.getUsed() && this.isKilled)
            {
                if (!this.rigidbody.isKinematic)
                {

                    this.rigidbody.velocity = Vector3.zero;
                    this.rigidbody.angularVelocity = Vector3.zero;

                }
            }
            if (this.getUsed() && !this.isKilled)
            {
                this.ai.Update();
                if (this.ai.readyForShoot)
                {
                    Vector3 shoot_direction = this.ai.GetShootDirection();
                    // Aims slightly downward.
                    shoot_direction.y -= 0.1f;
                    float world_represent_x = 0 - shoot_direction.x;
                    float world_represent_z = 0 + shoot_direction.z;

                    // Heading in degrees, with forward (0,0,1) as 0: (1,0,0) gives 90, (-1,0,0)
                    // gives -90 and (0,0,-1) gives -180, so values run from about -270 to 90.
                    float shoot_angle_prom = Mathf.Atan2(world_represent_z, world_represent_x) * Mathf.Rad2Deg - 90;
                    float finishedLerpValue;
                    // Blends 80% of the old angle with 20% of the new one, shifting one of them by
                    // 360 when the two lie across the wrap. Example: old -200 and new 80 give
                    // 160*0.8 + 80*0.2 = 144, then 144 - 360 = -216, instead of -144 the long way
                    // round.
                    if (this.prev_shoot_angle < (-180) && shoot_angle_prom > 0)
                    {
                        finishedLerpValue = ((this.prev_shoot_angle + 360) * 0.8f + (shoot_angle_prom) * 0.2f);
                    }
                    else if (this.prev_shoot_angle > 0 && shoot_angle_prom < (-180))
                    {
                        finishedLerpValue = (this.prev_shoot_angle) * 0.8f + ((shoot_angle_prom + 360) * 0.2f);
                    }
                    else
                    {
                        finishedLerpValue = (this.prev_shoot_angle) * 0.8f + ((shoot_angle_prom) * 0.2f);
                    }

                    if (finishedLerpValue > 90)
                    {
                        finishedLerpValue -= 360;
                    }
                    this.weapon.rotate(finishedLerpValue);
                    this.prev_shoot_angle = finishedLerpValue;
                    this.weapon.playMuzzle();
                    this.weapon.shot(shoot_direction);
                }
                if (this.ai.readyForShoot && this.stopInRange) 
                {
                    // Infinite brake torque holds the car still while it shoots.
                    this.fl.motorTorque = 0;
                    this.fl.brakeTorque = Mathf.Infinity;
                    this.fr.motorTorque = 0;
                    this.fr.brakeTorque = Mathf.Infinity;
                } 
                else
                {
                    if (this.path != null)
                    {
                        Vector3 direction = this.path.GetNextWayPoint(this.gameObject.transform.position, this.prevPosition);
                        this.prevPosition = this.gameObject.transform.position;
                        // A zero waypoint marks the end of the path; speed zero stops throttle and
                        // wheel spin until a waypoint comes again (a stop let go, or a reused car).
                        if (direction == Vector3.zero)
                        {
                            this.speed = 0f;
                        }
                        else
                        {
                            this.speed = this.pathSpeed;
                        }

                        this.DriveToTarget(direction);

                        this.fl.steerAngle = this.turn;
                        this.fr.steerAngle = this.turn;

                        this.fl.motorTorque = this.thrustTorque;
                        this.fl.brakeTorque = this.brakeTorque;

                        this.fr.motorTorque = this.thrustTorque;
                        this.fr.brakeTorque = this.brakeTorque;

                        for (int i = 0; i < this.wheels.Length; i++) 
                        {
                            // The model wheels spin by speed degrees per step, so they stop when
                            // the path ends.
                            wheels[i].transform.Rotate(new Vector3(this.speed, 0, 0));
                        }
                        
                        this.mFl.transform.localPosition = this.fl.transform.localPosition;
                        this.mFr.transform.localPosition = this.fr.transform.localPosition;
                        if (this.turn >= 0)
                        {
                            this.mFl.transform.localEulerAngles = new Vector3(0f, this.turn, 0);
                        }
                        else
                        {
                            // A negative turn is written as 360 + turn, so -10 becomes 350, the
                            // same heading.
                            this.mFl.transform.localEulerAngles = new Vector3(0f, 360f + this.turn, 0);
                        }
                        this.mFr.transform.localEulerAngles = this.mFl.transform.localEulerAngles;
                    }
                }
            } // if used && !isKilled
            // Runs for live and killed cars alike and tints every child of destroyAnimation grey,
            // with fadeOut as the alpha.
            if (this.fadeOut < 255)
            {
                for(int i = 0; i < this.destroyAnimation.transform.childCount;i++){
                    this.destroyAnimation.transform.GetChild(i).gameObject.renderer.material.color = new Color32(200, 200, 200, this.fadeOut);
                }
            }
        }
    }
}
