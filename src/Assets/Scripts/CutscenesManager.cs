/*
 * Tracks cutscene state in the database table "cutscenes" using string flags: "is_current" marks
 * the selected cutscene and "is_unlocked" marks seen ones. setCurrentCutscene sets "True" on
 * matching names and "False" on all others, so getCurrentCutscene can look up the "True" row.
 * unlockCutscene stores the good ending "end_4" on the "end_3" row as "Truely", a value that
 * ordinary unlocks never downgrade.
 */
using System.Collections;
using UnityEngine;

public class CutscenesManager : MonoBehaviour
{
    private static CutscenesManager mgr = new CutscenesManager();
    public static CutscenesManager getI
    {
        get
        {
            return mgr;
        }
    }
    
    public bool isShowcaseMode;
    public bool isEnd = false;
    public string cutsceneForShow = "end_1";

    public void setCurrentCutscene(string cutsceneName)
    {
        // Every row is rewritten and saved, including the non-matching ones.
        ArrayList cutscenesData = DbManager.instance.fetch("cutscenes");
        for (int i = 0; i < cutscenesData.Count; i++)
        {
            DbObject cutsceneData = cutscenesData[i] as DbObject;
            if (cutsceneData.getDataValue("name") == cutsceneName)
            {
                cutsceneData.setDataValue("is_current", "True");
            }
            else
            {
                cutsceneData.setDataValue("is_current", "False");
            }
			DbManager.instance.save(cutsceneData);
        }
    }

    /**Set the status "cut scene was shown" for the specified cutscene*/
    public void unlockCutscene (string cutsceneName)
    {
        // Example: unlockCutscene("end_4") writes "Truely" on end_3, and a later
        // unlockCutscene("end_3") leaves it alone. Calling "end_3" first writes "True", which
        // "end_4" then upgrades.
        bool isGoodEnd = cutsceneName == "end_4";
        if (cutsceneName == "end_4")
        {
            cutsceneName = "end_3";
        }
        ArrayList cutscenesData = DbManager.instance.fetch("cutscenes");
        for (int i = 0; i < cutscenesData.Count; i++)
        {
            DbObject cutsceneData = cutscenesData[i] as DbObject;
            if (cutsceneData.getDataValue("name") == cutsceneName)
            {
                if (isGoodEnd)
                {
                    cutsceneData.setDataValue("is_unlocked", "Truely");
                }
                else if (cutsceneData.getDataValue("is_unlocked") != "Truely")
                {
                    cutsceneData.setDataValue("is_unlocked", "True");
                }
            }
			DbManager.instance.save(cutsceneData);
        }
    }
    
    public string getCurrentCutscene()
    {
        // Relies on setCurrentCutscene having marked a row with is_current "True".
        return DbManager.instance.getDataFromTable("cutscenes", "is_current", "True").getDataValue("name");
    }
}
