/*
 * Moves an enemy helicopter on each physics step while the game runs and it is used and alive. It
 * updates its AI, takes the path's direction until in range and the enemy direction after that,
 * and turns toward it. It then either shoots and backs off when closer than 15 units, or, without
 * a path, closes in when farther than 16. After each move its height is reset to 10 above the
 * terrain.
 */
using System.Collections;
using UnityEngine;

public class Helicopter : Vehicle {
  public float speed;
  private float angular_offset = 0;
  public float max_angular_offset = 20;

  /// <summary>
  /// Pitch is set outright to angular_offset, yaw is turned by angle, and roll is cleared.
  /// </summary>
  public void rotate(float angular_offset,float angle) {
    this.gameObject.transform.localEulerAngles = new Vector3(angular_offset, this.gameObject.transform.localEulerAngles.y + angle, 0);
  }

  void OnLevelWasLoaded() {
    init();
  }
  
  // Use this for initialization
  void Start() {
    init();
    gameObject.SetActive(false);
  }

  /// <summary>
  /// Polls every 0.02 s until the first animator layer of the destroyed model reaches the end of
  /// its state. It then moves the static wreck to the same pose and shows it, and frees the
  /// spawnable 10 seconds later.
  /// </summary>
  public override IEnumerator LateDestroy() {
    Animator destroyAnimator = destroyedGameObject.GetComponent<Animator>();
    while (destroyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
      yield return new WaitForSeconds(0.02f);
    }
    gameObject.collider.enabled = false;
    destroyedGameObject.SetActive(false);
    if (staticGameObject != null) {
      if (rigidbody != null) {
        rigidbody.isKinematic = true;
      }
      staticGameObject.transform.position = destroyedGameObject.transform.position;
      staticGameObject.transform.rotation = destroyedGameObject.transform.rotation;
      staticGameObject.SetActive(true);
    }
    yield return new WaitForSeconds(10);
    FreeSpawnable();
  }
  
  void FixedUpdate() {
    if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame) {
      if (getUsed() && !isKilled) {
        ai.Update();
        Vector3 directionToEnemy;
        if (!ai.readyForShoot && path != null) {
          directionToEnemy = path.getDirection();
        } else {
          directionToEnemy = ai.GetDirection();
        }
        float xDist = 0f - directionToEnemy.x;
        float zDist = 0f + directionToEnemy.z;
        // Turns the direction into a yaw in degrees. For example, (1,0,0) gives xDist -1 and zDist
        // 0; Atan2 is 180, minus 90 is 90, and 450 wraps back to 90, the yaw of +x.
        float newGunDirection = (Mathf.Atan2(zDist, xDist) * 180 / Mathf.PI) - 90;
        float alpha = newGunDirection + 360;
        if (alpha > 360) {
          alpha -= 360;
        }
        float angle = 0;
        // A 1-degree dead zone stops jitter; the turn rate is capped at 0.6 degrees per step, the
        // shorter way round.
        float delta = Mathf.DeltaAngle(gameObject.transform.localEulerAngles.y, alpha);
        if (delta > 1) {
          angle += 0.6f;
        }
        if (delta < -1) {
          angle -= 0.6f;
        }
        rotate(angular_offset,angle);
        if (ai.readyForShoot) {
          Vector3 dir = ai.GetShootDirection();
          weapon.shot(dir);
          // The tilt eases back by 0.1 per step while shooting and builds by 0.01 per step, up to
          // max_angular_offset, while approaching without a path.
          if (angular_offset > 0) {
            angular_offset -= 0.1f;
          }
          if (Vector3.Distance(gameObject.transform.position, ai.GetEnemyPosition()) < 15) {

            Vector3 pos = gameObject.transform.position;
            pos.x -= directionToEnemy.normalized.x * ai.getSpeed() * speed;
            pos.z -= directionToEnemy.normalized.z * ai.getSpeed() * speed;
            RaycastHit hit;
            // Casts down from height 9999 against the terrain layer only; on a miss the height is
            // left as it was.
            if (Physics.Raycast(new Vector3(pos.x, 9999, pos.z), -Vector3.up, out hit, Mathf.Infinity, 1 << References.terrainLayer)) {
              pos.y = hit.point.y + 10;
            }
            gameObject.transform.position = pos;
          }
        } else {
          if (path == null) { // if its not a gridpath
            if (angular_offset < max_angular_offset) {
              angular_offset += 0.01f;
            }
            if (Vector3.Distance(gameObject.transform.position, ai.GetEnemyPosition()) > 16) {
              Vector3 pos = gameObject.transform.position;
              pos.x += directionToEnemy.normalized.x * ai.getSpeed() * speed;
              pos.z += directionToEnemy.normalized.z * ai.getSpeed() * speed;
              RaycastHit hit;
              if (Physics.Raycast(new Vector3(pos.x, 9999, pos.z), -Vector3.up, out hit, Mathf.Infinity, 1 << References.terrainLayer)) {
                pos.y = hit.point.y + 10;
              }
              gameObject.transform.position = pos;
            }
          }
        }
      }
    }
  }
}
