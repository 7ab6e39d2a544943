/*
 * Helicopter tuning: shoots within 18 units, aim jitter 0.01, movement factor 0.05.
 */
using UnityEngine;

public class HelicopterAI_Easy : HumanAI {

  public HelicopterAI_Easy(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
      shootRange = 18f;
      unprecise = 0.01f;
      speed = 0.05f;
  }
}
