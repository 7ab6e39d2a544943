/*
 * Holds the scene's "WindPoint" object, found by init, which must run first. attach moves it to a
 * parent's origin; deAttach moves it to a far fixed point, but only when called by its current
 * parent.
 */
using UnityEngine;

public static class WindHandler
{
	private static GameObject gameObject;
	
	public static void init()
	{
		gameObject = GameObject.Find("WindPoint");
	}

	public static void attach(GameObject parent)
	{
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = Vector3.zero;
	}

	public static void deAttach(GameObject parent)
	{
		if (gameObject.transform.parent == parent.transform)
		{
			gameObject.transform.parent = null;

			gameObject.transform.position = new Vector3(1000.0f, -1000.0f, 1000.0f);
		}
	}
}
