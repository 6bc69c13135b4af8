/*
 * Menu for replaying unlocked cutscenes. On start, each of the five buttons is enabled or locked
 * from the "cutscenes" table. A click stores the button's name as the cutscene to show, turns on
 * showcase mode and loads the showcase scene. Close and Escape raise onBack_evnt for the listener.
 */
using UnityEngine;

public class UI_PC_CutscenesMenu : MonoBehaviour {//put in Display/CutscenesMenu
    public event System.Action<UI_PC_CutscenesMenu> onBack_evnt;

    public tk2dUIItem closeButton;
    public tk2dUIItem startOne;
    public tk2dUIItem endOne;
    public tk2dUIItem endTwo;
	public tk2dUIItem endThree;
	public tk2dUIItem endFour;
    
    void Start() {
        closeButton.OnUp 		+= close;
        startOne.OnUpUIItem 	+= onCutsceneButtonClicked;
        endOne.OnUpUIItem	 	+= onCutsceneButtonClicked;
        endTwo.OnUpUIItem 		+= onCutsceneButtonClicked;
		endThree.OnUpUIItem		+= onCutsceneButtonClicked;
		endFour.OnUpUIItem		+= onCutsceneButtonClicked;
		refresh();
    }

    private void refresh() {
		setCutsceneEnabled(startOne, DbManager.instance.getDataFromTable("cutscenes", "name", "start_1").getDataValue("is_unlocked") == "True");
		setCutsceneEnabled(endOne, DbManager.instance.getDataFromTable("cutscenes", "name", "end_1").getDataValue("is_unlocked") == "True");
		setCutsceneEnabled(endTwo, DbManager.instance.getDataFromTable("cutscenes", "name", "end_2").getDataValue("is_unlocked") == "True");
		// Both the third and fourth endings read the end_3 row. The value "Truely" unlocks both
		// buttons, because it contains "True", while "True" unlocks only the third.
		setCutsceneEnabled(endThree, DbManager.instance.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked").Contains("True"));
		setCutsceneEnabled(endFour, DbManager.instance.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked") == "Truely");
    }

    void onCutsceneButtonClicked(tk2dUIItem itemClicked) {
        //show cutscene
        CutscenesManager.getI.cutsceneForShow = itemClicked.name;
        CutscenesManager.getI.isShowcaseMode = true;
        Application.LoadLevelAsync("load_cutscenes_showcase_scene");
    }

    void close() {
        if(onBack_evnt != null) {
            onBack_evnt(this);
        }
    }

	/// <summary>
	/// A locked button loses its collider, so it takes no clicks, and shows the lock in place of
	/// the icon.
	/// </summary>
	void setCutsceneEnabled(tk2dUIItem cutscene, bool isAvailable) {
		cutscene.GetComponent<BoxCollider>().enabled = isAvailable;
		cutscene.transform.FindChild("icon").gameObject.SetActive(isAvailable);
		cutscene.transform.FindChild("locked").gameObject.SetActive(!isAvailable);
	}

    void OnGUI() {
        Event arguments = Event.current;
        
        if(arguments.type == EventType.KeyDown) {
            if(arguments.keyCode == KeyCode.Escape) {
                close();
            }
        }
    }
}
