/*
 * Holds a player's weapon prefabs for Player.LoadWeapons and forwards hits to the Player that
 * registered itself through setPlayer during loadAvatar.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
	public GameObject[] weapons;
	public GameObject additionalWeapon;
	private Player player;
	public float forwardSpeed = 1f;
	public float backwardSpeed = 1f;
	public float traverseSpeed = 1f;

	
	public void setPlayer(Player player)
	{
		this.player = player;
	}

	public Player getPlayer()
	{
		return player;
	}

	//AIのPlayer.csから呼んでいる
	public void hit(float hit, Vector3 position)
	{
		//写し鏡なので処理を委譲する
		player.hit(hit, position);
	}
}
