/*
 * Configures a HumanAI with shoot range 30, unprecise 0.1 and speed 0.05, set after the base
 * constructor runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatAI_Easy : HumanAI {
    public BoatAI_Easy(GameObject gameObject, List<GameObject> enemyTeam)
        : base(gameObject, enemyTeam)
    {
        this.shootRange = 30f;
        this.unprecise = 0.1f;
        this.speed = 0.05f;
    }
}
