/*
 * Pooled explosion effect. onExplosion places and plays it and records the run time of its longest
 * particle system, root or child. LateUpdate returns it to the pool three seconds after that.
 */
using UnityEngine;

public class OnExplosionHandler : Poolable {

	float scale;
    float startTime = 0;
    float timeLength = 0;

    /// <summary>
    /// scale is only stored here; on release, LateUpdate divides every start size by it.
    /// </summary>
    public void onExplosion(Vector3 position, Vector3 localPosition, float scale)
    {
		this.scale = scale;
        gameObject.transform.position = position + localPosition;
        gameObject.particleSystem.Play();

        //get particleTime
        float time = gameObject.particleSystem.duration + gameObject.particleSystem.startLifetime;
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            float childTime  = gameObject.transform.GetChild(i).particleSystem.duration + gameObject.transform.GetChild(i).particleSystem.startLifetime;
            if (childTime > time)
            {
                time = childTime;
            }
        }

        this.timeLength = time;
        this.startTime = Time.time;

    }
	
	void Awake () 
    {
        gameObject.SetActive(false);
    }
	
	void LateUpdate () 
    {
        if (getUsed() && (startTime < Time.time - timeLength - 3)) // explosion end
        {
            gameObject.particleSystem.startSize =  gameObject.particleSystem.startSize * (1 / scale);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                gameObject.transform.GetChild(i).particleSystem.startSize = gameObject.transform.GetChild(i).particleSystem.startSize * (1 / scale);
            }
            gameObject.particleSystem.time = 0; //time = 0 because of bug at particle system
            gameObject.particleSystem.Stop(true);
            gameObject.particleSystem.Clear(true);
            
            PoolHandler.FreeObject(gameObject);
        }
    }


}
