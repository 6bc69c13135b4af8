/*
 * Ends a run. After the base action, and only if the object is checked and active, it unlocks
 * achievements from the difficulty and the vegan_flag, and sets is_hc_available after difficulty
 * 3. It then saves settings, grants perks, queues the end cutscene, starts a new game and loads
 * the cutscene showcase scene.
 */
using UnityEngine;
using Daedalic.Dbtool.Client;

public class FinishGameObject : BaseInteractiveComponent {
	public override void action() {
		base.action();
		if (!isChecked || !isActive)
			return;

		AchievementsManager.getI.achievementUnlocked("achievement_6");

		DbObject settingsObj = (DbObject)DbManager.instance.fetch("settings")[0];
		if (settingsObj.getDataValue("difficulty") == "3") {
			settingsObj.setDataValue("is_hc_available", "True");
		}

		if (settingsObj.getDataValue("difficulty") == "4") {
			AchievementsManager.getI.achievementUnlocked("achievement_14");
		}

		if (DbManager.instance.getDataFromTable("achievement_vars", "name", "vegan_flag").getDataValue("value") == "True") {
			AchievementsManager.getI.achievementUnlocked("achievement_25");
		}

		// Settings are saved and flushed before beginNewGame runs and the scene changes.
		DbManager.instance.save(settingsObj);
		DbManager.instance.flush(Application.isPlaying);

		PerksManager.getI.getNewPerks();

		CutscenesManager.getI.cutsceneForShow = CutscenesManager.getI.getCurrentCutscene();
		CutscenesManager.getI.isEnd = true;
		CutscenesManager.getI.isShowcaseMode = false;

		SavesManager.getI.beginNewGame();

		Application.LoadLevel("load_cutscenes_showcase_scene");
	}
}
