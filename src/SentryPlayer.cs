/*
 * A Player that fires its current weapon in a requested direction. Each shot method sets
 * isShooting and shoot_direction and then calls currentWeapon.shot. Activation hides the child
 * "BeforeTurret", and deactivation hides the weapon object before the base logic runs. Choosing a
 * weapon also makes that weapon's object the spine. getControllers names the on-screen controls
 * this player uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SentryPlayer : Player
{
    public override void init()
    {
        Debug.Log("SentryPlayer.init()");
        base.loadAvatar(this.name);
    }

    public override void deactivatePlayer(Player nextPlayer)
    {
        this.currentWeapon.gameObject.SetActive(false);
        base.deactivatePlayer(nextPlayer);
    }

    public override void activatePlayer(GameObject spawnPosition)
    {
        // Transform.Find returns null if there is no "BeforeTurret" child, and the following
        // SetActive then throws.
        this.gameObject.transform.Find("BeforeTurret").gameObject.SetActive(false);
        base.activatePlayer(spawnPosition);
    }

    public override void loadAvatar(string name)
    {
        base.loadAvatar(name);
    }

    public override Player UpdateFrame()
    {
        return base.UpdateFrame();
    }

    public override void setCurrentWeapon(int id)
    {
        base.setCurrentWeapon(id);
        // Set after the base call, so spine refers to the newly chosen weapon.
        this.spine = currentWeapon.gameObject;
    }

    public override void shotDirection(Vector2 direction, float strength)
    {
        if (!isDestroyed)
        {
            // A 2D input (x, y) maps to the ground plane as (x, 0, y); for example, (3, 4) becomes
            // (0.6, 0, 0.8).
            direction.Normalize();
            isShooting = true;
            shoot_direction = new Vector3(direction.x, 0f, direction.y);
            shoot_angle = Tools.GetReverseAngle(direction);
            transform();
            // With a target, the shot uses target_direction and ignores the joystick direction.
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

    public override void shotForward(float strength)
    {
        isShooting = true;
        // Forward is +z; the three methods below use -z, -x and +x, all with y at 0.
        shoot_direction = new Vector3(0f, 0f, 1f);
        currentWeapon.shot(shoot_direction);
    }

    public override void shotBackward(float strength)
    {
        isShooting = true;
        shoot_direction = new Vector3(0f, 0f, -1f);
        currentWeapon.shot(shoot_direction);
    }

    public override void shotLeft(float strength)
    {
        isShooting = true;
        shoot_direction = new Vector3(-1f, 0f, 0f);
        currentWeapon.shot(shoot_direction);
    }

    public override void shotRight(float strength)
    {
        isShooting = true;
        shoot_direction = new Vector3(1f, 0f, 0f);
        currentWeapon.shot(shoot_direction);
    }

    public override List<String> getControllers()
    {
        // A new list is built on each call.
        return new List<String>() { "RightJoy", "Icon1", "HpBar", "Pause", "Objective", "Score" };
    }
}
