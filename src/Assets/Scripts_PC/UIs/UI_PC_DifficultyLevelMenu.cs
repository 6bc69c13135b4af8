/*
 * Difficulty picker shown before a new game. Start wires the level buttons and wires the hardcore
 * button only when settings mark it available. A level click passes the level name to SavesManager
 * and raises onYes_evnt. Close or Escape raises onNo_evnt. The tutorial toggle flips the saved
 * "tutorial" setting and relabels its button in the current language.
 */
using UnityEngine;

public class UI_PC_DifficultyLevelMenu : MonoBehaviour {
	public event System.Action<UI_PC_DifficultyLevelMenu> onYes_evnt;
	public event System.Action<UI_PC_DifficultyLevelMenu> onNo_evnt;	

    public tk2dUIItem levelEasyButton;
    public tk2dUIItem levelNormalButton;
    public tk2dUIItem levelHardButton;
    public tk2dUIItem levelHardcoreButton;

    public tk2dUIItem closeButton;
    public tk2dUIItem tutorialCheckbox;

    bool isHardcoreEnable = false;

    public string selectedDifficultyLevel = string.Empty;

    void Start() {
		DbObject settings = DbManager.instance.fetch("settings")[0] as DbObject;
		isHardcoreEnable = settings.getDataValue("is_hc_available") == "True";
		// An unavailable hardcore button gets no handler and is drawn at 30% alpha, so it looks
		// disabled and does nothing.
		if(isHardcoreEnable) {
			levelHardcoreButton.OnUpUIItem += onLevelButtonUp;
			levelHardcoreButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().color = new Color(201 / 255f, 195 / 255f, 162 / 255f, 1f);
		} else {
			levelHardcoreButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().color = new Color(201 / 255f, 195 / 255f, 162 / 255f, 0.3f);
		}
			
		levelHardcoreButton.transform.FindChild("text").GetComponent<tk2dTextMesh>().Commit();

        levelEasyButton.OnUpUIItem 		+= onLevelButtonUp;
        levelNormalButton.OnUpUIItem 	+= onLevelButtonUp;
        levelHardButton.OnUpUIItem 		+= onLevelButtonUp;
        
        closeButton.OnUp 				+= close;

		string tutorState = settings.getDataValue("tutorial") == "True" ? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");

		tutorialCheckbox.transform.FindChild("text").GetComponent<tk2dTextMesh>().text = LanguageManager.Instance.GetTextValue("Tutorial") + ": " + tutorState;
		tutorialCheckbox.transform.FindChild("text").GetComponent<tk2dTextMesh>().Commit();
        tutorialCheckbox.OnUp += onTutorialSwitch;
    }

    void onLevelButtonUp(tk2dUIItem item) {
		Debug.Log(item.name);
        // The level is the button's name after its first six characters, so the button names carry
        // the level value.
        selectedDifficultyLevel = item.name.Substring(6);
        SavesManager.getI.difficultyLevelChanged(selectedDifficultyLevel);
        if(onYes_evnt != null) {
            onYes_evnt(this);
        }
    }

    void close() {
        if(onNo_evnt != null) {
            onNo_evnt(this);
        }
    }

	void onTutorialSwitch() {
		DbObject settings		= DbManager.instance.fetch("settings")[0] as DbObject;
		// Flips the stored value; anything but "True" becomes True. bool.ToString then saves it as
		// "True" or "False".
		bool isTutorial 		= settings.getDataValue("tutorial") != "True";
		
		settings.setDataValue("tutorial", isTutorial.ToString());
		
		DbManager.instance.save(settings);
		
		string tutorState = settings.getDataValue("tutorial") == "True" ? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");
		
		tutorialCheckbox.transform.FindChild("text").GetComponent<tk2dTextMesh>().text = LanguageManager.Instance.GetTextValue("Tutorial") + ": " + tutorState;
		tutorialCheckbox.transform.FindChild("text").GetComponent<tk2dTextMesh>().Commit();
	}
	
	/// <summary>
	/// Escape acts like the close button and raises onNo_evnt.
	/// </summary>
	void OnGUI() {
        Event arguments = Event.current;
        
        if(arguments.type == EventType.KeyDown) {
            if(arguments.keyCode == KeyCode.Escape) {
                close();
            }
        }
    }
}
