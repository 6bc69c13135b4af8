// The shared fixture: one save folder per test process, a fresh game state per test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	// <data>: SKYHILL_DATA, set before any UnityEngine/DbManager use.
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "skyhill_tests_" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// A static constructor runs before any member is used, so SKYHILL_DATA points at the temp
	/// folder before Db or Unity code reads it.
	/// </summary>
	static TestGame()
	{
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("SKYHILL_DATA", Data);
	}

	// Every test calls it first: empty scene and prefabs, no PlayerPrefs, no callbacks, a first start's save, fresh random generators.
	public static void Fresh()
	{
		// Deletes files only; the folder tree stays, so later saves can write into it.
		foreach (string f in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
			File.Delete(f);
		levels.Clear();
		Headless.Reset();
		NotificationCenter.getI.flush();
		DbManager.instance.deleteAllUserData();
		new RandomLootGenerator();
		new RandomEnemiesGenerator();
	}

	// The default Db resource (what a fresh save holds).
	public static XmlDocument Default
	{
		// Loads and parses the resource on every access; a caller that needs several queries can
		// keep the document.
		get { XmlDocument d = new XmlDocument(); d.LoadXml(Resources.Load<TextAsset>("Db").text); return d; }
	}

	/// <summary>
	/// Throws when the xpath matches nothing.
	/// </summary>
	public static string Def(string xpath) { return Default.SelectSingleNode(xpath).Value; }

	public static DbManager Db => DbManager.instance;

	public static DbObject Row(string table, int i = 0) { return DbManager.instance.fetch(table)[i] as DbObject; }

	/// <summary>
	/// Saved right after the change, so scenes built later read the new value.
	/// </summary>
	public static void Set(string table, string field, object value, int i = 0)
	{
		DbObject r = Row(table, i);
		r.setDataValue(field, value);
		DbManager.instance.save(r);
	}

	// The hero from the example's prefab (the objects the scripts look up), awake and started, on the given floor.
	public static Character Hero(string floor = "Home")
	{
		// The floor is written before the prefab is instantiated, so the Character reads it when
		// it starts.
		Set("character", "floor_name", floor);
		Scenes.RegisterPrefabs();
		new GameObject("UI");
		GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Character")) as GameObject;
		g.name = "Character";
		g.GetComponent<Pathfinder>().currentWayPoint = Scenes.Obj(new GameObject("room_center"), "waypoint");
		// One frame runs Awake and Start with the waypoint already assigned.
		Headless.RunFrames(1);
		return g.GetComponent<Character>();
	}

	// Counts the posts of a notification from now on.
	public static Func<int> Count(string name)
	{
		int n = 0;
		// The callback is never removed; it counts until the next Fresh flushes
		// NotificationCenter.
		NotificationCenter.getI.addCallback(name, s => n++);
		return () => n;
	}

	// ---- the host's part (example/Program.cs): scenes loaded, frames, clicks, keys ----

	// The scenes loaded since Fresh.
	public static List<string> levels = new List<string>();
	static string tower;

	// The house scene on a generated tower (made once, then reloaded), tutorial off. The hero at "floor/room" (at "": Home), that room
	// known and emptied; each object "floor/room/name[/state]" replaces the random ones of its room and its namesakes (name "-": none); then edit runs.
	public static Character House(string at = "", Action edit = null, params string[] objects)
	{
		Fresh();
		// The tower is generated once per process at difficulty "2" from seed 99. Its saved XML is
		// cached and reloaded by later calls, so every test starts from the same tower.
		if (tower == null)
		{
			SavesManager.getI.difficultyLevelChanged("2");
			RandomDataGenerator.instance.generateData(99);
			// 120 frames let the generation finish before the save is flushed to Db.xml.
			Headless.RunFrames(120);
			Db.flush(true);
			tower = File.ReadAllText(Path.Combine(Data, "Savegames", "Db.xml"));
		}
		else Db.loadWithOutsideSaves(tower);
		// The hero's room is prepended as "floor/room/-": emptied, nothing placed. With at
		// "98/center" and "98/right/enemy_1" this gives {98,center,-} and {98,right,enemy_1}.
		string[][] put = (at == "" ? objects : objects.Prepend(at + "/-")).Select(o => o.Split('/')).ToArray();
		// Removes everything in a listed room, and every object anywhere that shares a listed
		// name.
		Clear(r => put.Any(o => r.getDataValue("floor_index") == o[0] && r.getDataValue("room") == o[1] || r.getDataValue("name") == o[2]));
		foreach (string[] o in put.Where(o => o[2] != "-"))
		{
			DbObject n = new DbObject("room_objects");
			// The state comes from a fourth path segment, else the object's base_state.
			foreach (var kv in new[] { ("floor_index", o[0]), ("room", o[1]), ("x", "0"), ("y", "0"), ("name", o[2]), ("state", o.Length > 3 ? o[3] : ObjectStorageDataManager.getI.getDataForItemWithName(o[2]).getDataValue("base_state")) })
				n.setDataValue(kv.Item1, kv.Item2);
			Db.insert(n, true);
		}
		if (at != "")
		{
			Known(int.Parse(put[0][0]), put[0][1]);
			Set("character", "floor_name", "floor_" + put[0][0]);
			Set("character", "room_name", "room_" + put[0][1]);
		}
		// Tutorial is turned off before edit runs, so edit can turn it back on.
		Set("settings", "tutorial", "False");
		edit?.Invoke();
		// Prefabs are registered after all save edits, so the house scene is built from the edited
		// save.
		Scenes.RegisterPrefabs();
		Scenes.load_house_scene();
		Run(0.5f);
		return Character.getInstance();
	}

	// Frames as the host runs them: room triggers, and the scene that Application.LoadLevel asks for.
	public static void Run(float seconds, Func<bool> until = null)
	{
		// The 1e-4 margin keeps float drift in Time.time from adding one frame. until is checked
		// before each frame.
		for (float end = Time.time + seconds; Time.time < end - 1e-4f && (until == null || !until());)
		{
			Headless.RunFrames(1);
			Scenes.Triggers();
			// The request is consumed before building, so each requested level is built once.
			string level = Headless.LastLevelRequested;
			Headless.LastLevelRequested = null;
			if (level != null) Build(level);
		}
	}

	static void Build(string level)
	{
		levels.Add(level);
		Headless.ClearScene();
		Scenes.Load(level);
	}

	public static void Load(string level) { Build(level); Run(0.05f); }

	// A click as the host gives it (none where Unity's ray would not reach; tk2dUIItem, else OnMouseDown/Up), then a frame.
	public static void Click(string path)
	{
		GameObject g = Scenes.Find(path);
		Assert.True(g != null, path);
		// A click that Unity's ray would not reach still costs a short run, as a real frame would.
		if (!Scenes.Clickable(g)) { Run(0.05f); return; }
		if (g.GetComponent<tk2dUIItem>() != null) { Press(g.GetComponent<tk2dUIItem>()); return; }
		g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		Run(0.05f);
	}

	public static void Press(tk2dUIItem button) { button.SimulateClick(); Run(0.05f); }

	public static void Key(KeyCode key) { Headless.PressKey(key); Run(0.2f); }

	// Walks the hero to "floor/room" (or "Home") and waits until it stands (and the 0.7 s click delay is over).
	public static void Walk(Character hero, string path)
	{
		Click("Level/" + path);
		// Capped at 60 s. The extra second covers the 0.7 s click delay after arriving.
		Run(60, () => !hero.pathfinder.isMoving);
		Run(1);
	}

	// Clicks on an item's icon in the inventory list (two: a double click).
	public const string Items = "UI/Modal/Inventory/InventoryList/ScrollableArea/Content/ITEMS/";
	/// <summary>
	/// "*:" followed by the sprite name is the path pattern for an item icon under ITEMS.
	/// </summary>
	public static void Icon(string item, int clicks = 1) { for (int i = 0; i < clicks; i++) Click(Items + "*:" + Item(item, "sprite")); }

	// What the game logs while the action runs.
	public static string Log(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		// The console is restored in finally, even when the action throws.
		try { action(); }
		finally { Console.SetOut(stdout); }
		return log.ToString();
	}

	// The hero's talk lines from now on.
	public static List<string> Talk()
	{
		List<string> said = new List<string>();
		NotificationCenter.getI.addCallback("uiTalkingTextShow", s => said.Add((s as Talker).currentText));
		return said;
	}

	// ---- the save ----

	public static IEnumerable<DbObject> Objects(int floor) => Db.fetch("room_objects").Cast<DbObject>().Where(r => r.getDataValue("floor_index") == floor + "");
	public static string State(int floor, string name) => Objects(floor).Single(o => o.getDataValue("name") == name).getDataValue("state");
	/// <summary>
	/// Matches are collected into a list before deleting, so the table is not enumerated while it
	/// shrinks.
	/// </summary>
	public static void Clear(Func<DbObject, bool> which) { foreach (DbObject r in Db.fetch("room_objects").Cast<DbObject>().Where(which).Reverse().ToList()) Db.delete(r); }
	public static DbObject Floor(int n) => Db.getDataFromTable("floors", "name", "floor_" + n);
	public static void Known(int floor, params string[] rooms) { DbObject f = Floor(floor); foreach (string r in rooms) f.setDataValue(r + "_known", "True"); Db.save(f); }
	/// <summary>
	/// An index of -1 (not held) reads as a count of 0.
	/// </summary>
	public static int Has(string item) { int i = Character.getInstance().model.checkInventoryContainsItem(item); return i < 0 ? 0 : int.Parse(Row("character_inventory", i).getDataValue("count")); }
	public static string Item(string identity, string field) => GameItemsDataManager.getI.getDataForItemWithName(identity).getDataValue(field);
}
