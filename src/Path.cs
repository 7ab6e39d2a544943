/*
 * Moves objects along waypoints taken from child objects whose names start with "WayPoint". walk
 * advances along a cubic curve through four consecutive waypoints, and getDirection gives its
 * tangent; GetNextWayPoint is a simpler point-to-point alternative. Waypoints carrying a
 * StopWayPoint become stoppers: reaching one activates it, and while it is active a zero vector is
 * returned. With infinity set, indexes wrap so the path loops. init must run before any movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class Path : MonoBehaviour
{
    public class Stopper
    {
        public StopWayPoint stopWayPoint;
        public int wayPointIndex;
    }

    /// <summary>
    /// Indexed by child order. A child whose name lacks the WayPoint prefix leaves Vector3.zero in
    /// its slot.
    /// </summary>
    protected Vector3[] wayPoints;
    protected int currWayPoint = 0;
    /// <summary>
    /// Position within the current segment, from 0 to 1.
    /// </summary>
    protected float walkTime = 0;

    public bool infinity = true;

    protected List<Stopper> stoppers = new List<Stopper>();

    /// <summary>
    /// The editor calls this with false, so drawing does not collect stoppers.
    /// </summary>
    protected void CollectWayPoints(bool inGame)
    {
        wayPoints = new Vector3[gameObject.transform.childCount];
        for (int i = 0; i < gameObject.transform.childCount; i++ )
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            if (child.name.StartsWith("WayPoint"))
            {
                wayPoints[i] = child.transform.position;

                if (inGame)
                {
                    if (child.GetComponent<StopWayPoint>() != null)
                    {
                        Stopper stopper = new Stopper();
                        stopper.stopWayPoint = child.GetComponent<StopWayPoint>();
                        stopper.wayPointIndex = i;
                        stoppers.Add(stopper);
                    }
                }
            }
        }
    }

    public void init()
    {
        currWayPoint = 0;
        walkTime = 0;
        CollectWayPoints(true);
        Debug.Log("PathName:" + this.name + ", wayPointCount=" + wayPoints.Length);
    }

    /// <summary>
    /// Returns a position, not a step. Each call adds speed / 10 to walkTime, so speed 2 crosses a
    /// segment in 5 calls. A returned zero vector with out_speed 0 means the walker is held.
    /// </summary>
    public virtual Vector3 walk(float speed, out float out_speed)
    {
        out_speed = speed;

        for (int i = 0; i < stoppers.Count; i++)
        {
            if (stoppers[i].wayPointIndex == currWayPoint)
            {
                if (stoppers[i].stopWayPoint.isActive)
                {
                    out_speed = 0;
                    return new Vector3(0, 0, 0);
                }
            }
        }

        walkTime += speed / 10f;
        if (walkTime > 1) //Each curve seqment done
        {
            // Overshoot is kept: walkTime 1.2 becomes 0.2 on the next segment. A finite path stops
            // advancing once currWayPoint + 3 reaches the waypoint count, and stays at walkTime 1.
            if ((wayPoints.Length > currWayPoint + 3) || infinity)
            {
                currWayPoint++;
                walkTime--;
            } 
            else
            {
                walkTime = 1;
                out_speed = 0;
            }

            // Entering a segment that starts at a stopper activates it. From then on, the check at
            // the top holds the walker while the stopper stays active.
            for (int i = 0; i < stoppers.Count; i++)
            {
                if (stoppers[i].wayPointIndex == currWayPoint)
                {
                    stoppers[i].stopWayPoint.activate();
                    return new Vector3(0, 0, 0);
                }
            }
            
        }
        return GetBezier(currWayPoint, walkTime);
    }

    public virtual Vector3 getDirection()
    {
        // Tangent is a small step along the curve; near the end of a finite path it looks back one
        // segment instead (on the first segment, which has none before it, a small step back).
        if (((wayPoints.Length > currWayPoint + 3) && (walkTime + 0.05f < 1)) || infinity)
        {
            Vector3 origin = GetBezier(currWayPoint, walkTime);
            Vector3 next = GetBezier(currWayPoint, walkTime + 0.01f);
            return (next - origin);    
        }
        else 
        {
            Vector3 origin;
            Vector3 next;
            if (wayPoints.Length > 2)
            {
                origin = GetBezier(Mathf.Max(currWayPoint - 1, 0), walkTime - 0.01f);
                next = GetBezier(Mathf.Max(currWayPoint - 1, 0), walkTime);
            }
            else
            {
                origin = GetWayPoint(currWayPoint);
                next = GetWayPoint(currWayPoint + 1);
            }
            return (next - origin); 
        }
    }

    /// <summary>
    /// Indexes past the end wrap by subtracting the count: index 7 on 5 points gives index 2.
    /// </summary>
    public virtual Vector3 GetWayPoint(int idx, GameObject parent = null) 
    {
        if (idx >= wayPoints.Length)
        {
            return GetWayPoint(idx - wayPoints.Length, null);
        }
        return wayPoints[idx];
    }


    //calc Bezier
    private Vector3 GetBezier(int idx, float t)
    {
        Vector3 p0 = GetWayPoint(idx);
        Vector3 p1 = GetWayPoint(idx + 1);
        Vector3 p2 = GetWayPoint(idx + 2);
        Vector3 p3 = GetWayPoint(idx + 3);

        // Catmull-Rom form: t = 0 gives p1 and t = 1 gives p2, while p0 and p3 only shape the
        // tangents. So segment idx runs from waypoint idx+1 to waypoint idx+2.
        float x = .5f * ((2 * p1.x)
                + (-p0.x + p2.x) * t
                + (2 * p0.x - 5 * p1.x + 4 * p2.x - p3.x) * t * t
                + (-p0.x + 3 * p1.x - 3 * p2.x + p3.x) * t * t * t);
        float y = .5f * ((2 * p1.y)
                + (-p0.y + p2.y) * t
                + (2 * p0.y - 5 * p1.y + 4 * p2.y - p3.y) * t * t
                + (-p0.y + 3 * p1.y - 3 * p2.y + p3.y) * t * t * t);
        float z = .5f * ((2 * p1.z)
                + (-p0.z + p2.z) * t
                + (2 * p0.z - 5 * p1.z + 4 * p2.z - p3.z) * t * t
                + (-p0.z + 3 * p1.z - 3 * p2.z + p3.z) * t * t * t);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Returns the point to head for. Within 1 unit of the current target it advances to the next
    /// one. A stopper at the new index, or an inactive stopper at the index just passed, is
    /// activated, and zero is returned.
    /// </summary>
    public virtual Vector3 GetNextWayPoint(Vector3 position, Vector3 prevPosition = default(Vector3))
    {
        if (Vector3.Distance(position, GetWayPoint(currWayPoint)) < 1)
        {
            currWayPoint++;

            for (int i = 0; i < stoppers.Count; i++)
            {
                if (stoppers[i].wayPointIndex == currWayPoint)
                {
                    stoppers[i].stopWayPoint.activate();
                    return new Vector3(0, 0, 0);
                }

                if ((stoppers[i].wayPointIndex == currWayPoint - 1) && (!stoppers[i].stopWayPoint.isActive))
                {
                    stoppers[i].stopWayPoint.activate();
                    return new Vector3(0, 0, 0);
                }
            }

            if (currWayPoint < wayPoints.Length || infinity)
            {
                return GetWayPoint(currWayPoint);
            }
            else
            {
                return new Vector3(0, 0, 0);
            }
        }
        else
        {
            // While still approaching, an active stopper at the current or previous index holds
            // the walker with zero.
            for (int i = 0; i < stoppers.Count; i++)
            {
                if ((stoppers[i].wayPointIndex == currWayPoint) || (stoppers[i].wayPointIndex == currWayPoint - 1))
                {
                   if (stoppers[i].stopWayPoint.isActive)
                   {
                       return new Vector3(0, 0, 0);
                   }
                }
            }

            // Past the last waypoint a finite path holds, as above.
            if (currWayPoint < wayPoints.Length || infinity)
            {
                return GetWayPoint(currWayPoint);
            }
            return new Vector3(0, 0, 0);
        }

    }
    /// <summary>
    /// Editor view: draws each waypoint's icon and its curve segment as 10 line pieces. Wrapped
    /// indexes also draw the segments that close the loop.
    /// </summary>
    void OnDrawGizmos()
    {
        CollectWayPoints(false);
        for (int i = 0; i < wayPoints.Length; i++)
        {
            Gizmos.DrawIcon(wayPoints[i], "iconWayPoint.bmp", false);
            for (float bT = 0; bT < 1; bT += 0.1f)
            {
                Vector3 pos0 = GetBezier(i, bT);
                Vector3 pos1 = GetBezier(i, bT + 0.1f);
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(pos0, pos1);
            }
        }
    }
}
