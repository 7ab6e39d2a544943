/*
 * Waypoint tied to an objective: activate switches the objective on, and a non-trigger point also
 * marks itself active until a check, polled every 0.2 s, reports the objective done.
 */
using UnityEngine;

public class StopWayPoint : MonoBehaviour {
	public string objectiveName;
	public bool isActive = false;
	private float timer = 0f;
	public bool isTrigger = false;

	void FixedUpdate() {
		if (timer + 0.2f < Time.time) {
			if (ObjectiveHandler.checkObjective(objectiveName)) {
				isActive = false;
			}
			
			timer = Time.time;
		}
	}

	public void activate() {
		if (!isTrigger) {
			isActive = true;
			timer = Time.time;
			ObjectiveHandler.activateObjective(objectiveName);
		} else {
			// Trigger points never set isActive.
			ObjectiveHandler.activateObjective(objectiveName);
		}
	}
}
