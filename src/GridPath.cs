/*
 * Steers toward an enemy over a set of waypoints. GetWayPoint(0) starts at the waypoint nearest
 * the parent. Once the mover is within 3 units of the current waypoint, GetNextWayPoint probes
 * along a blend of the previous heading and the enemy direction. currWayPoint and newDirection
 * carry that state between calls and into the gizmos.
 */
using UnityEngine;

/// <summary>
/// A path that moves with preknowledge where the moving thing should go to.
/// Means that it calculates the best route to an enemy projection
/// </summary>
public class GridPath : Path {
  private GameObject enemy;
  private float gridSize = 10;
  private Vector3 newDirection;

  public override Vector3 walk(float speed, out float out_speed) {
    out_speed = speed;
    return Vector2.zero;
  }

  public override Vector3 getDirection() {
    return Vector3.zero;
  }

  // gets the shortest waypoints ot the given position
  private int getShortestWayPoint(Vector3 position) {
    // A waypoint 9999 or more units away is never chosen; with none closer, or an empty list, the
    // result is -1.
    float shortestDistance = 9999;
    int shortestWayPoint = -1;
    for (int i = 0; i < wayPoints.Length; i++) {
      float d = Vector3.Distance(wayPoints[i], position);
      if (d < shortestDistance) {
        shortestDistance = d;
        shortestWayPoint = i;
      }
    }
    return shortestWayPoint;
  }

  public override Vector3 GetWayPoint(int idx,GameObject parent) {
    // Only index 0 is served; any other index, or no waypoint found, gives Vector3.zero and leaves
    // currWayPoint unchanged.
    if (idx == 0) {
      int shortestWayPoint = getShortestWayPoint(parent.transform.position);
      if (shortestWayPoint >= 0) {
        currWayPoint = shortestWayPoint;
        return wayPoints[shortestWayPoint];
      }
    }
    return Vector3.zero;
  }

  public override Vector3 GetNextWayPoint(Vector3 position, Vector3 prevPosition = default(Vector3)) {
    if (Vector3.Distance(position, wayPoints[currWayPoint]) < 3.0f) {
      // A zero prevPosition, which is the default, means there is no previous heading, so only the
      // enemy direction counts. enemy must be set with setEnemyObject before this point is
      // reached.
      if (prevPosition == Vector3.zero) {
        newDirection = (enemy.transform.position - position).normalized;
        Debug.Log("GetNextWayPoint:" + position + ", prevPosition:" + prevPosition + " , newDir=" + newDirection);
      } else {
        Vector3 enemyDir = (enemy.transform.position - position).normalized;
        Vector3 prevDir = (position-prevPosition).normalized;
        newDirection = (prevDir+enemyDir).normalized;
        Debug.Log("GetNextWayPoint:" + position + ", prevPosition:" + prevPosition + " , newDir=" + newDirection + " , enemyDir=" + enemyDir + " , prevDir=" + prevDir);
      }
      int newWayPoint = currWayPoint;
      // Probes 1 to 49 units along newDirection until the nearest waypoint differs from the
      // current one. For example, if the probe at 4 units is first nearer another waypoint, that
      // waypoint becomes current. If nothing changes after 49 steps, the current waypoint is kept.
      for (int i = 1; newWayPoint == currWayPoint && i < 50; i++) {
        Vector3 newPosition = position + newDirection * i;
        newWayPoint = getShortestWayPoint(newPosition);
      }
      currWayPoint = newWayPoint;
      return wayPoints[newWayPoint];
    }
    return wayPoints[currWayPoint];
  }

  public void setEnemyObject(GameObject value) {
    this.enemy = value;
  }

  void OnDrawGizmos() {
    CollectWayPoints(false);
    for (int i = 0; i < wayPoints.Length; i++) {
      Gizmos.DrawIcon(wayPoints[i], "iconWayPoint.bmp", false);
    }
    Gizmos.color = Color.cyan;
    Gizmos.DrawLine(wayPoints[currWayPoint], wayPoints[currWayPoint] + newDirection);
  }
}
