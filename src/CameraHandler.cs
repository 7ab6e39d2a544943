/*
 * Static camera state that eases a height offset, a depth offset and two angles toward targets set
 * by checkpoints, then places the main camera over the player. init must run before alignPosition,
 * earOn or attachEar, because they use mainCamera and ear; reset clears both. Each align call
 * moves every value 1/100 of its remaining gap, and the shakeVector written by CameraManager is
 * added to the position.
 */
using UnityEngine;

public static class CameraHandler
{
	/// <summary>
	/// Dest fields are targets written by the setters; the paired fields are the current values
	/// eased toward them.
	/// </summary>
	private static float yDeltaDest = 18.0f;
	private static float yDelta = 18.0f;

	private static float zDeltaDest = 10.0f;
	private static float zDelta = 10.0f;
	
	private static float xRotationDest = 50.0f;
	private static float xRotation = 50.0f;

	private static float zRotationDest = 0.0f;
	private static float zRotation = 0.0f;


	public static float shake = 0.0f;
	public static Vector3 shakeVector;
	public static Vector3 cameraPosition;
	
	private static GameObject ear;
	public static Camera mainCamera;
	
	public static void init()
	{
		mainCamera = Camera.main;

		if (mainCamera != null && mainCamera.gameObject != null)
		{
			// The Ear child's AudioListener starts disabled; earOn enables it and attachEar
			// reparents it 20 units ahead of another camera object.
			ear = mainCamera.gameObject.transform.FindChild("Ear").gameObject;
		}


		if (ear != null)
		{
			ear.GetComponent<AudioListener>().enabled = false;
		}
	}

	public static void reset()
	{
		ear = null;
		mainCamera = null;
	}
	
	
	public static void earOn()
	{
		ear.GetComponent<AudioListener>().enabled = true;
	}
	
	
	public static void attachEar(GameObject cameraGO)
	{
		ear.transform.parent = cameraGO.transform;
		ear.transform.localPosition = new Vector3(0,0,20);
	}
	
	public static void alignPosition(Player player)
	{	
		if (yDelta != yDeltaDest)
		{
			// Example: yDelta 18 with a target of 28 gives 18.1, then 18.199; the gap shrinks by
			// 1% per call and the test stops only on exact equality.
			yDelta = yDelta + ((yDeltaDest - yDelta)/100);
		}

		if (zDelta != zDeltaDest)
		{
			zDelta = zDelta + ((zDeltaDest - zDelta)/100);
		}

		if (xRotation != xRotationDest)
		{
			xRotation = xRotation + ((xRotationDest - xRotation)/100);
		}

		if (zRotation != zRotationDest)
		{
			zRotation = zRotation + ((zRotationDest - zRotation)/100);
		}

		Vector3 playerPosition = player.getPosition3D();
		// The camera sits yDelta above and zDelta behind the player in z, plus shake.
		cameraPosition = new Vector3(playerPosition.x + shakeVector.x, playerPosition.y + yDelta + shakeVector.y, playerPosition.z - zDelta + shakeVector.z);
		mainCamera.transform.position = cameraPosition; 

		mainCamera.transform.localEulerAngles = new Vector3(xRotation, zRotation, 0);
	}

	public static void tutorialCameraAlignPosition(Camera camera, Player player)
	{
		// Angles follow this camera's offset from the player: each unit of z offset adds 1 degree
		// of pitch and each unit of x offset removes 4 degrees from the second angle.
		float xRotationNew = xRotationDest + (camera.transform.position.z - player.gameObject.transform.position.z) * 1.0f;
		
		float zRotationNew = zRotationDest + (camera.transform.position.x - player.gameObject.transform.position.x) * -4.0f;

		if (xRotationNew < 15.0f)
		{
			xRotationNew = 15.0f;
		}

		if (yDelta != yDeltaDest)
		{
			yDelta = yDelta + ((yDeltaDest - yDelta)/100);
		}
		
		if (zDelta != zDeltaDest)
		{
			zDelta = zDelta + ((zDeltaDest - zDelta)/100);
		}
		
		if (xRotation != xRotationNew)
		{
			xRotation = xRotation + ((xRotationNew - xRotation)/100);
		}

		if (zRotation != zRotationNew)
		{
			// This angle eases at 1/50 of the gap, twice the rate of the others.
			zRotation = zRotation + ((zRotationNew - zRotation)/50);
		}

		Vector3 playerPosition = player.getPosition3D();

		// Keeps the camera's own x and z and sets only its height from the player.
		cameraPosition = new Vector3(camera.transform.position.x, playerPosition.y + yDelta , camera.transform.position.z);
		camera.transform.position = cameraPosition;
		
		camera.transform.localEulerAngles = new Vector3(xRotation, zRotation, 0);
	}

	public static void setYDelta(float delta)
	{
		yDeltaDest = delta;
	}

	public static void setZDelta(float delta)
	{
		zDeltaDest = delta;
	}

	public static void shakeCamera(float value)
	{
		// A budget that CameraManager drains by deltaTime times decreaseFactor while producing
		// shake offsets.
		shake = value;
	}

	public static void setXRotation(float rotation)
	{
		xRotationDest = rotation;
	}




	public static void setZRotation(float rotation)
	{
		zRotationDest = rotation;
	}







}
