/*
 * An easy AI preset for the snow jet: HumanAI with a shoot range of 30, imprecision of 0.1 and
 * speed of 0.06.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowJetAI_Easy : HumanAI {
    public SnowJetAI_Easy(GameObject gameObject, List<GameObject> enemyTeam) :base(gameObject, enemyTeam)
    {
        shootRange = 30;
        unprecise = 0.1f;
        speed = 0.06f;
    }
}
