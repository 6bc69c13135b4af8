// The host: does Unity's part for the scripts (loads the scene asked for, runs frames, passes the player's clicks and keys)
// and prints what the player would see. Arguments: the save folder, then "demo" for the demo build. Typed commands: click <object path>,
// key <KeyCode>, type <text input path> <text>, wait <seconds>, quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	static string scene;
	static string stats;

	public static void Main(string[] args)
	{
		// An environment value wins over the first argument; the folder is resolved to a full path
		// once, against the directory the host starts in.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SKYHILL_DATA")))
			Environment.SetEnvironmentVariable("SKYHILL_DATA", Path.GetFullPath(args.Length > 0 ? args[0] : "skyhill-data"));
		Directory.CreateDirectory(Environment.GetEnvironmentVariable("SKYHILL_DATA"));
		Console.WriteLine("save folder: " + Environment.GetEnvironmentVariable("SKYHILL_DATA"));
		// Only a second argument of exactly "demo" turns the demo build on.
		Scenes.demo = args.Length > 1 && args[1] == "demo";
		Scenes.RegisterPrefabs();
		Load("start");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splitting into at most two parts keeps the rest whole, so a path or typed text may
			// contain spaces.
			string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
			// Blank lines and lines starting with "#" are skipped without an echo.
			if (cmd[0] == "" || cmd[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			if (cmd[0] == "quit") break;
			else if (cmd[0] == "click") Click(cmd.Length > 1 ? cmd[1] : "");
			else if (cmd[0] == "key" && cmd.Length > 1 && Enum.TryParse(cmd[1], true, out KeyCode key)) { Headless.PressKey(key); Frame(); }
			else if (cmd[0] == "type") Type(cmd.Length > 1 ? cmd[1] : "");
			else if (cmd[0] == "wait" && cmd.Length > 1 && float.TryParse(cmd[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) { float end = Time.time + seconds; while (Time.time < end - 1e-4f) Frame(); }
			else Console.WriteLine("commands: click <object path>, key <KeyCode>, type <text input path> <text>, wait <seconds>, quit");
		}
		Headless.ClearScene();
		Console.WriteLine("bye");
	}

	static void Load(string level)
	{
		// The old scene is cleared before the new one is built, and the name is kept for Stats.
		Headless.ClearScene();
		scene = level;
		Console.WriteLine("[scene " + level + "]");
		if (!Scenes.Load(level)) Console.WriteLine("(the host has no scene " + level + ")");
	}

	static void Frame()
	{
		NotificationCenter.getI.addCallback("uiTalkingTextShow", Talk);
		Headless.RunFrames(1);
		Scenes.Triggers();
		Stats();
		// The request is taken and cleared before Load, so a level asked for while the new scene
		// builds waits for the next frame.
		string level = Headless.LastLevelRequested;
		Headless.LastLevelRequested = null;
		if (level != null) Load(level);
	}

	static void Talk(UnityEngine.Object sender)
	{
		Console.WriteLine("hero says: " + (sender as Talker).currentText);
	}

	// The hero's health and food, the room and the window open over the game, printed when they change.
	static void Stats()
	{
		// Stats are printed only in the house scene.
		Character hero = scene == "load_house_scene" ? Character.getInstance() : null;
		if (hero == null) return;
		string now = "health " + hero.model.health + "/" + hero.model.maxHealth + ", food " + hero.model.food + "/" + hero.model.maxFood;
		if (now != stats) Console.WriteLine("hero: " + now);
		stats = now;
		// While the hero walks, the last printed room is kept so rooms passed on the way are not
		// printed. TrimEnd drops the slash of an empty room name: "Home/" becomes "Home".
		string room = hero.pathfinder.isMoving ? place : (hero.model.floor_name + "/" + hero.model.room_name).TrimEnd('/');
		if (room != place) Console.WriteLine("hero is in " + room + Sees(hero));
		place = room;
		GameObject modal = Scenes.Find("UI/Modal");
		string open = "";
		if (modal != null && modal.activeInHierarchy)
			foreach (Transform m in modal.transform)
				if (m.gameObject.activeSelf) open += " " + m.name + (m.name == "Tutorial" ? "/" + Scenes.Find("UI/Modal/Tutorial/*").name : "");
		if (open != window) Console.WriteLine(open == "" ? "window closed" : "window:" + open);
		window = open;
		if (hero.fightingManager.currentEnemies != null)
			foreach (BaseEnemy enemy in hero.fightingManager.currentEnemies)
			{
				string e = enemy.isDead ? "dead" : "health " + enemy.health + "/" + enemy.baseHealth;
				// An enemy is printed when it is first seen or when its state text changes.
				if (!enemies.TryGetValue(enemy, out string was) || was != e) Console.WriteLine(enemy.name + ": " + e);
				enemies[enemy] = e;
			}
	}

	/// <summary>
	/// place starts null so the first room is always printed; window starts empty so nothing is
	/// printed until a window opens.
	/// </summary>
	static string place, window = "";
	static System.Collections.Generic.Dictionary<BaseEnemy, string> enemies = new System.Collections.Generic.Dictionary<BaseEnemy, string>();

	// The objects the player sees in the hero's room: "Level/floor/room/items/name" and enemies.
	static string Sees(Character hero)
	{
		Transform floor = GameObject.Find("Level").transform.Find(hero.model.floor_name);
		// When the room name is empty or has no child of that name, the floor itself is searched.
		Transform room = floor == null ? null : hero.model.room_name == "" || floor.Find(hero.model.room_name) == null ? floor : floor.Find(hero.model.room_name);
		string seen = "";
		foreach (string type in Scenes.RoomObjectTypes)
			if (room != null && room.Find(type) != null)
				foreach (Transform o in room.Find(type))
				{
					BaseEnemy enemy = o.GetComponent<BaseEnemy>();
					seen += " " + o.name + (enemy == null ? "" : enemy.isDead ? "(dead)" : "(enemy)");
				}
		return seen == "" ? "" : ", sees:" + seen;
	}

	// The player types a line into a text field (tk2dUITextInput): "type <path> <text>".
	static void Type(string args)
	{
		string[] a = args.Split(new[] { ' ' }, 2);
		GameObject target = Scenes.Find(a[0]);
		// An inactive field counts as no field.
		tk2dUITextInput input = target == null || !target.activeInHierarchy ? null : target.GetComponent<tk2dUITextInput>();
		if (input == null) Console.WriteLine("no text field at " + a[0]);
		else input.Text = a.Length > 1 ? a[1] : "";
		// A frame runs even when no field was found, so every command advances time.
		Frame();
	}

	// A path of object names from a scene object ("UI/Modal/Inventory"), see Scenes.Find.
	static void Click(string path)
	{
		GameObject target = Scenes.Find(path);
		if (!Scenes.Clickable(target)) { Console.WriteLine("nothing at " + path); Frame(); return; }
		tk2dUIItem item = target.GetComponent<tk2dUIItem>();
		// tk2d buttons get a simulated click; other objects get the mouse-down and mouse-up
		// messages, and nothing fails when no script handles them.
		if (item != null) item.SimulateClick();
		else
		{
			target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}
		Frame();
	}
}
