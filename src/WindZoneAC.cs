/*
 * Describes one wind zone. Start gives it the next index and registers it with WindManager, and
 * Update keeps range current; victims bend only while range is below radius.
 */
using UnityEngine;

public class WindZoneAC : MonoBehaviour
{
    public int windZoneIdx;
    public static int windZoneSeqNo = 0;
    
	public WindZoneType type = WindZoneType.POINT;
	public float radius = 10.0f;
	[Range(0.0f, 10.0f)]
	public float pulseMagnitude = 1.0f;
	[Range(0.0f, 100.0f)]
	public float pulseFrequency = 1.0f;
	public float range;
	private Vector3 bendAxis;

	public enum WindZoneType
	{
		DIRECTIONAL,
		POINT
	};

	void Start()
	{
		windZoneIdx = windZoneSeqNo;
		windZoneSeqNo++;
		
		WindManager.AddWindZone(gameObject);
		
		if (type == WindZoneType.DIRECTIONAL)
		{
			// The bend axis is perpendicular to both the zone's world-space right direction and
			// up.
			Vector3 windDir = transform.TransformDirection(Vector3.right);
			bendAxis = Vector3.Cross(windDir, Vector3.up);
			
			bendAxis = bendAxis.normalized;
		}
	}
	
	void Update()
	{
		// While paused, range keeps its last value.
		if(InGameGuiHandler.getGameState()==InGameGuiHandler.GameState.pause)

			return;
			if (type == WindZoneType.POINT)
			{
				// A point zone's range is its distance to the camera. Directional zones use 1,
				// which is below the default radius of 10.
				range = Vector3.Distance(gameObject.transform.position, CameraHandler.mainCamera.transform.position);
			}
			else
			{
				range = 1.0f;
			}
        if (!gameObject.activeSelf)
        {
            range = 9999.0f;
        }
	}
	
	void OnDisable()
	{
		// Update does not run on an inactive zone, so the huge range is set here.
		range = 9999.0f;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 1.0f);
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, range); // pulse wind
	}
	
	public Vector3 getBendAxis()
	{
		return bendAxis;
	}
}
