/*
 * Preferences panel with music and sound toggles, a markers checkbox and a close button. Each
 * toggle flips its level between 100 and 0 in SettingsManager, posts "updateSoundManager" so
 * listeners can apply it, and relabels both buttons. refresh also runs on each language change,
 * and OnDestroy drops that subscription.
 */
using UnityEngine;
using System;

public class UI_PC_PrefsMenu : MonoBehaviour {
	
	public tk2dTextMesh musicTxt;
	public tk2dTextMesh soundsTxt;
	
	public tk2dUIItem musicBtn;
	public tk2dUIItem soundsBtn;
	
	public tk2dUIItem closeButton;

	public tk2dUIToggleControl markersCheckbox;

	public event Action<UI_PC_PrefsMenu> onClose_evnt;

	void Start () {
		musicBtn.OnUp += switchMusic;
		soundsBtn.OnUp += switchSounds;
		// The checkbox is set from settings before OnToggle is attached, so onMarkersChanged does
		// not run for this initial value.
		markersCheckbox.IsOn = SettingsManager.getI.markers;
		markersCheckbox.OnToggle += onMarkersChanged;
		closeButton.OnUp += close;

		refresh();
		NotificationCenter.getI.postNotification("updateSoundManager", this);
		LanguageManager.Instance.OnChangeLanguage += new ChangeLanguageEventHandler(refresh);
	}

	void switchMusic () {
		// Any level other than 100 counts as off. For example, 50 is labelled "off" and a click
		// sets it to 100.
		SettingsManager.getI.musicLevel = SettingsManager.getI.musicLevel == 100 ? 0 : 100;
		NotificationCenter.getI.postNotification("updateSoundManager", this);
		refresh();
	}

	void switchSounds () {
		SettingsManager.getI.soundsLevel = SettingsManager.getI.soundsLevel == 100 ? 0 : 100;
		NotificationCenter.getI.postNotification("updateSoundManager", this);
		refresh();
	}

	void refresh (LanguageManager lm = null) {
		string text = LanguageManager.Instance.GetTextValue("Music");
		text += ": ";
		text += SettingsManager.getI.musicLevel == 100 ? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");
		musicTxt.text = text;
		musicTxt.Commit();

		text = LanguageManager.Instance.GetTextValue("Sounds");
		text += ": ";
		text += SettingsManager.getI.soundsLevel == 100 ? LanguageManager.Instance.GetTextValue("on") : LanguageManager.Instance.GetTextValue("off");
		soundsTxt.text = text;
		soundsTxt.Commit();
	}

	void onMarkersChanged (tk2dUIToggleButton toogleButton) {
		SettingsManager.getI.markers = markersCheckbox.IsOn;
	}

	/// <summary>
	/// Only raises onClose_evnt with this panel; hiding or destroying it is up to subscribers.
	/// Escape in OnGUI takes the same path.
	/// </summary>
	void close () {
		if (onClose_evnt != null) {
			onClose_evnt(this);
		}
	}

	void OnDestroy() {
		// A new delegate built from the same method on this instance compares equal to the one
		// added in Start, so this removes that subscription.
		LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(refresh);
	}

	void OnGUI () {
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape) {
			close();
		}
	}
}
