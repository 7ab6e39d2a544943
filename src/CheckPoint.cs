/*
 * A scene trigger that, when entered, sets CameraHandler's target offsets and angles and, unless
 * isTrigger is set, records itself with the checkpoint handler, activates colliderObject and shows
 * floating text. setupPlayer and setupObjectives apply the stored ammo, HP and objectives when
 * called. setCheckPointIndex and setPlayerDataHandler must be called before setupPlayer saves.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour 
{
	// The variables that we can configure in Unity
	public GameObject playerGameObject;
	/// <summary>
	/// Indexed by weapon slot; zero entries leave that slot's ammo unchanged.
	/// </summary>
	public int[] bulletCounts;
	public GameObject spawnPosition;
	/// <summary>
	/// Zero keeps the player's current HP.
	/// </summary>
	public float setHP = 0;
	public float cameraYDelta = 18.0f;
	public float cameraZDelta = 10.0f;
	public float cameraXRotation = 50.0f;
	public float cameraZRotation = 0.0f;
	public string[] activateObjectives;
	public string objectiveName;
	public GameObject colliderObject;
	public bool isTrigger = false;


	public bool flowText = true;
	
	private int checkPointIndex;
	private GameObject guideObject;
	private PlayerDataHandler playerDataHandler;

	private void Awake()
	{
		// Caches the optional Guide child used by setGuide and setGuideIndicator.
		if (gameObject.transform.Find("Guide") != null)
		{
			guideObject = gameObject.transform.Find("Guide").gameObject;
		}
	}

	public void setCheckPointIndex(int value)
	{
		checkPointIndex = value;
	}

	public void setPlayerDataHandler(PlayerDataHandler value)
	{
		playerDataHandler = value;
	}

	void OnTriggerEnter(Collider collider) 
	{
		CameraHandler.setYDelta(cameraYDelta);
		CameraHandler.setZDelta(cameraZDelta);
		CameraHandler.setXRotation(cameraXRotation);
		CameraHandler.setZRotation(cameraZRotation);

		if (!isTrigger)
		{
	        World.checkPointHandler.ReachCheckPoint(gameObject);

			if (colliderObject != null) colliderObject.SetActive(true);

			if (flowText)
			{
				FloatingText.showText("Checkpoint", gameObject.transform.position, new Color(0.5f, 0.9f, 0.9f, 1.0f), 35, 3);
			}
		}

		// Guide handling runs for every entry, including isTrigger checkpoints.
		World.checkPointHandler.ManageGuide(gameObject);
	}

	public void setGuide(bool value)
	{
		if (guideObject != null)
		{
			guideObject.SetActive(value);
		}
		else
		{
			// A checkpoint without its own guide hides the handler's shared indicator instead.
			World.checkPointHandler.hideGuideIndicator();
		}
	}

	public void setGuideIndicator(GameObject go)
	{
		if (guideObject != null)
		{
			guideObject.GetComponent<Guide>().setGuideIndicator(go);
		}
	}

	public void Trigger(Collider collider)
	{
		// Lets other code run the same entry logic without a physics contact.
		OnTriggerEnter(collider);
	}


	public void setupPlayer(Player player)
	{
        CameraHandler.setYDelta(cameraYDelta);
		
		if (bulletCounts != null && bulletCounts.Length > 0)
		{
			for (int i = 0; i < bulletCounts.Length; i++)
			{
				if (bulletCounts[i] != 0)
				{
					player.setWeaponBullet(i, bulletCounts[i]);
				}
			}
		}
		
		if (setHP != 0)
		{
			player.setHP(setHP);
		}

		if (World.player != null)
		{
			// The save uses playerDataHandler and checkPointIndex and is skipped while
			// World.player is null.
			playerDataHandler.Save(player, checkPointIndex);
		}

		player.fillArmor();
        InGameGuiHandler.setArmorBar(100.0f);
	}

	public void setupObjectives()
	{
		for (int i = 0; i < activateObjectives.Length; i++)
		{
			ObjectiveHandler.activateObjective(activateObjectives[i]);
		}

		// A null name skips this; otherwise the named objective is incremented once per call.
		if (objectiveName != null)
		{
			ObjectiveHandler.incObjective(objectiveName);
		}
	}




}
