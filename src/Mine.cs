/*
 * A pooled mine that creates its own weapon instance for TeamB and an AI aimed at TeamAList on
 * Start. While used and in game, LateUpdate steps the AI each frame; once it is ready to shoot the
 * mine fires once, shows the mine tips and returns itself to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mine : Spawnable
{
    public GameObject weaponGameObject;
    Weapon weapon;

    public HumanAI.humanAIDifficult aiDifficult;
    HumanAI ai;

    void Start ()
    {
        GameObject weaponGameObjectInstance = (GameObject)Instantiate(weaponGameObject);
        weaponGameObjectInstance.name = weaponGameObject.name;
        weapon = weaponGameObjectInstance.GetComponent<Weapon>();
        weapon.init(weaponGameObjectInstance, gameObject, 0, Teams.TeamB, null);
        weapon.activate();
        ai = HumanAI.GetAI(aiDifficult, gameObject, weaponGameObjectInstance, Teams.TeamAList);
        
        gameObject.SetActive(false);
    }

    void ForceDestroy()
    {
        FreeSpawnable();
    }

    public override void FreeSpawnable()
    {
        // Moves the freed mine out of play; the int Random.Range gives a height from 1000 to 1999.
        gameObjectInstance.transform.position = new Vector3(1000f, 1000 + Random.Range(0, 1000), 1000f);
        base.FreeSpawnable();
    }

    void LateUpdate ()
    {
	    if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
	        if(getUsed())
            {
                ai.Update();
                if (ai.readyForShoot)
                {
                    weapon.shot(Vector3.zero);
                    InGameGuiHandler.setMineTips();
                    FreeSpawnable();
                }
	        }	
	    }
	}
}

/// <summary>
/// Sets shootRange 2, unprecise 0 and speed 0 on the base AI fields.
/// </summary>
public class MineAI_Easy : HumanAI
{
    public MineAI_Easy(GameObject gameObject, List<GameObject> enemyTeam)
        : base(gameObject, enemyTeam)
    {
        shootRange = 2f;
        unprecise = 0f;
        speed = 0f;
    }
}
