using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// offers the bahaviour of the building ai
/// </summary>
public class HumanAI_Building : HumanAI {
  public HumanAI_Building(GameObject gameObject, System.Collections.Generic.List<GameObject> enemyTeam)
    : base(gameObject, enemyTeam) {
      // Range 25, longer than ground soldiers, so buildings open fire earlier.
      shootRange = 25f;
      unprecise = 0.01f;
      speed = 0.1f;

  }
}
