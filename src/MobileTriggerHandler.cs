using UnityEngine;

public class MobileTriggerHandler : MonoBehaviour
{

    /// <summary>
    /// Spawn points are sorted in place on every trigger, so their order in the inspector is not
    /// kept.
    /// </summary>
    public GameObject[] spawnPoints;
    public GameObject[] spawnPointsWithPath;
    public GameObject[] spawnPalette;

    private int compareSpawnPoints(GameObject a, GameObject b)
    {
        // Negated, so the farthest point comes first; equal distances compare as equal.
        return -Vector3.Distance(gameObject.transform.position, a.transform.position).CompareTo(Vector3.Distance(gameObject.transform.position, b.transform.position));
    }


	// Use this for initialization
	void Start ()
    {
        //pool spawnpoint objects
        foreach (GameObject spawnObject in spawnPalette)
        {
            // A spawnCount of zero means the default pool size from References is used.
            if(spawnObject.GetComponent<Spawnable>().spawnCount == 0)
            {
                PoolHandler.PoolObject(spawnObject,References.SpawnPoolCount);
            }
            else
            {
                PoolHandler.PoolObject(spawnObject,spawnObject.GetComponent<Spawnable>().spawnCount);
            }
        }

        foreach (GameObject spawnPoint in spawnPointsWithPath)
        {
            // Each path spawn point is given this object so the enemies it spawns know where to
            // go.
            spawnPoint.GetComponent<GridPath>().setEnemyObject(gameObject);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    GameObject getPrefabByName(string name)
    {
        foreach (GameObject g in spawnPalette)
        {
            if (g.name == name)
            {
                return g;
            }
        }
        Debug.Log("spawn prefab not found :" + name);
        return null;
    }

    public void trigger(ObjectiveHandler.Objective objective)
    {
        System.Array.Sort(spawnPoints, (a, b) => this.compareSpawnPoints(a, b));
        System.Array.Sort(spawnPointsWithPath, (a, b) => this.compareSpawnPoints(a, b));

        // Objects of type Automobil use the path points and all other objects use the plain
        // points, each in order from farthest.
        int pointIndex = 0; int pathPointIndex = 0;

		for(int i=0; i< objective.spawns.Count; i++)
        {
	       GameObject spawnObject = getPrefabByName(objective.spawns[i].prefabName);
            SpawnPoint sp;
            if (spawnObject.GetComponent<Automobil>() == null)
            {
                sp = spawnPoints[pointIndex].GetComponent<SpawnPoint>();
                pointIndex++;
            }
            else
            {
                sp = spawnPointsWithPath[pathPointIndex].GetComponent<SpawnPoint>();
                pathPointIndex++;
            }
           // The log names the point this entry uses.
           Debug.Log("mobile trigger spawnPoint:" + sp.name + "..."+ objective.spawns[i].prefabName);

            // Each spawn entry uses up one point; points are filled in order from farthest, with no
            // wrap-around.
            sp.setNeedToDestroy(false);
	        sp.spawnObject = getPrefabByName(objective.spawns[i].prefabName);
            sp.objectiveName = objective.name;
            sp.spawnCount = objective.spawns[i].count;

            sp.spawn();
        }
    }

    void OnDrawGizmos()
    {
        for(int i=0; i< spawnPoints.Length; i++)
        {
            Gizmos.DrawLine(gameObject.transform.position, spawnPoints[i].transform.position);
        }
    }
}
