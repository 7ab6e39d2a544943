/*
 * Holds the targeting shared by all AI variants. GetAI builds the subclass for a difficulty and
 * attaches the weapon, and subclass constructors set shootRange, unprecise and speed. Each Update
 * picks a target and sets readyForShoot from its distance. The direction and position getters read
 * the target chosen by the last Update, so Update must run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// contains the behaviour for human ais
/// </summary>
public class HumanAI {
  public enum humanAIDifficult { 
    NONE, 
    EASY,
    MEDIUM,
    HARD,
    HELICOPTER_EASY,
    BOAT_EASY,
    MINE_EASY,
    KAMIKAZE_EASY,
    EASY_STAND,
    DUMMY,
    BUILDING,
    ARENA,
    SNOWJET_EASY
  };
  /// <summary>
  /// readyForShoot becomes true when the target is closer than this distance.
  /// </summary>
  public float shootRange;
  /// <summary>
  /// Half-width of the random offset added to x and z of shot directions.
  /// </summary>
  public float unprecise;
  public float speed;

  // container for the soldier gameobjects which belong to this ai to call the team function
  private GameObject gameObject;
  private GameObject weapon;

  // enemy data
  private GameObject currEnemy;
  private List<GameObject> enemyTeam;
  public bool readyForShoot;

  // current ai "physic"
  private float currentRange;

  public HumanAI(GameObject gameObject, List<GameObject> enemyTeam) {
    this.enemyTeam = enemyTeam;
    this.gameObject = gameObject;
  }

  /// <summary>
  /// Callers must pass a value other than NONE: it has no case, so ai would still be null when the
  /// weapon is assigned.
  /// </summary>
  public static HumanAI GetAI(humanAIDifficult aiDifficult,
    GameObject gameObject,
    GameObject weapon,
    List<GameObject> team) {

    HumanAI ai = null;
    switch (aiDifficult) {
      case humanAIDifficult.BUILDING:
        ai = new HumanAI_Building(gameObject, team);
        break;
      case humanAIDifficult.EASY:
        ai = new HumanAI_Easy(gameObject, team);
        break;
      case humanAIDifficult.MEDIUM:
        ai = new HumanAI_Medium(gameObject, team);
        break;
      case humanAIDifficult.HARD:
        ai = new HumanAI_Hard(gameObject, team);
        break;
      case humanAIDifficult.HELICOPTER_EASY:
        ai = new HelicopterAI_Easy(gameObject, team);
        break;
      case humanAIDifficult.BOAT_EASY:
        ai = new BoatAI_Easy(gameObject, team);
        break;
      case humanAIDifficult.MINE_EASY:
        ai = new MineAI_Easy(gameObject, team);
        break;
      case humanAIDifficult.KAMIKAZE_EASY:
        ai = new KamikazeAI_Easy(gameObject, team);
        break;
      case humanAIDifficult.EASY_STAND:
        ai = new HumanAI_Stand_Easy(gameObject, team);
        break;
      case humanAIDifficult.DUMMY:
        ai = new HumanAI_Dummy(gameObject, team);
        break;
      case humanAIDifficult.ARENA:
        ai = new HumanAI_Arena(gameObject, team);
        break;
      case humanAIDifficult.SNOWJET_EASY:
        ai = new SnowJetAI_Easy(gameObject, team);
        break;
    }
    ai.weapon = weapon;
    return ai;
  }

  public float getSpeed() {
    return speed;
  }

  public void Update() {
    // A new target is chosen only when there is none or the current one is in TEAM_NONE; otherwise
    // it is kept even if another enemy is closer.
    if (currEnemy == null || Teams.GetTeam(currEnemy)==Teams.TeamType.TEAM_NONE ) {
      currEnemy = Teams.GetClosestEnemy(enemyTeam, gameObject.transform.position);
    }
    currentRange = Vector3.Distance(currEnemy.transform.position, gameObject.transform.position);
    if (isRange()) {
      readyForShoot = true;
    } else {
      readyForShoot = false;
    }
  }

  public Vector3 GetDirection() {
    // Measured from the weapon, not from the AI's object, and normalized.
    return new Vector3(currEnemy.transform.position.x - weapon.transform.position.x,
      currEnemy.transform.position.y-weapon.transform.position.y,
      currEnemy.transform.position.z - weapon.transform.position.z).normalized;
  }

  public Vector3 GetEnemyPosition() {
    return currEnemy.transform.position;
  }

  public Vector3 GetShootDirection() {
    Vector3 enemyDir = GetDirection();
    enemyDir.x += Random.Range(-unprecise, unprecise);
    enemyDir.z += Random.Range(-unprecise, unprecise);
    // Unless the shot aims steeply downward, it is raised by 0.1 before renormalizing. For
    // example, (1,0,0) with no jitter becomes about (0.995, 0.0995, 0).
    if (enemyDir.y >= -0.2f) {
      enemyDir.y += 0.1f; 
    }
    return enemyDir.normalized;
  }

  public float GetRange() {
    return currentRange;
  }

  public bool isRange() {
    if (currentRange < shootRange) {
      return true;
    }
    return false;
  }
}
