/*
 * Holds per-level settings on the level's GameObject: scene and objective names, world type, star
 * time limits, credit rewards, and the per-difficulty HP, damage and score multipliers that
 * World's static getters return. Arena worlds use the custom set.
 */
using UnityEngine;

public class WorldProperty : MonoBehaviour
{
    public string SceneName;
    public string ObjectiveFileName;
    public enum WorldType
    {
        Normal,
        Arena,
    }
    public WorldType worldType;
    public float oneStarTimeLength = 240f;
    public float twoStarTimeLength = 120f;
    public float threeStarTimeLength = 60f;

    public int bronzeCredit = 100;
    public int silverCredit = 150;
    public int goldCredit = 300;

    public float creditDivider = 10f;

    public int firstWinBonus = 500;

    //// HP multiplier

    public float easyHPMultiplier = 1f;
    public float easyDamageMultiplier = 1f;
    public float easyScoreMultiplier = 1f;
    
    public float normalHPMultiplier = 1f;
    public float normalDamageMultiplier = 1f;
    public float normalScoreMultiplier = 1f;
    
    public float hardHPMultiplier = 1f;
    public float hardDamageMultiplier = 1f;
    public float hardScoreMultiplier = 1f;
    
    public float brutalHPMultiplier = 1f;
    public float brutalDamageMultiplier = 1f;
    public float brutalScoreMultiplier = 1f;

    public float customHPMultiplier = 1f;
    public float customDamageMultiplier = 1f;
    public float customScoreMultiplier = 1f;

    public string headType = "HeadType1";

    void Start()
    {
        // Recomputes World's stick centers from World.scaledScreenSize when this component starts.
        World.refreshJoyPositions();
    }
};
