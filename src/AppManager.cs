/*
 * Holds process-wide static settings: a reset-saved-data flag that starts set and is read and
 * written through accessors, plus default values for the public user id, name and rank.
 */
using UnityEngine;

public static class AppManager
{    
    private static bool resetSavedData = true;
    private static bool godMode = false;
    public static string user_id = "PC_0";
    public static string user_name = "NoName";
    public static int rank = 1;

    public static void ResetSavedData()
    {
        AppManager.resetSavedData = true;
    }

    public static bool GetResetSavedDataFlag()
    {
        return AppManager.resetSavedData;
    }

    public static void SetResetSavedDataFlag(bool flag)
    {
        AppManager.resetSavedData = flag;
    }

    public static bool isGodMode()
    {
        return godMode;
    }   
}
