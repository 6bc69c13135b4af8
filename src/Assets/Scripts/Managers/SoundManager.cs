using UnityEngine;

//put in every scene with the music and sounds switches (main_menu, load_house_scene): hands their levels to Master Audio
public class SoundManager : MonoBehaviour {

	void Start() {
		NotificationCenter.getI.addCallback("updateSoundManager", refresh);
		refresh();
	}

	void refresh(Object sender_in = null) {
		MasterAudio.MasterVolumeLevel = SettingsManager.getI.soundsLevel / 100f;
		MasterAudio.PlaylistMasterVolume = SettingsManager.getI.musicLevel / 100f;
	}
}
