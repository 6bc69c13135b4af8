// Not Unity's: the control class of the headless UnityEngine stand-in, for the host (example/) and the tests.
// Frames run at a fixed Time.deltaTime of 0.05 simulated seconds.
using UnityEngine;

public static class Headless
{
	// The level that Application.LoadLevel/LoadLevelAsync asked for last (the host loads it).
	public static string LastLevelRequested;

	public static void RunFrames(int n) { for (int i = 0; i < n; i++) EngineLoop.Frame(); }

	public static void RunSeconds(float seconds) => RunFrames((int)System.Math.Ceiling(seconds / Time.deltaTime - 1e-4));

	// Makes the object (its GameObject tree) a prefab template: out of the scene, never updated or found; Resources.Load(path) returns it.
	// Build it inactive (SetActive(false) before AddComponent) so no Awake runs on it; registering makes its root count as active for the copies.
	public static void RegisterPrefab(string path, UnityEngine.Object prefab)
	{
		GameObject g = (GameObject)prefab;
		g.template = true;
		EngineLoop.Refresh(g);
		g.self = true;
		Resources.prefabs[path] = prefab;
	}

	// The key is down (GetKeyDown, GetKey, GetKeyUp, anyKeyDown, an OnGUI KeyDown event) during the next frame only.
	public static void PressKey(KeyCode key) => Input.pending.Add(key);

	// Destroys, immediately, every scene object that is not DontDestroyOnLoad (as loading a level does).
	public static void ClearScene() => EngineLoop.Clear(false);

	public static void Reset()
	{
		EngineLoop.Clear(true);
		Resources.prefabs.Clear();
		Input.pending.Clear();
		Input.now.Clear();
		Time.now = 0;
		Time.frameCount = 0;
		LastLevelRequested = null;
		PlayerPrefs.Load();
	}
}
