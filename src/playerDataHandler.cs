/*
 * Saves and restores one scene's progress in PlayerPrefs under keys prefixed with the scene name:
 * the checkpoint reached, the bullets of weapon slots 0 to 2, and the score. Load builds the
 * player from the checkpoint handler and then applies the saved values on top; Save writes them,
 * and Reset blanks the date key that marks a save as present.
 */
using UnityEngine;

public class PlayerDataHandler
{
    private WorldProperty worldProperty;
    private string sceneUniqueName;

    public PlayerDataHandler(WorldProperty worldProperty)
    {
        this.worldProperty = worldProperty;
        // Each scene gets its own save slot; a scene named Stage1 stores its score under
        // Stage1_Score.
        sceneUniqueName = worldProperty.SceneName + "_";
    }
    
    //この人のセーブファイルがあるか？
    public bool CheckSavedData()
    {
        // A save counts as present only when the date key is non-empty; PlayerPrefs returns an
        // empty string for a missing key.
        string dataTime = PlayerPrefs.GetString(sceneUniqueName + "ModifyDate");

        if (dataTime == null) {
            return false;
        }

        if (dataTime.Length == 0) {
            return false;
        }

        return true;
    }

    //ロード
    public Player Load()
    {
        int checkPointIdx = 0;
        Vector3 position = Vector3.zero;

        // Without a save, play starts at checkpoint 0 with the score zeroed.
        if (CheckSavedData())
        {
            string dataTime = PlayerPrefs.GetString(sceneUniqueName + "ModifyDate");
            Debug.Log("PlayerDataHandler.Load->" + sceneUniqueName + "(" + dataTime + ")");
            checkPointIdx = PlayerPrefs.GetInt(sceneUniqueName + "CheckPointReached");
            Debug.Log("PlayerDataHandler.Load->StartCheckPoint:" + checkPointIdx);
        } else {
            Debug.Log("PlayerDataHandler.Load->" + sceneUniqueName + ".defaultData");
            checkPointIdx = 0;
			World.accountScore = 0;
        }

        position = World.checkPointHandler.GetPos(checkPointIdx);
        Player player = World.checkPointHandler.getPlayerScript(checkPointIdx);

        InGameGuiHandler.setCurrentPlayer(player);

        player.setPosition(new Vector2(position.x, position.z));
        CheckPoint cp = World.checkPointHandler.getCheckPoint(checkPointIdx);
        InGameGuiHandler.findPlayerStatus(player);
        //ここでチェックポイントからPlayerをセットアップする。
        cp.setupPlayer(player);

        cp.setupObjectives();
        
        // Saved ammo and score are applied after the checkpoint setup, so they come after anything
        // that setup assigns.
        if (CheckSavedData())
        {
            Debug.Log("Load saved data:" + PlayerPrefs.GetInt(sceneUniqueName + "Weapon0Bullet"));
            player.setWeaponBullet(0, PlayerPrefs.GetInt(sceneUniqueName + "Weapon0Bullet"));
            player.setWeaponBullet(1, PlayerPrefs.GetInt(sceneUniqueName + "Weapon1Bullet"));
            player.setWeaponBullet(2, PlayerPrefs.GetInt(sceneUniqueName + "Weapon2Bullet"));
            World.accountScore = PlayerPrefs.GetInt(sceneUniqueName + "Score");
        }

        // Weapon 0 is equipped before activation, so activatePlayer finds a current weapon already
        // set.
        player.setCurrentWeapon(0);

        player.activatePlayer(null);

        World.checkPointHandler.HideCheckPoints(checkPointIdx);

        InGameGuiHandler.showPlayerControlls(player);
        InGameGuiHandler.ResetIcons(player, 0);
        InGameGuiHandler.setScore(World.accountScore);

        return player;
    }

    //セーブ
    //状態を維持するのに何が必要だろう？
    //・X,Y,Z
    //・装備武器
    //・弾数
    public void Save(Player player, int checkPointIdx)
    {
        Debug.Log("PlayerDataHandler.Save->" + checkPointIdx);

        // The timestamp only marks the save as present for CheckSavedData; the score is rounded to
        // an int, so 1234.6 is stored as 1235.
        PlayerPrefs.SetString(sceneUniqueName + "ModifyDate", System.DateTime.Now.ToString());
        PlayerPrefs.SetInt(sceneUniqueName + "CheckPointReached", checkPointIdx);
        PlayerPrefs.SetInt(sceneUniqueName + "Weapon0Bullet", player.getWeaponBullet(0));
        PlayerPrefs.SetInt(sceneUniqueName + "Weapon1Bullet", player.getWeaponBullet(1));
        PlayerPrefs.SetInt(sceneUniqueName + "Weapon2Bullet", player.getWeaponBullet(2));
        PlayerPrefs.SetInt(sceneUniqueName + "Score", Mathf.RoundToInt(World.accountScore));
        World.checkPointHandler.HideCheckPoints(checkPointIdx);
    }

    public void Reset()
    {
        // Only the date key is blanked; the other keys remain, but Load ignores them once
        // CheckSavedData returns false.
        PlayerPrefs.SetString(sceneUniqueName + "ModifyDate", string.Empty);
    }
}
