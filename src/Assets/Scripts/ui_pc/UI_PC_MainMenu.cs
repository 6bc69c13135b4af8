/*
 * Runs the main menu: the buttons open the difficulty, cutscenes, prefs and perks submenus one at
 * a time, and each submenu returns through back. Continue appears only when a run exists. A
 * confirmed difficulty starts the opening cutscene scene, and perks lets the player pick the
 * active and passive perk from the unlocked ones.
 */
using UnityEngine;
using System.Collections;

public class UI_PC_MainMenu : MonoBehaviour {//put in scene main_menu

	void Start() {
		button("new_game").OnClick += () => show("difficulty_menu");
		button("cutscenes").OnClick += () => show("cutscenes_menu");
		button("prefs").OnClick += () => show("prefs_menu");
		button("perks").OnClick += showPerks;
		button("continue").OnClick += continueGame;
		button("continue").gameObject.SetActive(isRunExists());

		transform.FindChild("difficulty_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onYes_evnt += startNewGame;
		transform.FindChild("difficulty_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onNo_evnt += back;
		transform.FindChild("cutscenes_menu").GetComponent<UI_PC_CutscenesMenu>().onBack_evnt += back;
		transform.FindChild("prefs_menu").GetComponent<UI_PC_PrefsMenu>().onClose_evnt += back;
		transform.FindChild("perks_menu").FindChild("close").GetComponent<tk2dUIItem>().OnClick += () => back();
		// Starts with only the buttons showing.
		back();
	}

	tk2dUIItem button(string buttonName) {
		return transform.FindChild("buttons").FindChild(buttonName).GetComponent<tk2dUIItem>();
	}

	bool isRunExists() {
		// More than one floors row counts as a run in progress.
		return DbManager.instance.fetch("floors").Count > 1;
	}

	void show(string menuName) {
		transform.FindChild("buttons").gameObject.SetActive(false);
		transform.FindChild(menuName).gameObject.SetActive(true);
	}

	/// <summary>
	/// The optional argument lets this match the submenus' events, which pass the menu; every
	/// submenu is hidden whatever is passed.
	/// </summary>
	void back(MonoBehaviour menu = null) {
		transform.FindChild("difficulty_menu").gameObject.SetActive(false);
		transform.FindChild("cutscenes_menu").gameObject.SetActive(false);
		transform.FindChild("prefs_menu").gameObject.SetActive(false);
		transform.FindChild("perks_menu").gameObject.SetActive(false);
		transform.FindChild("buttons").gameObject.SetActive(true);
	}

	//the unlocked perks, as copies of the item "perk" showing the perk's sprite; the chosen active and passive ones marked
	void showPerks() {
		show("perks_menu");
		Transform list = transform.FindChild("perks_menu").FindChild("perks");
		GameObject perk = list.FindChild("perk").gameObject;
		// The template stays hidden and is only cloned; earlier clones are destroyed, so each call
		// rebuilds the list.
		perk.SetActive(false);
		foreach (Transform item in list) {
			if (item.gameObject != perk) {
				Destroy(item.gameObject);
			}
		}
		DbManager.instance.addEqualCriteria("is_unlocked", "True");
		ArrayList perks = DbManager.instance.fetch("perks");
		for (int i = 0; i < perks.Count; i++) {
			DbObject data = perks[i] as DbObject;
			GameObject item = Instantiate(perk) as GameObject;
			item.name = data.getDataValue("name");
			item.transform.parent = list;
			// One row with items 57 units apart: the third perk sits at x 114.
			item.transform.localPosition = new Vector3(i * 57, 0);
			item.GetComponent<tk2dSprite>().SetSprite(item.name);
			item.transform.FindChild("chosen").gameObject.SetActive(item.name == SettingsManager.getI.activePerk || item.name == SettingsManager.getI.passivePerk);
			// data is declared inside the loop body, so each click handler keeps its own perk.
			item.GetComponent<tk2dUIItem>().OnClick += () => choosePerk(data);
			item.SetActive(true);
		}
	}

	void choosePerk(DbObject perk) {
		if (perk.getDataValue("type") == "active") {
			SettingsManager.getI.activePerk = perk.getDataValue("name");
		} else {
			SettingsManager.getI.passivePerk = perk.getDataValue("name");
		}
		// Rebuilt so the chosen markers follow the new choice.
		showPerks();
	}

	void startNewGame(UI_PC_DifficultyLevelMenu menu) {
		CutscenesManager.getI.unlockCutscene("start_1");
		// Opens start_1 as a story cutscene rather than from the showcase, then loads its scene.
		CutscenesManager.getI.cutsceneForShow = "start_1";
		CutscenesManager.getI.isShowcaseMode = false;
		CutscenesManager.getI.isEnd = false;
		Application.LoadLevel("load_cutscenes_showcase_scene");
	}

	void continueGame() {
		Application.LoadLevel("load_house_scene");
	}
}
