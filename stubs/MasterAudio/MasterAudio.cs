// Stands in for Master Audio (the sound device). Nothing plays: sound events and volume changes are logged.
using UnityEngine;

public class MasterAudio
{
	static float sounds = 1f, music = 1f;

	public static void PauseEverything() { Debug.Log("MasterAudio: pause everything"); }
	public static void UnpauseEverything() { Debug.Log("MasterAudio: unpause everything"); }

	// The sounds' and the music's volume, 0..1.
	public static float MasterVolumeLevel { set { if (sounds != value) { sounds = value; Log(); } } }
	public static float PlaylistMasterVolume { set { if (music != value) { music = value; Log(); } } }

	static void Log() { Debug.Log("MasterAudio: sounds " + sounds + ", music " + music); }
}

public class EventSounds : MonoBehaviour
{
	public void ReceiveEvent(string customEventName) { Debug.Log("EventSounds: " + customEventName); }
}
