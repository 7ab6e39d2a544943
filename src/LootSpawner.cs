/*
 * Drops loot of the set type near this object, offset up to range on x and z, every delay seconds
 * of in-game time.
 */
using UnityEngine;

/**
 * enables to spawn a loot box in specified time
 */
public class LootSpawner : MonoBehaviour {

	public LootHandler.DropType dropType;
	public float delay;
	
	protected float lootTimer = 0;
	
	public float range = 2;

	void Start () {
		// lootTimer keeps the starting delay; delay itself counts down and is refilled from
		// lootTimer after each drop.
		lootTimer = delay;
	}
		
	void FixedUpdate() {
		//check state
		if(InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame) {
			delay -= Time.deltaTime;
			if(delay < 0) {
				delay = lootTimer;
				LootHandler.drop(new Vector3(gameObject.transform.position.x + Random.Range(-range, range), gameObject.transform.position.y, gameObject.transform.position.z + Random.Range(-range, range)), dropType);
			}
		}
	}
}
