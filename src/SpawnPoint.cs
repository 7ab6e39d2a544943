/*
 * Emits pooled enemies in a single batch or in waves. Start pools the prefab, using the prefab's
 * spawnCount, or References.SpawnPoolCount when that is 0. spawn() starts a coroutine that waits
 * delay seconds, spawns the enemies, optionally plays a cutscene and then destroys the point
 * unless told not to. In wave mode, each wave waits for FeedBack, which a spawned enemy broadcasts
 * here when it dies, so any single death lets the next wave out.
 */
using UnityEngine;
using System.Collections;

public class SpawnPoint : MonoBehaviour {
	public GameObject spawnObject;
	public int spawnCount = 0;
	/// <summary>
	/// Half-width of the square around the point in which group members are placed.
	/// </summary>
	public float spawnRange = 1f;
	public float minDispersion = 0.1f;
	public float delay = 0f;
	public int waveCount = 1;
	public CutSceneHandler.CutSceneType cutSceneType = CutSceneHandler.CutSceneType.NOTHING;
	public string objectiveName;

	protected int currentWave = 0;
	/// <summary>
	/// Set by FeedBack; the wave loop polls it every 0.1 s.
	/// </summary>
	protected bool needWaveEmit = true;
	protected bool needtoDestroy = true;


	void Start () {
		try {
			if (spawnObject != null) {
				if (spawnObject.GetComponent<Spawnable>().spawnCount == 0) {
					PoolHandler.PoolObject(spawnObject, References.SpawnPoolCount);
				} else {
					PoolHandler.PoolObject(spawnObject, spawnObject.GetComponent<Spawnable>().spawnCount);
				}
			}
		} catch (System.Exception err) {
			Debug.LogException(err, this);
			throw new System.Exception("SpawnPoint Start Exception, spawnpoint:"+this.gameObject.name+", spawnGameObject:"+this.spawnObject.name);
		}
	}

	void Update () {
	
	}

	public void setNeedToDestroy(bool value) {
		needtoDestroy = value;
	}

	private void spawnOnce(bool needFeedbackOnDie) {
		// A single spawn sits on the point itself; each member of a larger group gets up to 10
		// random tries to stay minDispersion away from earlier members, and the last try is used
		// even if it is too close.
		Path path = this.gameObject.GetComponent<Path>();

		System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
		
		for (int i=0;i<this.spawnCount; i++) {
			Spawnable tSpawanble = PoolHandler.GetObject(spawnObject) as Spawnable;
			if (spawnCount == 1) {
				tSpawanble.Spawn(this.gameObject, path, Vector3.zero, objectiveName, true, needFeedbackOnDie);
			} else {
				bool badPositions = false;
				Vector3 randomPosition;
				int iteration = 0;
				do {
					badPositions = false;
					randomPosition = new Vector3(Random.Range(-spawnRange, spawnRange), 0f, Random.Range(-spawnRange, spawnRange));
					
					for (int j=0;j<positions.Count;j++) {
						if (Vector3.Distance(positions[j],randomPosition) < minDispersion) {
							badPositions = true;
						}
					}
					
					iteration ++;
				} while (badPositions && iteration < 10);
				
				positions.Add(randomPosition);
				// A sound plays only when the first candidate spot was accepted, that is after one
				// iteration.
				tSpawanble.Spawn(this.gameObject, path, randomPosition, objectiveName, iteration==1?true:false, needFeedbackOnDie);
			}
		}
	}

	IEnumerator spawnWorkflow () {
		yield return new WaitForSeconds(delay);
		
		if (waveCount == 1) {
			// A single wave asks for no death feedback.
			this.spawnOnce(false);
		} else {
			while (currentWave < waveCount) {
				yield return new WaitForSeconds(0.1f);
				if (needWaveEmit) {
					this.spawnOnce(true);
					needWaveEmit = false;
					currentWave ++;
				}
			}
		}

		if (cutSceneType != CutSceneHandler.CutSceneType.NOTHING) {
			CutSceneHandler.Play(cutSceneType, this.gameObject.transform.position);
		}

		if (needtoDestroy) {
			Destroy(this.gameObject);
		}
	}

	void FeedBack() {
		needWaveEmit = true;
	}

	public void spawn() {
		Path path = this.gameObject.GetComponent<Path>();
		// Points that carry a Path stay alive after spawning.
		if (path != null) {
			needtoDestroy = false;
		}

		StartCoroutine(spawnWorkflow());
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(this.gameObject.transform.position, "iconSpawnpoint.bmp", false );
	}
}
