/*
 * Runs short slow-motion cut scenes through shared static state. Play starts a one-second scene,
 * drops Time.timeScale to 0.2 with a matching physics step and saves the normal step. UpdateFrame,
 * called each frame, advances the timer on scaled time; for the focus type it moves the camera
 * toward the target and back. Once no scene runs, it ramps the time scale back to 1.
 */
using UnityEngine;

public static class CutSceneHandler
{
	public enum CutSceneType
	{
			NOTHING = 0,
			SLOW_MOTION_FOCUS,
			SLOW_MOTION
	}
	
	static float cutSceneLength = 0.0f;
	static float cutScenetimer = 0;
	
	static Vector3 cameraOrigPosition = Vector3.zero;
	static Vector3 cameraDestPosition = Vector3.zero;
	static Vector3 cameraSpeed;
		
	static CutSceneType currCutSceneType;
	
	static float oldFixedDeltaTime;
	
	//Returns if set to paused mode
	public static bool UpdateFrame()
	{
		if(cutSceneLength > 0.0f)
		{
			switch (currCutSceneType)
			{
				case CutSceneType.SLOW_MOTION_FOCUS:
					
					// Each frame covers 1/25 of the remaining distance, an ease-in that depends on
					// frame rate.
					cameraSpeed = (cameraDestPosition - Camera.main.transform.position)/25;
					
					if(cutScenetimer < cutSceneLength/2)
					{
						Camera.main.transform.position = Camera.main.transform.position + cameraSpeed;
					}
					// Between half and 85% of the length, the same step pulls the camera back out.
					if((cutScenetimer > cutSceneLength/2) && (cutScenetimer < cutSceneLength*0.85f))
					{
						Camera.main.transform.position = Camera.main.transform.position - cameraSpeed;
					}
					if(cutScenetimer >= cutSceneLength*0.85f)
					{
						// In the last 15%, the camera eases 1/20 of the way home per frame, and
						// the time scale rises 0.1 per frame, capped at 0.7.
						Camera.main.transform.position = Camera.main.transform.position + (cameraOrigPosition - Camera.main.transform.position)/20;
						
						if(Time.timeScale < 1)
						{
							Time.timeScale += 0.1f;
							Time.fixedDeltaTime = Time.timeScale * 0.02F;
							if(Time.timeScale > 0.7f)
								Time.timeScale = 0.7f;
						}
					}
					cutScenetimer += Time.deltaTime;
					if(cutScenetimer >= cutSceneLength)
					{
						cutSceneLength = 0;
						Camera.main.transform.position = cameraOrigPosition;
					}
					// The focus type reports paused for its whole length.
					return true;
				
				
				case CutSceneType.SLOW_MOTION:
					cutScenetimer += Time.deltaTime;
					
					if(cutScenetimer >= cutSceneLength)
					{
						cutSceneLength = 0;
					}
					return false;
			}
		}
		// Restores 0.3 per frame, so 0.2 goes to 0.5, then 0.8, then 1.
		if(Time.timeScale < 1)
		{
			Time.timeScale += 0.3f;
			if(Time.timeScale > 1)
				Time.timeScale = 1;
			Time.fixedDeltaTime = oldFixedDeltaTime;
		}
		
		return false;
	}
	
	public static void Play(CutSceneType cutSceneType, Vector3 position)
	{
		// No scene starts while the camera's Animator runs.
		if(Camera.main.GetComponent<Animator>().enabled)
			return;
		
		// A focus scene still running has moved the camera off its start.
		bool focusRunning = cutSceneLength > 0.0f && currCutSceneType == CutSceneType.SLOW_MOTION_FOCUS;
		currCutSceneType = cutSceneType;
		
		// While an earlier scene's slow motion lasts, the step is the slowed one: the normal step
		// saved then stays.
		if(Time.timeScale >= 1)
			oldFixedDeltaTime = Time.fixedDeltaTime;
		
		switch (cutSceneType)
		{
			case CutSceneType.SLOW_MOTION_FOCUS:
				if(!focusRunning)
					cameraOrigPosition = Camera.main.transform.position;
	
				// Aims 5 above the start height and 15 back along z from the target.
				cameraDestPosition = new Vector3(position.x, cameraOrigPosition.y + 5.0f, position.z - 15.0f);
				
				cutSceneLength = 1.0f;
				cutScenetimer = 0;
				Time.timeScale = 0.2f;
				Time.fixedDeltaTime = Time.timeScale * 0.02F;
				
				SoundControl.PlayOnce("DangerousMusic");
			break;
		
			case CutSceneType.SLOW_MOTION:
				cutSceneLength = 1.0f;
				cutScenetimer = 0;
				Time.timeScale = 0.2f;
				Time.fixedDeltaTime = Time.timeScale * 0.02F;
				
				SoundControl.PlayOnce("DangerousMusic");
			break;
		}
	}
}
