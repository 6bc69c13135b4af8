// Jobs 10-16 and 19-23 in the scenes the host builds (example/Scenes.cs), and the rules they rest on.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class WorldJobsTests
{
	// A generated tower and the house scene built from it; returns the hero.
	static Character House(Action<DbObject[]> edit = null)
	{
		Fresh();
		SavesManager.getI.difficultyLevelChanged("2");
		RandomDataGenerator.instance.generateData(99);
		Headless.RunFrames(120);
		Scenes.RegisterPrefabs();
		Scenes.load_house_scene();
		Headless.RunFrames(2);
		return Character.getInstance();
	}

	[Fact]
	public void Probe()
	{
		var t = DateTime.Now;
		Character h = House();
		Console.WriteLine("TIME " + (DateTime.Now - t).TotalSeconds + " " + h.model.floor_name + " " + GameObject.Find("Level").transform.childCount);
	}
}
