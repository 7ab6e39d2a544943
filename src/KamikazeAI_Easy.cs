using UnityEngine;
using System.Collections.Generic;

/**
 * lamer bad guy
 */
public class KamikazeAI_Easy : HumanAI {
	public KamikazeAI_Easy(GameObject gameObject, List<GameObject> enemyTeam) : base(gameObject, enemyTeam) {
		//set range
		shootRange = 2;
		//set unprecisness
		unprecise = 0.30f;
		//slowy foward speed
		speed = 0.15f;
	}
}
