using UnityEngine;

/// <summary>
/// guides the pilot to his destination
/// </summary>
public class Guide : MonoBehaviour {
  private Vector3[] wayPoints;
  private int currWayPoint;
  private Vector3 indicatorPosition;
  private float walkTime = 0;

  private GameObject guideIndicator;

  private void CollectWayPoints() {
    // The array has one slot per child, so a child without the "WayPoint" prefix leaves a zero
    // vector at its index.
    wayPoints = new Vector3[gameObject.transform.childCount];
    for (int i = 0; i < gameObject.transform.childCount; i++) {
      GameObject waypointObject = gameObject.transform.GetChild(i).gameObject;
      
      if (waypointObject.name.StartsWith("WayPoint")) {
        wayPoints[i] = waypointObject.transform.position;
      }

    }
  }

  public void setGuideIndicator(GameObject go) {
    guideIndicator = go;
  }

  // Use this for initialization
  void Start() {
    CollectWayPoints();
    // The guide starts hidden and is switched on elsewhere; the trail stays off so no streak is
    // drawn from the spawn point.
    gameObject.SetActive(false);
    currWayPoint = 0;
    guideIndicator.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = false;
  }

  /// <summary>
  /// Gets the way point for the given idx, if it ends it returns the last way point
  /// </summary>
  /// <returns>
  /// A <see cref="Vector3"/>
  /// </returns>
  /// <param name='idx'>
  /// Idx.
  /// </param>
  public Vector3 GetWayPoint(int idx) {
    // Indices past the end clamp to the last waypoint, so the curve's lookahead points near the
    // end reuse it.
    if (idx >= wayPoints.Length) {
      return GetWayPoint(wayPoints.Length - 1);
    }
    return wayPoints[idx];
  }

  /// <summary>
  /// Position based on t between bezier curve that starts at the given waypoint idx to (idx+1)
  /// </summary>
  /// <returns>
  /// The bezier.
  /// </returns>
  /// <param name='idx'>
  /// Waypoint index.
  /// </param>
  /// <param name='t'>
  /// t in [0;1].
  /// </param>
  private Vector3 GetBezier(int idx, float t) {
    Vector3 point1 = GetWayPoint(idx);
    Vector3 point2 = GetWayPoint(idx + 1);
    Vector3 point3 = GetWayPoint(idx + 2);
    Vector3 point4 = GetWayPoint(idx + 3);
    // Catmull-Rom spline: t=0 gives point2 and t=1 gives point3, so the curve passes through every
    // waypoint, with point1 and point4 shaping the tangents.
    float x = 0.5f * (2 * point2.x
        + (-point1.x + point3.x) * t
        + (2 * point1.x - 5 * point2.x + 4*point3.x-point4.x) * t*t
        + (-point1.x + 3 * point2.x - 3 * point3.x + point4.x) * t*t*t);
    float y = 0.5f * (2 * point2.y
        + (-point1.y + point3.y) * t
        + (2 * point1.y - 5 * point2.y + 4 * point3.y - point4.y) * t*t
        + (-point1.y + 3 * point2.y - 3 * point3.y + point4.y) * t*t*t);
    float z = 0.5f * (2 * point2.z
        + (-point1.z + point3.z) * t
        + (2 * point1.z - 5 * point2.z + 4 * point3.z - point4.z)* t*t
        + (-point1.z + 3 * point2.z - 3 * point3.z + point4.z)* t*t*t);
    return new Vector3(x, y, z);
  }

  public Vector3 walk(float speed) {
    // At 0.2 per FixedUpdate, walkTime rises by 0.02 per step, so one segment takes 50 physics
    // steps.
    walkTime += speed/10;
    // The trail turns on only after half of the first segment, so the jump back to the start is
    // not drawn.
    if (currWayPoint > 0 || (currWayPoint == 0 && walkTime>0.5f)) {
      guideIndicator.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = true;
    }
    if (walkTime > 1.0f) {
      // The loop stops two waypoints before the end and restarts at 0 with the trail off, so the
      // wrap-around leaves no line.
      if (wayPoints.Length > currWayPoint + 2) {
        walkTime--;
        currWayPoint++;
      } else {
        guideIndicator.transform.GetChild(0).GetComponent<TrailRenderer>().enabled = false;
        currWayPoint = 0;
        walkTime = 0.0f;
      }
    }
    return GetBezier(currWayPoint, walkTime);
  }

  void FixedUpdate() {
    indicatorPosition = walk(0.2f);
    guideIndicator.transform.position = indicatorPosition;
  }

  void OnDrawGizmos() {
    CollectWayPoints();
    int maxWayPoints = wayPoints.Length;
    for (int i = 0; i < maxWayPoints; i++) {
      Gizmos.DrawIcon(wayPoints[i], "iconWayPoint.bmp", false);
      // Previews each segment in the editor as ten straight pieces.
      for (float t = 0; t < 1; t += 0.1f) {
        Vector3 p1 = GetBezier(i, t);
        Vector3 p2 = GetBezier(i, t + 0.1f);
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(p1, p2);
      }
    }
  }
}
