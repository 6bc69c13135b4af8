/*
 * Triggers the secret ending: on floor_-7 only, clicking unlocks achievements based on difficulty
 * and a vegan flag. It flushes the database, grants perks and starts a new game. Then it loads the
 * cutscene scene with "end_4" and the end flag set.
 */
using Daedalic.Dbtool.Client;
using UnityEngine;

public class SuperSecretEndingItem : BaseInteractiveComponent
{
	public override void action()
	{
		// Only on floor_-7; elsewhere a click does nothing, and base.action is never called.
		if (Character.getInstance().model.floor_name != "floor_-7")
		{
			return;
		}
		DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
		// Difficulty is compared as the string "4".
		if (settings.getDataValue("difficulty") == "4")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_14");
		}
		if (DbManager.instance.getDataFromTable("achievement_vars", "name", "vegan_flag").getDataValue("value") == "True")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_25");
		}
		DbManager.instance.save(settings);
		// Data is saved and flushed before beginNewGame runs.
		DbManager.instance.flush(Application.isPlaying);
		PerksManager.getI.getNewPerks();
		CutscenesManager.getI.cutsceneForShow = "end_4";
		CutscenesManager.getI.isEnd = true;
		CutscenesManager.getI.isShowcaseMode = false;
		SavesManager.getI.beginNewGame();
		Application.LoadLevel("load_cutscenes_showcase_scene");
		// Runs after LoadLevel is called, since the call does not end this method.
		PlayerPrefs.SetString("doctor_wear_taked", "False");
	}
}
