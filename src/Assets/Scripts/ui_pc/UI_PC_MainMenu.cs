using UnityEngine;

public class UI_PC_MainMenu : MonoBehaviour {//put in scene main_menu

	void Start() {
		button("new_game").OnClick += () => show("difficulty_menu");
		button("cutscenes").OnClick += () => show("cutscenes_menu");
		button("prefs").OnClick += () => show("prefs_menu");
		button("continue").OnClick += continueGame;
		button("continue").gameObject.SetActive(isRunExists());

		transform.FindChild("difficulty_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onYes_evnt += startNewGame;
		transform.FindChild("difficulty_menu").GetComponent<UI_PC_DifficultyLevelMenu>().onNo_evnt += back;
		transform.FindChild("cutscenes_menu").GetComponent<UI_PC_CutscenesMenu>().onBack_evnt += back;
		transform.FindChild("prefs_menu").GetComponent<UI_PC_PrefsMenu>().onClose_evnt += back;
		back();
	}

	tk2dUIItem button(string buttonName) {
		return transform.FindChild("buttons").FindChild(buttonName).GetComponent<tk2dUIItem>();
	}

	bool isRunExists() {
		return DbManager.instance.fetch("floors").Count > 1;
	}

	void show(string menuName) {
		transform.FindChild("buttons").gameObject.SetActive(false);
		transform.FindChild(menuName).gameObject.SetActive(true);
	}

	void back(MonoBehaviour menu = null) {
		transform.FindChild("difficulty_menu").gameObject.SetActive(false);
		transform.FindChild("cutscenes_menu").gameObject.SetActive(false);
		transform.FindChild("prefs_menu").gameObject.SetActive(false);
		transform.FindChild("buttons").gameObject.SetActive(true);
	}

	void startNewGame(UI_PC_DifficultyLevelMenu menu) {
		CutscenesManager.getI.unlockCutscene("start_1");
		CutscenesManager.getI.cutsceneForShow = "start_1";
		CutscenesManager.getI.isShowcaseMode = false;
		CutscenesManager.getI.isEnd = false;
		Application.LoadLevel("load_cutscenes_showcase_scene");
	}

	void continueGame() {
		Application.LoadLevel("load_house_scene");
	}
}
