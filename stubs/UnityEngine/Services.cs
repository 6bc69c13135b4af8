// Stand-in for Unity's UnityEngine (the engine is not rebuilt): Time, Debug, Input, Event, Screen, Application, PlayerPrefs,
// Resources, TextAsset, the built-in components (colliders, renderers, Light, Camera) and the enums and attributes the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal const float step = 0.05f;
		public static float timeScale = 1f;
		public static int frameCount;
		public static float time => (float)now;
		public static float deltaTime => step * timeScale;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => now.Contains(key);
		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyUp(KeyCode key) => now.Contains(key);
		public static bool anyKeyDown => now.Count > 0;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static bool GetMouseButtonDown(int button) => false;
		public static Vector3 mousePosition => Vector3.zero;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public static Event current;
	}

	public struct Resolution { public int width, height, refreshRate; }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width = 1280, height = 720, sleepTimeout;
		public static bool fullScreen, showCursor = true;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isPlaying => true;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("SKYHILL_DATA");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "skyhill_data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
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
				foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
				{
					string v = Uri.UnescapeDataString(p[2]);
					prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : (object)v;
				}
		}
		public static void Save() => File.WriteAllLines(file, P.Select(kv => (kv.Value is int ? "i\t" : "s\t") + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { P[key] = value; Save(); }
		public static void SetString(string key, string value) { P[key] = value; Save(); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>(), texts = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			if (prefabs.TryGetValue(path, out Object o) || texts.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources");
			foreach (string ext in new[] { ".xml", ".txt", ".bytes" })
			{
				string f = Path.Combine(dir, path + ext);
				if (File.Exists(f)) return texts[path] = new TextAsset { data = File.ReadAllBytes(f), name = Path.GetFileName(path) };
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		public string text => new StreamReader(new MemoryStream(data)).ReadToEnd();
		public byte[] bytes => data;
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class Renderer : Component { public bool enabled = true; }
	public class MeshRenderer : Renderer { }
	public class Light : Behaviour { public float intensity = 1f; public Color color = Color.white; }
	public class Camera : Behaviour
	{
		public float orthographicSize = 360f;
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float k = 2f * orthographicSize / Screen.height;
			return transform.position + new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, position.z);
		}
	}

	public static class Handheld { public static void Vibrate() { } }
	public static class Gizmos { public static void DrawLine(Vector3 from, Vector3 to) { } }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
