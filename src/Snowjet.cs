/*
 * An AI-driven vehicle that acts only in the inGame state while used and not killed. On each
 * physics step it updates the AI. When ready to shoot, it eases the weapon angle 20% toward the
 * aim, fires and slows down. When not ready, or when stopInRange is false, it turns along its path
 * and speeds up toward ai.speed.
 */
using UnityEngine;

public class Snowjet : Vehicle
{
    // Use this for initialization
    void Start()
    {
        init();
        // After init, the object stays inactive until something else activates it.
        this.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (InGameGuiHandler.getGameState() != InGameGuiHandler.GameState.inGame)
            return;

        if (getUsed() && !isKilled)
        {
            ai.Update();
            if (ai.readyForShoot)
            {
                Vector3 dir = ai.GetShootDirection();
                float worldX = 0 - dir.x;
                float worldZ = 0 + dir.z;
                // Atan2 returns -180 to 180, so after subtracting 90 the angle lies between -270
                // and 90.
                float direction = Mathf.Atan2(worldZ, worldX) * Mathf.Rad2Deg - 90;
                float fixedDirection = 0f;
                // Shifts one angle by 360 before blending so the mix does not jump across the
                // wrap. Example: with prev -200 and direction 10, (160 * 0.8) + 2 = 130, which the
                // step below turns into -230.
                if (this.prev_shoot_angle < -180 && direction > 0)
                {
                    fixedDirection = (this.prev_shoot_angle + 360) * .8f + direction * 0.2f;
                }
                else if (this.prev_shoot_angle > 0 && direction < -180)
                {
                    fixedDirection = this.prev_shoot_angle * .8f + (direction + 360) * 0.2f;
                }
                else
                {
                    fixedDirection = this.prev_shoot_angle * .8f + direction * 0.2f;
                }

                // Keeps the blended angle within -270 to 90, the range direction uses.
                if (fixedDirection > 90)
                {
                    fixedDirection -= 360;
                }
                weapon.rotate(fixedDirection);
                this.prev_shoot_angle = fixedDirection;
                weapon.shot(dir);
                // While shooting, speed drops by 0.01 per step and never goes below 0.
                if (magnitude > 0)
                {
                    magnitude -= 0.01f;
                }
                if (magnitude < 0)
                    magnitude = 0;
            }

            if (!ai.readyForShoot || !stopInRange)
            {
                if (path != null)
                {
                    Vector3 dir = path.getDirection();
                    float worldX = 0 - dir.x;
                    float worldZ = 0 + dir.z;
                    float direction = Mathf.Atan2(worldZ, worldX) * Mathf.Rad2Deg - 90;
                    rotate(direction);
                    // Speed rises by 0.01 per step until it reaches ai.speed; with 0.06 that takes
                    // about six steps from rest.
                    if (magnitude < ai.speed)
                    {
                        magnitude += 0.01f;
                    }
                    float walkSpeed;
                    this.gameObject.transform.position = path.walk(magnitude, out walkSpeed);
                }
            }
            weapon.playMuzzle();
        }
    }
}
