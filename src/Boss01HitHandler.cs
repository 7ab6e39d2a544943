/*
 * Damages the PlayerHandler given to init: 100 per particle collision on this object, and 3 per
 * step while a Boss01Hitter-layer collider stays in its trigger.
 */
using UnityEngine;

public class Boss01HitHandler : MonoBehaviour {

	PlayerHandler playerHandler;

	public void init(GameObject playerGO) {
		playerHandler = playerGO.GetComponent<PlayerHandler>();
	}

	void OnParticleCollision(GameObject other) {
		if(playerHandler != null) {
			playerHandler.hit(100f, other.transform.position);
		}
	}

	void OnTriggerStay(Collider other) {
		if(other.gameObject.layer == LayerMask.NameToLayer("Boss01Hitter")) {
			playerHandler.hit(3f, other.transform.position);
		}
	}
}
