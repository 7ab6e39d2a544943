// Stand-in for the ScreenWipe helper: a cross-fade between two cameras (no image: the switch happens at the end).
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour {
	// Waits the given seconds of game time, then turns `from` off and `to` on.
	public IEnumerator CrossFadePro(Camera from, Camera to, float seconds) {
		float t = 0f;
		while (t < seconds) {
			yield return null;
			t += Time.deltaTime;
		}
		if (from != null)
			from.enabled = false;
		if (to != null)
			to.enabled = true;
	}
}
