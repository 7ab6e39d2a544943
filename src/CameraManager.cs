/*
 * Each frame turns CameraHandler.shake into a random offset within shakeAmount and decays it; on
 * start it limits how far the grass layer is drawn.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {


	private Transform camTransform;
	

	private Vector3 originalPos;

	public float shakeAmount = 0.4f;
	public float decreaseFactor = 1;

	public void killAnimator(float value)
	{
		Animator controller = Camera.main.GetComponent<Animator>();
		controller.enabled = false;

		Debug.Log("Camera Animator killed");
	}
	

	void Start () 
	{
		// CameraHandler.mainCamera is read here, so CameraHandler.init must already have run.
		camTransform = gameObject.GetComponent<Camera>().transform;

		// Grass visible up to 39.0f.
		float[] distances = CameraHandler.mainCamera.layerCullDistances;
		distances[References.grassLayer] = 39;
		CameraHandler.mainCamera.layerCullDistances = distances;
	}
	
	void Update () 
	{
		if (CameraHandler.shake > 0) 
		{
			// Example: shake 0.5 with decreaseFactor 1 gives about half a second of random
			// offsets.
			CameraHandler.shakeVector = Random.insideUnitSphere * shakeAmount;
			CameraHandler.shake -= Time.deltaTime * decreaseFactor;
		}
		else 
		{
			CameraHandler.shake = 0f;
			CameraHandler.shakeVector = Vector3.zero;
		}
	}
}
