using UnityEngine;

/// <summary>
/// Terrain height lookups.
/// </summary>
public static class TerrainHandler {

	/// <summary>
	/// The point moved onto the terrain: a ray is cast down from height 9999 against the terrain
	/// layer only. On a miss the point is returned unchanged.
	/// </summary>
	public static Vector3 FitHeight(Vector3 position) {
		RaycastHit hit;
		if (Physics.Raycast(new Vector3(position.x, 9999f, position.z), -Vector3.up, out hit, Mathf.Infinity, 1 << References.terrainLayer)) {
			return new Vector3(position.x, hit.point.y, position.z);
		}
		return position;
	}
}
