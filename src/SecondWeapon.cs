/*
 * A weapon that is parented to a player at a fixed height and fires pooled bullets, with a
 * cooldown between shots.
 */
using UnityEngine;

public class SecondWeapon : BaseWeapon
{
    // Use this for initialization
    public void init(GameObject gameObjectInstance, GameObject player, int ownerTeam, Player owner, float hieght=6)
    {
        this.owner = owner;
        this.gameObjectInstance = gameObjectInstance;
        // Parenting comes first, so the localPosition below is relative to the player, placing the
        // weapon hieght units above its origin (6 by default).
        this.gameObjectInstance.transform.parent = player.transform;
        gameObjectInstance.transform.localPosition = new Vector3(0f, hieght, 0f);
        this.ownerTeam = ownerTeam;

        // A bulletPoolCount of 0 falls back to References.BulletPoolCount, which is 100.
        if(bulletPoolCount==0)
            PoolHandler.PoolObject(bullet, References.BulletPoolCount);
        else
            PoolHandler.PoolObject(bullet, bulletPoolCount);

        // The base init runs last, after owner, instance and team are set.
        init();
    }

    public bool shot(Vector3 position)
    {
        bool result = false;
        // Example: with lastFire 10 and delayOnFire 0.5, a call before time 10.5 fires nothing and
        // returns false.
        if (lastFire + delayOnFire <= Time.time)
        {
            Bullet bullet = (Bullet)PoolHandler.GetObject(this.bullet);
            bullet.EmitWithForce(this, position, owner);

            if (shotSound != null)
                shotSound.Play();
            lastFire = Time.time;
            readyForShoot = true;
            result = true;
        }
        return result;
    }
}
