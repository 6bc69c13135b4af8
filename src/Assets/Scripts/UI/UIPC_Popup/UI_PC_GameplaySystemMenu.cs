/*
 * Runs the in-game pause menu: music and sound toggles, a markers checkbox, resume, a speed
 * switcher and a return to the main menu. Settings are written straight to SettingsManager and
 * announced through notifications. refresh rebuilds the labels and the checkbox from those
 * settings. Escape and resume both post hideSystemMenu for an owner to act on.
 */
using UnityEngine;

public class UI_PC_GameplaySystemMenu : MonoBehaviour {

	public tk2dTextMesh musicTxt;
	public tk2dTextMesh soundsTxt;
	public tk2dUIItem musicBtn;
	public tk2dUIItem soundsBtn;
	public tk2dUIItem resumeButton;
	public tk2dUIItem toMainMenuButton;
	public tk2dUIToggleControl markersCheckbox;
	public bool toShowMarkers;
	
	// Use this for initialization
	void Start () {
		this.resumeButton.OnUp += resume;
		this.toMainMenuButton.OnUp += toMainMenu;
		this.markersCheckbox.OnToggle += onMarkersChanged;

		this.musicBtn.OnUp += switchMusic;
		this.soundsBtn.OnUp += switchSounds;
		correctUI();
		refresh();
	}

    public void InitializeSpeed()
    {
        Transform parent = this.transform.FindChild("speed_switcher");
        // Does nothing when no speed_switcher child exists.
        if (parent != null)
        { 
            parent.GetComponent<UI_PC_SpeedSwitcher>().Initialize();
        }
    }

	// На меняем виды на кону при любом разрешении экрана
	void correctUI(){
		// Moves the menu onto the camera's middle_center anchor while keeping its own z depth.
		Vector3 v = tk2dCamera.inst.transform.FindChild("middle_center").position;
		this.transform.position = new Vector3(v.x, v.y, this.transform.position.z);
	}

	void OnEnable()
	{
		// The speed switcher is hidden while the character is near an enemy.
		this.transform.FindChild("speed_switcher").gameObject.SetActive(!Character.getInstance().isNearEnemy);		
	}
	
	void OnGUI(){
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape){
			this.Invoke("resume",0.1f);
		}
	}

	void resume(){
		NotificationCenter.getI.postNotification("hideSystemMenu",this);
	}

	void switchMusic()
	{
        // Only 100 counts as on, so any other level, such as 50, toggles to 100.
        SettingsManager.getI.musicLevel = (SettingsManager.getI.musicLevel == 100) ? 0 : 100;
		NotificationCenter.getI.postNotification ("updateSoundManager",this);
		refresh ();
	}

	void switchSounds()
	{
		SettingsManager.getI.soundsLevel = (SettingsManager.getI.soundsLevel == 100) ? 0 : 100;
		NotificationCenter.getI.postNotification("updateSoundManager",this);
		refresh ();
	}

	void refresh()
	{
		
		string musicStr = LanguageManager.Instance.GetTextValue("Music");
		musicStr += ": ";
		musicStr += (SettingsManager.getI.musicLevel == 100)? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");
		this.musicTxt.text = musicStr;
		this.musicTxt.Commit();
		
		string soundsStr = LanguageManager.Instance.GetTextValue("Sounds");
		soundsStr += ": ";
		soundsStr += (SettingsManager.getI.soundsLevel == 100)? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");
		this.soundsTxt.text = soundsStr;
		this.soundsTxt.Commit();

		markersCheckbox.IsOn = SettingsManager.getI.markers;
	}

	void onMarkersChanged(tk2dUIToggleButton toogleButton){
		SettingsManager.getI.markers = markersCheckbox.IsOn;
		// Kept on this component so listeners given this as the notification sender can read the
		// new value.
		this.toShowMarkers = markersCheckbox.IsOn;
		NotificationCenter.getI.postNotification("uiShowMarkersChanged",this);
	}
	
	void toMainMenu()
	{
		// Controls are hidden so nothing can be pressed while the main-menu scene loads
		// asynchronously.
		this.musicBtn.gameObject.SetActive(false);
		this.soundsBtn.gameObject.SetActive(false);
		this.resumeButton.gameObject.SetActive(false);
		this.toMainMenuButton.gameObject.SetActive(false);
		this.markersCheckbox.gameObject.SetActive(false);
		this.transform.FindChild("speed_switcher").gameObject.SetActive(false);
		
		Application.LoadLevelAsync("load_main_menu_scene");
	}
}
