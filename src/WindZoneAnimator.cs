/*
 * Moves the object in a circle of radius 20 around its start position at 2 radians per second,
 * about one lap every 3.14 seconds.
 */
using UnityEngine;

public class WindZoneAnimator : MonoBehaviour
{
	private Vector3 startPos;
	
	void Start()
	{
		startPos = transform.position;
	}
	
	void Update()
	{
		Vector3 dir = new Vector3(Mathf.Cos(Time.time * 2.0f), 0.0f, Mathf.Sin(Time.time * 2.0f));
		
		transform.position = startPos + (dir * 20.0f);
	}
}
