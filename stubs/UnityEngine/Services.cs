// Stand-in for Unity's UnityEngine (the engine is not rebuilt): Time, Debug, Input, Event, Screen, Application, PlayerPrefs,
// Resources, TextAsset, the built-in components (colliders, renderers, Light, Camera) and the enums and attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static int frameCount;
		public static float time => (float)now;
		/// <summary>
		/// A fixed 0.05 seconds per frame, so twenty frames make a second of game time; Unity
		/// measures each frame's real duration.
		/// </summary>
		public static float deltaTime => 0.05f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => now.Contains(key);
		/// <summary>
		/// GetKey and GetKeyUp answer like GetKeyDown: true only during the frame that takes the
		/// key from the pending set. Unity's GetKey stays true while the key is held, and its
		/// GetKeyUp fires on release.
		/// </summary>
		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyUp(KeyCode key) => now.Contains(key);
		public static bool anyKeyDown => now.Count > 0;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
	}

	public enum KeyCode { Escape = 27, Space = 32, C = 99, I = 105 }

	public enum EventType { KeyDown = 4, Repaint = 7 }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public static Event current;
	}

	public struct Resolution { public int width, height; }
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		public static int sleepTimeout;
		public static bool showCursor;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		// The display's modes, the largest last.
		public static Resolution[] resolutions => new[] { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static void SetResolution(int width, int height, bool fullscreen) => Debug.Log("Screen: " + width + "x" + height + (fullscreen ? " fullscreen" : " windowed"));
	}

	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string persistentDataPath => Environment.GetEnvironmentVariable("SKYHILL_DATA");
		/// <summary>
		/// Only the requested name is recorded and this call loads nothing, unlike Unity, which
		/// switches scenes.
		/// </summary>
		public static void LoadLevel(string name) => Headless.LastLevelRequested = name;
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, object> P { get { if (prefs == null) Load(); return prefs; } }
		internal static void Load()
		{
			prefs = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')))
					prefs[p[1]] = p[0] == "i" ? int.Parse(p[2]) : (object)p[2];
		}
		static void Save() => File.WriteAllLines(file, P.Select(kv => (kv.Value is int ? "i\t" : "s\t") + kv.Key + "\t" + kv.Value));
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key) => P.TryGetValue(key, out object v) && v is string s ? s : "";
		/// <summary>
		/// Each SetInt or SetString rewrites the whole file at once, whereas Unity keeps changes in
		/// memory until Save or quitting.
		/// </summary>
		public static void SetInt(string key, int value) { P[key] = value; Save(); }
		public static void SetString(string key, string value) { P[key] = value; Save(); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			if (prefabs.TryGetValue(path, out Object o)) return o;
			string f = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources", path + ".xml");
			return File.Exists(f) ? new TextAsset(File.ReadAllText(f)) : null;
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class Renderer : Component { public bool enabled = true; }
	public class MeshRenderer : Renderer { }
	public class Light : Behaviour { public float intensity = 1f; }
	public class Camera : Behaviour { public Vector3 ScreenToWorldPoint(Vector3 position) => position; }

	public static class Handheld { public static void Vibrate() { } }
	public static class Gizmos { public static void DrawLine(Vector3 from, Vector3 to) { } }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
