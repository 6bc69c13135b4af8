// The shared fixture: one save folder per test process, a fresh game state per test.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
	// <data>: SKYHILL_DATA, set before any UnityEngine/DbManager use.
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "skyhill_tests_" + Guid.NewGuid().ToString("N"));

	static TestGame()
	{
		Directory.CreateDirectory(Data);
		Environment.SetEnvironmentVariable("SKYHILL_DATA", Data);
	}

	// Every test calls it first: empty scene and prefabs, no PlayerPrefs, no callbacks, a first start's save, fresh random generators.
	public static void Fresh()
	{
		foreach (string f in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
			File.Delete(f);
		Headless.Reset();
		NotificationCenter.getI.flush();
		DbManager.instance.deleteAllUserData();
		new RandomLootGenerator();
		new RandomEnemiesGenerator();
	}

	// The default Db resource (what a fresh save holds).
	public static XmlDocument Default
	{
		get { XmlDocument d = new XmlDocument(); d.LoadXml(Resources.Load<TextAsset>("Db").text); return d; }
	}

	public static string Def(string xpath) { return Default.SelectSingleNode(xpath).Value; }

	public static DbObject Row(string table, int i = 0) { return DbManager.instance.fetch(table)[i] as DbObject; }

	public static void Set(string table, string field, object value, int i = 0)
	{
		DbObject r = Row(table, i);
		r.setDataValue(field, value);
		DbManager.instance.save(r);
	}

	// The hero from the example's prefab (the objects the scripts look up), awake and started, on the given floor.
	public static Character Hero(string floor = "Home")
	{
		Set("character", "floor_name", floor);
		Scenes.RegisterPrefabs();
		new GameObject("UI");
		GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Character")) as GameObject;
		g.name = "Character";
		g.GetComponent<Pathfinder>().currentWayPoint = Scenes.Obj(new GameObject("room_center"), "waypoint");
		Headless.RunFrames(1);
		return g.GetComponent<Character>();
	}

	// Counts the posts of a notification from now on.
	public static Func<int> Count(string name)
	{
		int n = 0;
		NotificationCenter.getI.addCallback(name, s => n++);
		return () => n;
	}
}
