/*
 * Base for pooled objects: tracks whether an instance is handed out and the frame it was taken,
 * which PoolHandler uses to reclaim the oldest one.
 */
using UnityEngine;

//プールできるクラスはこれを拡張する感じで
public class Poolable : MonoBehaviour {

	protected GameObject gameObjectInstance;
	private bool isUsed = false;
	private int usedTime;

	public virtual void init(GameObject gameObjectInstance, Transform parent)
	{
		this.gameObjectInstance = gameObjectInstance;
		// Parks the instance far off, at x and z of 1000 with y from 1000 to 1999, before
		// parenting it under the pool.
		this.gameObjectInstance.transform.localPosition = new Vector3(1000, 1000 + Random.Range(0, 1000), 1000);
		this.gameObjectInstance.transform.parent = parent;
	}

	public GameObject getGameObject()
	{
		return gameObjectInstance;
	}


	public bool getUsed()
	{
		return isUsed;
	}

	/// <summary>
	/// These variants change the flag without activating or deactivating the GameObject.
	/// </summary>
	public void overrideSetUsed()
	{
		isUsed = true;
		usedTime = Time.frameCount;
	}

	public void overrideFreeObject()
	{
		isUsed = false;
	}
	
	public virtual void setUsed()
	{
		isUsed = true;
		usedTime = Time.frameCount;
		gameObject.SetActive(true);
	}
	
	public int getStartFrameTime()
	{
		return usedTime;
	}
	
	public virtual void freeObject()
	{
		isUsed = false;
		gameObject.SetActive (false);
	}

}
