/*
 * Sets up the death screen once on Start. New perk sprites are laid out in a centred row. The
 * floor reached is shown, and the persistent death counter and floor-based achievements are
 * updated. Finally a new game is begun, so the save is reset before the player returns to the main
 * menu.
 */
using UnityEngine;
using System.Collections;

public class UI_PC_DeathMenu : MonoBehaviour {
	public tk2dUIItem toMainMenuButton;
	public tk2dTextMesh floor;
	public GameObject perk;
	public GameObject newPerksText;
	public Transform perksContainer;

	void Start() {
		toMainMenuButton.OnUp += toMainMenu;
		
		ArrayList newPerks = PerksManager.getI.getNewPerks();
		ArrayList perkObjects = new ArrayList();
		for(int i = 0; i < newPerks.Count; i++) {
			DbObject newPerk = newPerks[i] as DbObject;
			
			GameObject perkObject = Instantiate(perk) as GameObject;
			perkObject.transform.parent = perk.transform.parent;
			perkObject.transform.position = perk.transform.position;
			// Perk copies are spaced 57 units apart. The container is then shifted left by half
			// the row width using integer division; for example, 3 perks shift it by -57.
			perkObject.transform.position += new Vector3(i*57, 0);
			
			perkObject.GetComponent<tk2dSprite>().SetSprite(newPerk.getDataValue("name"));
			
			perkObjects.Add(perkObject);
		}
		
		perksContainer.position += new Vector3(-(perkObjects.Count - 1)*57/2, 0);
		Destroy(perk);
		if(perkObjects.Count == 0) {
			Destroy(newPerksText);
		}
		
		
        DbObject character = DbManager.instance.fetch("character")[0] as DbObject;
        if (character.getDataValue("floor_name") == "Home")
        {
			floor.text = "100";
		}
		else {
			// Home is shown as floor 100. Any other floor name has its first six characters
			// dropped, and the remainder must parse as an integer for the check below.
			floor.text = character.getDataValue("floor_name").Substring(6);
		}
		
		if(System.Convert.ToInt32(floor.text) < 10) {
			AchievementsManager.getI.achievementUnlocked("achievement_36");
		}
		
		DbObject achievement_vars = DbManager.instance.getDataFromTable("achievement_vars", "name", "death_count");
		int value = System.Convert.ToInt32(achievement_vars.getDataValue("value"));
		value++;
		// The counter is raised before these checks, so achievement_19 unlocks on the first death,
		// achievement_40 from the twentieth and achievement_46 from the hundredth.
		if(value >= 1) {
			AchievementsManager.getI.achievementUnlocked("achievement_19");
		}
		if(value >= 20) {
			AchievementsManager.getI.achievementUnlocked("achievement_40");
		}
		if(value >= 100) {
			AchievementsManager.getI.achievementUnlocked("achievement_46");
		}
		achievement_vars.setDataValue("value", value.ToString());
		DbManager.instance.save(achievement_vars);
		
		floor.Commit();
		
		SavesManager.getI.beginNewGame();
	}
	
	void toMainMenu() {
		Application.LoadLevelAsync("load_main_menu_scene");
	}
}
