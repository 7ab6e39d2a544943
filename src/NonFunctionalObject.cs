/*
 * Scenery that reacts to weapon hits only with an effect: Start pools ten of each hit-effect
 * prefab, and each hit takes one at random from the pool and plays it at the hit position.
 */
using UnityEngine;

public class NonFunctionalObject : MonoBehaviour
{
    public GameObject[] onHitHandlers;

    protected void init()
    {
        if (onHitHandlers != null)
        {
            for (int i = 0; i < onHitHandlers.Length; i++)
            {
                PoolHandler.PoolObject(onHitHandlers[i], 10);
            }
        }
    }

    void Start()
    {
        init();
    }

    //only the hit effect is played when the NFO is hit with a weapon
    public void hit(float hit, Vector3 position, Player hitStarter)
    {
        playHit(position);
    }

    public virtual void playHit(Vector3 position)
    {
        if (onHitHandlers != null && onHitHandlers.Length > 0)
        {
            // The int Random.Range excludes its upper bound, so the index runs from 0 to Length -
            // 1.
            OnHitHandler onHit = (OnHitHandler)PoolHandler.GetObject(onHitHandlers[Random.Range(0, onHitHandlers.Length)]);
            onHit.OnHit(position);
        }
    }
}
