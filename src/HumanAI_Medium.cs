/*
 * Tuning: shoots within 20 units, aim jitter 0.01, movement factor 0.1.
 */
using UnityEngine;

public class HumanAI_Medium : HumanAI {
  public HumanAI_Medium(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
    shootRange = 20f;
    unprecise = 0.01f;
    speed = 0.1f;
  }
}
