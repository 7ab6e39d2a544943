/*
 * Controls a player boat that travels its path by itself while the player aims and fires. On each
 * in-game UpdateFrame, unless a player switch is pending, it faces the path direction and advances
 * along it. Its magnitude ramps up by 0.01 to speed, which init sets to 0.15. The shot methods
 * store shoot_direction, which shotAdditionalWeapon reuses, and they fire at target_direction
 * instead whenever a target exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatPlayer : Player
{
    protected float magnitude = 0f;

    public override void init()
    {
        // Loads the avatar named by this object's name.
        base.loadAvatar(base.name);
        this.speed = 0.15f;
    }

    public override void deactivatePlayer(Player nextPlayer)
    {
        // The weapon is hidden before the base switch-over runs.
        this.currentWeapon.gameObject.SetActive(false);
        base.deactivatePlayer(nextPlayer);
    }

    public override void activatePlayer(GameObject spawnPosition)
    {
        Debug.Log("BOAT PLAYER ACTIVATED !!!!!!!!!!!!!!!" + spawnPosition);
        base.activatePlayer(spawnPosition);
    }

    public override void loadAvatar(string name)
    {
        Debug.Log("LoadPlayerAvatar(Prefabs/Players/Vehicle/" + name + ")");
        base.loadAvatar(name);               
    }

    public override Player UpdateFrame()
    {
        if (InGameGuiHandler.getGameState() != InGameGuiHandler.GameState.inGame)
        {
            return base.UpdateFrame();
        }

        if (this.nextPlayer == null)
        {
            Vector3 direction = this.path.getDirection();

            float dx = 0 - direction.x;
            float dz = 0 + direction.z;

            float rot = Mathf.Atan2(dz, dx) * Mathf.Rad2Deg - 90;

            this.gameObject.transform.localEulerAngles = new Vector3(0f, rot, 0f);

            this.magnitude += 0.01f;
            // From rest, 15 steps reach the 0.15 cap.
            if (this.magnitude > this.speed)
            {
                this.magnitude = this.speed;
            }
            if (this.magnitude < 0f)
            {
                this.magnitude = 0f;
            }
            
            float nextRotation = 0f;
            Vector3 walk = this.path.walk(this.magnitude, out nextRotation);

            // A zero result from walk leaves the boat where it is.
            if(walk != Vector3.zero)
            {
                this.gameObject.transform.position = walk;
            }            
        }

        return base.UpdateFrame();
    }

    public override void setCurrentWeapon(int id)
    {
        base.setCurrentWeapon(id);
        // spine is repointed after every weapon change, so it always names the current weapon's
        // object.
        this.spine = this.currentWeapon.gameObject;
    }

    public override void shotDirection(Vector2 direction, float strength)
    {
        if (!this.isDestroyed)
        {
            direction.Normalize();
            this.isShooting = true;
            // Joystick x and y become world x and z on the water plane.
            this.shoot_direction = new Vector3(direction.x, 0, direction.y);
            this.shoot_angle = Tools.GetReverseAngle(direction);

            this.transform();
            if (this.target == null)
            {
                this.currentWeapon.shot(this.shoot_direction);
            }
            else
            {
                this.currentWeapon.shot(this.target_direction);
            }

        }
    }

    public override void shotAdditionalWeapon()
    {
        if (!this.isDestroyed)
        {
            if (this.target == null)
            {
                // Uses the direction left by the last directional shot.
                this.additionalWeapon.shot(this.shoot_direction);
            }
            else
            {
                this.additionalWeapon.shot(this.target_direction);
            }
        }
    }

    public override void shotForward(float strength)
    {
        this.isShooting = true;
        // Fixed world axes: forward is +z, backward -z, left -x and right +x.
        this.shoot_direction = new Vector3(0, 0, 1);
        this.currentWeapon.shot(this.shoot_direction);
    }

    public override void shotBackward(float strength)
    {
        this.isShooting = true;
        this.shoot_direction = new Vector3(0, 0, -1);
        this.currentWeapon.shot(this.shoot_direction);
    }

    public override void shotLeft(float strength)
    {
        this.isShooting = true;
        this.shoot_direction = new Vector3(-1, 0, 0);
        this.currentWeapon.shot(this.shoot_direction);
    }

    public override void shotRight(float strength)
    {
        this.isShooting = true;
        this.shoot_direction = new Vector3(1, 0, 0);
        this.currentWeapon.shot(this.shoot_direction);
    }

    public override List<string> getControllers()
    {
        // Names the on-screen controls shown for this player.
        return new List<string> { "RightJoy", "Icon1", "HpBar", "Pause", "Objective", "Score", "AdditionalRPG" };
    }
}
