/*
 * Shoots within 30 units; a speed of 0 makes any movement scaled by getSpeed zero.
 */
using UnityEngine;

public class HumanAI_Stand_Easy : HumanAI {

  public HumanAI_Stand_Easy(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
      shootRange = 30f;
      unprecise = 0.01f;
      speed = 0.0f;
  }
}
