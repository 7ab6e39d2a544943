/*
 * Collects the children of the scene's "CheckPoints" object whose names start with "CheckPoint"
 * into an ordered array and pairs each one with the player object that controls that stretch of
 * the level. Lookups by index read these arrays, so init must run before any other method, and
 * reset reruns init with the handler stored by the previous call. When a checkpoint is reached,
 * ReachCheckPoint compares its player with the previous checkpoint's player. It either sets the
 * same player up again or calls SwitchPlayer, which may play a transition animation and run a
 * coroutine before Actions hands control over. Reaching the last checkpoint starts the
 * mission-complete coroutine.
 */
using UnityEngine;
using System.Collections;

public class CheckPointHandler : MonoBehaviour {

    /// <summary>
    /// Checkpoints in the child order of "CheckPoints"; the array index is also the index handed to
    /// each CheckPoint through setCheckPointIndex.
    /// </summary>
    private GameObject[] checkPoints;
    private PlayerDataHandler playerDataHandler;
    /// <summary>
    /// Runs parallel to checkPoints: players[i] is the player object for checkpoint i, so one
    /// object can fill several consecutive entries.
    /// </summary>
    private GameObject[] players;
    /// <summary>
    /// Optional effect that is moved to each reached checkpoint that is not a trigger.
    /// </summary>
    private GameObject reachedEffectGO;
    private GameObject prevGameObject;
    private GameObject guideIndicator;

    public CheckPointHandler()
        : base()
    {
    }

    public void reset()
    {
        // Uses the field, which init assigns only as its last step, so a reset before the first
        // init passes null.
        init(playerDataHandler);
    }

	// Use this for initialization
	public void init (PlayerDataHandler playerDataHandler)
    {
        if (gameObject.transform.Find("GuideIndicator") != null)
        {
            guideIndicator = gameObject.transform.Find("GuideIndicator").gameObject;
        }

        int i = 0;
        GameObject go;
        // This first pass only counts the matching children so both arrays can be sized before
        // they are filled.
        for (int j = 0; j < GameObject.Find("CheckPoints").transform.childCount; j++)
        {
            if (GameObject.Find("CheckPoints").transform.GetChild(j).gameObject.name.StartsWith("CheckPoint"))
            {
                i++;
            }
        }
        checkPoints = new GameObject[i];
        players = new GameObject[i];

        if (GameObject.Find("CheckPoints").transform.Find("ReachedEffect") != null)
        {
            reachedEffectGO = GameObject.Find("CheckPoints").transform.Find("ReachedEffect").gameObject;
        }

        i = 0;
        for (int j = 0; j < GameObject.Find("CheckPoints").transform.childCount; j++)
        {
            go = GameObject.Find("CheckPoints").transform.GetChild(j).gameObject;
            if (go.name.StartsWith("CheckPoint"))
            {
                checkPoints[i] = go;

                CheckPoint cp = go.GetComponent<CheckPoint>();
                cp.setGuideIndicator(guideIndicator);

                // A checkpoint with no player of its own inherits the previous entry; for example,
                // players set only on checkpoints 0 and 3 give A, A, A, B.
                if (cp.playerGameObject != null)
                {
                    players[i] = cp.playerGameObject;
                }
                else
                {
                    players[i] = players[i - 1];
                }

                cp.setCheckPointIndex(i);
                cp.setPlayerDataHandler(playerDataHandler);
                i++;
            }
        }

        // The inner loop checks the earlier entries, so each distinct player is initialised and
        // registered with the GUI once; A, A, A, B yields two calls.
        for (int j = 0; j < players.Length; j++)
        {
            bool found = false;
            for (int k = 0; k < j; k++)
            {
                if (players[k] == players[j])
                {
                    found = true;
                }
            }
            if (!found)
            {

                Debug.Log("init player gui :" + players[j].name);

                Player p = players[j].GetComponent<Player>();
                p.init();

                InGameGuiHandler.init(p, World.scaledScreenSize);
            }
        }
        // Runs after every distinct player has been registered with the GUI.
        InGameGuiHandler.InitIcons();

		// Stored last so that reset can replay init with the same handler.
		this.playerDataHandler = playerDataHandler;		
	}

    public Player getPlayerScript(int idx)
    {
        // Both arrays have the same length, so checking against checkPoints also guards players.
        if (idx < 0 || checkPoints.Length <= idx)
        {
            return null;
        }
        else
        {
            return players[idx].GetComponent<Player>();
        }
    }

    public Vector3 GetPos(int idx)
    {
        if (idx < 0 || checkPoints.Length <= idx)
        {
            // Out-of-range indexes yield the origin rather than null.
            return new Vector3(0, 0, 0);
        }
        else
        {
            return checkPoints[idx].transform.position;
        }
    }

    public void HideCheckPoints(int idx)
    {
        if (idx < 0 || checkPoints.Length <= idx)
        {
            return;
        }
        // Hides indexes 0 through idx inclusive; for example, idx 2 deactivates three checkpoints.
        for (int i = 0; i < idx + 1; i++)
        {
            checkPoints[i].SetActive(false);
        }
    }

    public CheckPoint getCheckPoint(int idx)
    {
        // An index of -1 asks for the first checkpoint still active in the hierarchy; if none is
        // active, the range check below returns null.
        if (idx == -1)
        {
            for (int i = 0; i < checkPoints.Length; i++)
            {
                if (checkPoints[i].activeInHierarchy)
                {
                    return checkPoints[i].GetComponent<CheckPoint>();
                }
            }
        }
        if (idx < 0 || checkPoints.Length <= idx)
        {
            return null;
        }
        return checkPoints[idx].GetComponent<CheckPoint>();
    }

    public int getNOCheckPoint()
    {
        return checkPoints.Length;
    }

    public void Actions(Player nextPlayer, Player prevPlayer, CheckPoint checkPoint)
    {
        // The order matters here: the previous player is deactivated first, then the next player
        // is activated at the previous player's exit point, set up at the checkpoint, has its
        // current weapon reapplied, and the GUI is updated to match.
        prevPlayer.deactivatePlayer(nextPlayer);
        nextPlayer.activatePlayer(prevPlayer.getExitPosition());
        checkPoint.setupPlayer(nextPlayer);
        nextPlayer.setCurrentWeapon(nextPlayer.getCurrentWeapon());

        Debug.Log("CurrWepSet:" + nextPlayer.getCurrentWeapon());
        InGameGuiHandler.showPlayerControlls(nextPlayer);

		InGameGuiHandler.ChangeIcons(nextPlayer.getCurrentWeapon());
		InGameGuiHandler.ResetIcons(nextPlayer,nextPlayer.getCurrentWeapon());
    }

    private IEnumerator DelayedActions(float delay, Player nextPlayer, Player prevPlayer, CheckPoint checkPoint)
    {
        // Pausing is blocked for the whole animation delay and for 3 seconds after the switch.
        InGameGuiHandler.pauseBlocked = true;
        yield return new WaitForSeconds(delay);

        Debug.Log("varakozas utan");
        Actions(nextPlayer, prevPlayer, checkPoint);

        yield return new WaitForSeconds(3);
        InGameGuiHandler.pauseBlocked = false;
    }

    /// <summary>
    /// The parameters run prev before next, the reverse of DelayedActions; the cast at the end
    /// holds because SwitchPlayer calls this only when nextPlayer is a HumanPlayer.
    /// </summary>
    private IEnumerator DelayedEnabler(float delay, Player prevPlayer, Player nextPlayer, CheckPoint checkPoint)
    {
        float deltaTime = 0;
        // Each step advances by its own 0.02 s wait and blends the position from the exit point
        // toward spawnPosition. For example, a delay of 1 gives 50 steps, the last at 98% of the
        // way.
        while (deltaTime < delay)
        {
            yield return new WaitForSeconds(0.02f);
            nextPlayer.setPosition3D(new Vector3(prevPlayer.getExitPosition().transform.position.x * ((delay - deltaTime) / delay) + checkPoint.spawnPosition.transform.position.x * (deltaTime) / delay,
                                                 prevPlayer.getExitPosition().transform.position.y * ((delay - deltaTime) / delay) + checkPoint.spawnPosition.transform.position.y * (deltaTime) / delay,
                                                 prevPlayer.getExitPosition().transform.position.z * ((delay - deltaTime) / delay) + checkPoint.spawnPosition.transform.position.z * (deltaTime) / delay));

            deltaTime += 0.02f;
        }
        Debug.Log("varakozas utan");

        ((HumanPlayer)nextPlayer).setControl(true);
    }

    public void SwitchPlayer(Player nextPlayer, Player prevPlayer, CheckPoint checkPoint)
    {
        // The health of the previous player carries over to the next one.
        nextPlayer.setHP(prevPlayer.getHP());

        // When entering a sentry, vehicle or boat, the outgoing human plays its animation and the
        // switch waits for the returned length; when leaving one, the switch happens at once, and
        // the human glides from the exit to the spawn point before it regains control.
        if (prevPlayer is HumanPlayer && nextPlayer is SentryPlayer)
        {
            float delay = ((HumanPlayer)prevPlayer).playDelayerAnimation("hero_sentry_enter_01", nextPlayer.gameObject.transform.position);
            StartCoroutine(DelayedActions(delay, nextPlayer, prevPlayer, checkPoint));
        }
        else if (prevPlayer is SentryPlayer && nextPlayer is HumanPlayer)
        {
            Actions(nextPlayer, prevPlayer, checkPoint);
            float delay = ((HumanPlayer)nextPlayer).playDelayerAnimation("hero_sentry_quit_01", prevPlayer.gameObject.transform.position);
            StartCoroutine(DelayedEnabler(delay, prevPlayer, nextPlayer, checkPoint));
        }
        else if (prevPlayer is HumanPlayer && nextPlayer is VehiclePlayer)
        {
            float delay = ((HumanPlayer)prevPlayer).playDelayerAnimation("hero_enter_jeep_02", nextPlayer.gameObject.transform.position);
            StartCoroutine(DelayedActions(delay, nextPlayer, prevPlayer, checkPoint));
        }
        else if (prevPlayer is VehiclePlayer && nextPlayer is HumanPlayer)
        {
            Actions(nextPlayer, prevPlayer, checkPoint);
            float delay = ((HumanPlayer)nextPlayer).playDelayerAnimation("hero_quit_jeep_02", prevPlayer.gameObject.transform.position);
            StartCoroutine(DelayedEnabler(delay, prevPlayer, nextPlayer, checkPoint));
        }
        else if (prevPlayer is HumanPlayer && nextPlayer is BoatPlayer)
        {
            float delay = ((HumanPlayer)prevPlayer).playDelayerAnimation("hero_enter_boat_01", nextPlayer.gameObject.transform.position);
            StartCoroutine(DelayedActions(delay, nextPlayer, prevPlayer, checkPoint));
        }
        else if (prevPlayer is BoatPlayer && nextPlayer is HumanPlayer)
        {
            Actions(nextPlayer, prevPlayer, checkPoint);
            float delay = ((HumanPlayer)nextPlayer).playDelayerAnimation("hero_quit_jeep_02", prevPlayer.gameObject.transform.position);
            StartCoroutine(DelayedEnabler(delay, prevPlayer, nextPlayer, checkPoint));
        }
        else
        {
            // Any other pair of player types switches with no animation.
            Actions(nextPlayer, prevPlayer, checkPoint);
        }
    }

    private IEnumerator MissionComplete()
    {
        yield return new WaitForSeconds(4);

        InGameGuiHandler.missionCompleteActivate();
    }

    /// <summary>
    /// The loop stops before the last entry, so the guide is turned on for the checkpoint that
    /// follows the matched one; for example, a match at index 1 of 4 sets the guide on index 2, and
    /// a match on the last checkpoint or no match changes nothing.
    /// </summary>
    public void ManageGuide(GameObject checkPointObject)
    {
		int cp_id = -1;
        for (int i = 0; i < checkPoints.Length - 1; i++)
        {
            if (checkPoints[i].Equals(checkPointObject))
            {
                if (i < checkPoints.Length)
                {
                    cp_id = i + 1;
                }
            }
        }
        if (cp_id >= 0)
            checkPoints[cp_id].GetComponent<CheckPoint>().setGuide(true);
    }

    public void ReachCheckPoint(GameObject checkPointObject)
    {
        Debug.Log("ReachCheckPoint : " + checkPointObject.name);

        for (int idx = 0; idx < checkPoints.Length; idx++)
        {
            if (checkPoints[idx].Equals(checkPointObject))
            {
                // Compares against the previous checkpoint's player to decide between a full
                // switch and a plain setup.
                if (!players[idx].Equals(players[idx - 1]))
                {
                    Debug.Log("Player váltás! Checkpoint:" + idx);

                    SwitchPlayer(players[idx].GetComponent<Player>(),
                        players[idx - 1].GetComponent<Player>(),
                        checkPoints[idx].GetComponent<CheckPoint>());
                }
                else
                {
                    checkPoints[idx].GetComponent<CheckPoint>().setupPlayer(players[idx].GetComponent<Player>());
                }

                //objectives
                checkPoints[idx].GetComponent<CheckPoint>().setupObjectives();

                //mission complete!!!
                if (idx == checkPoints.Length - 1)
                {
                    StartCoroutine(MissionComplete());
                }
            }
        }

        // The reached effect plays only for checkpoints whose isTrigger is false.
        if (reachedEffectGO != null && !checkPointObject.GetComponent<CheckPoint>().isTrigger)
        {
            reachedEffectGO.transform.position = checkPointObject.transform.position;
            Tools.SetParticle(reachedEffectGO.transform, true);
        }
    }


    public void hideGuideIndicator()
    {
        if (guideIndicator != null)
        {
            // Moves the indicator to a fixed position instead of deactivating it.
            guideIndicator.transform.position = new Vector3(1100.0f, 1000f, 1100.0f);
        }
    }

    public void TriggerCurrCheckpoint()
    {
        // Triggers only the first active checkpoint, with a null argument, and then stops.
        for (int i = 0; i < checkPoints.Length; i++)
        {
            if (checkPoints[i].activeInHierarchy)
            {
                checkPoints[i].GetComponent<CheckPoint>().Trigger(null);
                break;
            }
        }
    }
	
}
