/*
 * Checks PoolHandler with a two-object pool of one prefab. With both objects in use, a third
 * request returns the one taken first. A freed object is deactivated, handed out next and
 * activated again.
 */
using UnityEngine;
using Xunit;

public class PoolHandlerTests
{
	[Fact]
	public void GetObjectHandsOutAFreeObjectElseTheOldestInUse()
	{
		Engine.Reset();
		PoolHandler.reset(false);
		new GameObject("Pool");
		GameObject prefab = Engine.CreatePrefab("Shell");
		prefab.AddComponent<Poolable>();
		PoolHandler.PoolObject(prefab, 2);

		Poolable first = PoolHandler.GetObject(prefab);
		Engine.Frame(0.02f);
		Poolable second = PoolHandler.GetObject(prefab);
		Engine.Frame(0.02f);
		Assert.NotSame(first, second);
		Assert.Same(first, PoolHandler.GetObject(prefab));

		second.freeObject();
		Assert.False(second.gameObject.activeSelf);
		Assert.Same(second, PoolHandler.GetObject(prefab));
		Assert.True(second.gameObject.activeSelf);
	}
}
