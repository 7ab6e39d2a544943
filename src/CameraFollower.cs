/*
 * Each frame follows the main camera in x, and in z plus 20, while keeping its own height.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
	private void Update()
	{
		Vector3 pos = gameObject.transform.position;
		pos.x = Camera.main.transform.position.x;
		pos.z = Camera.main.transform.position.z + 20;

		gameObject.transform.position = pos;
	}
}
