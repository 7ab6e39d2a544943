/*
 * Moves a pooled enemy boat along its path and fires from AI aim on each in-game physics step
 * while it is used and alive. Aiming uses the same heading formula and wrap-aware 80/20 blend as
 * the car's weapon. Speed is held in magnitude: each shot lowers it by 0.01, down to 0, and each
 * moving step raises it by 0.01 toward ai.speed, so a step that both shoots and moves keeps it
 * level.
 */
using UnityEngine;

public class Boat : Vehicle {

	void Start () {
        init();
        this.gameObject.SetActive(false);
	}

    void FixedUpdate()
    {
        if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
            if (this.getUsed() && !this.isKilled)
            {
                this.ai.Update();

                if (this.ai.readyForShoot)
                {
                    Vector3 shoot_direction = this.ai.GetShootDirection();

                    float world_represent_x = 0 - shoot_direction.x;
                    float world_represent_z = 0 + shoot_direction.z;

                    float shoot_angle_prom = Mathf.Atan2(world_represent_z, world_represent_x) * Mathf.Rad2Deg - 90;
                    float finishedLerpValue;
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

                    this.weapon.shot(shoot_direction);
                    if (this.magnitude > 0f)
                    {
                        this.magnitude -= 0.01f;
                    }
                    if (this.magnitude < 0f)
                    {
                        this.magnitude = 0f;
                    }
                }

                // The boat moves unless the AI is ready to shoot and stopInRange is set, in which
                // case it holds still.
                if (!this.ai.readyForShoot || !this.stopInRange)
                {
                    if (this.path != null)
                    {
                        Vector3 direction = this.path.getDirection();

                        float world_represent_x = 0 - direction.x;
                        float world_represent_z = 0 + direction.z;

                        // Faces the path direction, with forward (0,0,1) as 0 degrees.
                        float rot = Mathf.Atan2(world_represent_z, world_represent_x) * Mathf.Rad2Deg - 90;
                        this.rotate(rot);

                        // Can overshoot ai.speed by less than 0.01; at 0.05 it is reached in about
                        // five steps from rest.
                        if (this.magnitude < this.ai.speed)
                        {
                            this.magnitude += 0.01f;
                        }
                        float walkSpeed = 0f;

                        // walk returns the new position for this magnitude, and the boat is placed
                        // there directly rather than moved by physics.
                        this.gameObject.transform.position = this.path.walk(this.magnitude, out walkSpeed);                
                    }
                      
                }
                // Called on every live step, whether or not a shot fired.
                this.weapon.playMuzzle();
            } // if used && !isKilled
        }
    } 
}
