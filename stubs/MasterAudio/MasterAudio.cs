// Stands in for Master Audio (the sound device). Nothing plays: sound events are logged.
using UnityEngine;

public class MasterAudio
{
	public static void PauseEverything() { Debug.Log("MasterAudio: pause everything"); }
	public static void UnpauseEverything() { Debug.Log("MasterAudio: unpause everything"); }
}

public class EventSounds : MonoBehaviour
{
	public void ReceiveEvent(string customEventName) { Debug.Log("EventSounds: " + customEventName); }
}
