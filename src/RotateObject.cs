/*
 * Spins the object each frame by Rotation degrees per second on each local axis, reading its
 * current angles first so rotations made elsewhere are kept.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

    public Vector3 Rotation;
    private float x, y, z;

	// Use this for initialization
	void Start () {
        Vector3 rot = transform.eulerAngles;
        x = rot.x; y = rot.y; z = rot.z;
	}
	
	// Update is called once per frame
	void LateUpdate () {
        Vector3 rot = transform.localEulerAngles;
        x = rot.x; y = rot.y; z = rot.z;

        x += Rotation.x * Time.deltaTime;
        y += Rotation.y * Time.deltaTime;
        z += Rotation.z * Time.deltaTime;

        transform.localEulerAngles = new Vector3(x, y, z);
	}
}
