/*
 * Keeps named pools of pre-made Poolable instances: PoolObject fills a pool once per prefab name,
 * GetObject hands out an instance and FreeObject returns it. Pools are matched by GameObject name,
 * so prefabs sharing a name share a pool. reset clears the registry and, when full is set,
 * destroys every pooled instance.
 */
using System.Collections.Generic;

using UnityEngine;

//Poolableクラスの群れを継承で実現することが面倒なので作った代物。
//Poolableクラスを幾つかあつかう場合のみ使用できる。
public static class PoolHandler
{
	private static List<ChildPool> pool = new List<ChildPool>();

	public static void reset(bool full)
	{
		if (full) {
			foreach (ChildPool childPool in pool)
			{
				// Entries whose objects were destroyed elsewhere compare equal to null and are
				// skipped.
				foreach (Poolable poolable in childPool.pool) {
					//既に破壊されている可能性がある
					if (poolable != null) {
						GameObject instance = poolable.gameObject;
						//NGUIToolsもTools.cs一つあれば代用できるが、アセットが切り替わると使えなくなる可能性が出るのでアセット切り替え対応策強化
						NGUITools.SetActive(instance, true);
						Tools.SetActive(instance.transform, true);
						Tools.DestroyThis(instance.transform);
						Object.Destroy(instance);
					}
				}
			}
		}
		// The list is cleared in both modes; without full, the instances stay in the scene but are
		// no longer handed out.
		pool.Clear();
	}
	
	public class ChildPool
	{
		public string name;
		public List<Poolable> pool = new List<Poolable>();
	}
	
	//neriam2-1でPlayerがPoolHandlerから引き剥がされる不具合が出たので、それを支援する形。
	public static void PoolObject(GameObject gameObject, int count)
	{
		// A second call for an existing name does nothing, whatever count it passes.
		bool found = false;
		
		foreach (ChildPool childPool in pool)
		{
			if (childPool.name.Equals(gameObject.name))
			{
				found = true;
			}
		}
		
		if (!found)
		{
			GameObject poolParent = new GameObject();
			poolParent.name = gameObject.name;
			// Requires a scene object named Pool to hold the per-prefab parent.
			poolParent.transform.parent = GameObject.Find("Pool").transform;
			ChildPool childPool = new ChildPool();
			childPool.name = gameObject.name;
			for (int i = 0; i < count; i++)
			{
				GameObject instance = (GameObject)Object.Instantiate(gameObject);
				instance.name = gameObject.name + "_" + i.ToString();
				Poolable poolable = instance.GetComponent<Poolable>();
				poolable.init(instance, poolParent.transform);
				childPool.pool.Add(poolable);
			}
			pool.Add(childPool);
		}
	}
	
	public static Poolable GetObject(GameObject gameObject)
	{
		// Returns the first free instance and marks it used. When all are busy, it returns, as is,
		// the busy one with the smallest start frame, meaning the one taken longest ago. Returns
		// null when no pool has that name.
		int startFrame = int.MaxValue;
		Poolable idleObject = null;
		foreach (ChildPool childPool in pool)
		{
			if (childPool.name.Equals(gameObject.name))
			{
				foreach (Poolable objectInstance in childPool.pool)
				{
					if (!objectInstance.getUsed())
					{	
						objectInstance.setUsed();
						return objectInstance;
					} else
					{
						if (objectInstance.getStartFrameTime() < startFrame)
						{
							idleObject = objectInstance;
							startFrame = objectInstance.getStartFrameTime();
						}
					}
				}
			}
		}
		return idleObject;
	}
	
	public static void FreeObject(GameObject gameObject)
	{
		Poolable poolObject = gameObject.GetComponent<Poolable>();
		poolObject.freeObject();
	}
}
