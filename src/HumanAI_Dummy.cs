/*
 * A shoot range of 0.01 sets readyForShoot only when it is practically touching its target.
 */
using UnityEngine;

public class HumanAI_Dummy : HumanAI {
  public HumanAI_Dummy(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
    shootRange = 0.01f;
    unprecise = 0.03f;
    speed = 0.1f;
  }
}
