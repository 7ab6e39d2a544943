using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The two sides of a fight. TeamA holds the player, TeamB the enemies; each member list is
/// what the AIs search for targets.
/// </summary>
public static class Teams {

	// Team numbers, given to weapons as ownerTeam. 0 is no team, the default of an unset
	// inspector value, so such a weapon hits both sides.
	public const int TeamA = 1;
	public const int TeamB = 2;

	public static class TeamType {
		public const int TEAM_NONE = 0;
	}

	public static class Team {
		public const int Undefined = TeamType.TEAM_NONE;
	}

	public static List<GameObject> TeamAList = new List<GameObject>();
	public static List<GameObject> TeamBList = new List<GameObject>();

	/// <summary>
	/// A member already in the list is not added twice.
	/// </summary>
	public static void AddToTeam(List<GameObject> team, GameObject member) {
		if (member != null && !team.Contains(member)) {
			team.Add(member);
		}
	}

	/// <summary>
	/// Removing an absent member does nothing, since freed objects can be removed twice.
	/// </summary>
	public static void RemoveFromTeam(List<GameObject> team, GameObject member) {
		team.Remove(member);
	}

	/// <summary>
	/// TeamA or TeamB for a member of that list, else TeamType.TEAM_NONE.
	/// </summary>
	public static int GetTeam(GameObject member) {
		if (member == null) {
			return TeamType.TEAM_NONE;
		}
		if (TeamAList.Contains(member)) {
			return TeamA;
		}
		if (TeamBList.Contains(member)) {
			return TeamB;
		}
		return TeamType.TEAM_NONE;
	}

	/// <summary>
	/// The nearest member that still exists and is active, or null when there is none.
	/// </summary>
	public static GameObject GetClosestEnemy(List<GameObject> team, Vector3 position) {
		GameObject closest = null;
		float minDistance = float.MaxValue;
		foreach (GameObject member in team) {
			if (member == null || !member.activeInHierarchy) {
				continue;
			}
			float distance = Vector3.Distance(member.transform.position, position);
			if (distance < minDistance) {
				minDistance = distance;
				closest = member;
			}
		}
		return closest;
	}

	/// <summary>
	/// Empties both teams, e.g. on a level change.
	/// </summary>
	public static void reset() {
		TeamAList.Clear();
		TeamBList.Clear();
	}
}
