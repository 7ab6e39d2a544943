/*
 * Holds state shared by weapons: bullet prefab, fire delay, owner, team, lastFire and
 * readyForShoot. init caches the AudioSourcePro on the same object, and the emit point defaults to
 * this object's position.
 */
using UnityEngine;

public class BaseWeapon : MonoBehaviour
{
    public GameObject bullet;
    public float delayOnFire;
    public AudioClip emptySound;
    protected float lastFire;
    protected AudioSourcePro shotSound;
    protected GameObject gameObjectInstance;
    public int ownerTeam;
    protected bool readyForShoot = false;
    protected Player owner;
    public Vector3 velocity;
    public int bulletPoolCount = 0;

    protected void init()
    {
        this.shotSound = this.gameObject.GetComponent<AudioSourcePro>();
    }

    public virtual Vector3 getEmitPosition(Vector3 direction)
    {
        return this.gameObject.transform.position;
    }

    public virtual void addHit()
    { 
    }
}
