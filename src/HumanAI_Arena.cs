/*
 * Tuning: shoots within 15 units, aim jitter 0.01, movement factor 0.2.
 */
using UnityEngine;

public class HumanAI_Arena : HumanAI {

  public HumanAI_Arena(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
      shootRange = 15f;
      unprecise = 0.01f;
      speed = 0.2f;
  }
}
