/*
 * Uses the same values as the easy and medium AIs: range 20, jitter 0.01, speed 0.1.
 */
using UnityEngine;

public class HumanAI_Hard : HumanAI {
  public HumanAI_Hard(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
    shootRange = 20f;
    unprecise = 0.01f;
    speed = 0.1f;
  }
}
