// Job 21 in the host's house scene (example/Scenes.cs): end_3 unlocked joins the secret floors to the tower; the boss answers
// left/right/center clicks, kills the hero and restarts, and once dead opens its door on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class BossJobTests
{
	// The house scene on the generated tower, the hero on the first floor (or another), end_3 unlocked or not, these objects placed.
	static Character House(bool end3, string floor = "floor_1", params string[] objects) => TestGame.House("", () =>
	{
		Set("character", "floor_name", floor);
		Set("character", "room_name", floor);
		// The setup runs before the level is built, so the scene reads this end_3 row when it lays
		// out the floors.
		DbObject end = DbManager.instance.getDataFromTable("cutscenes", "name", "end_3");
		end.setDataValue("is_unlocked", end3 ? "True" : "False");
		DbManager.instance.save(end);
	}, objects);

	static GameObject B(string path) => Scenes.Find("Level/floor_-4/" + path);

	/// <summary>
	/// z is left out, so only the position on screen must match the waypoint.
	/// </summary>
	static bool AtLeft(Character hero) { Vector3 d = B("left_waypoint").transform.position - hero.transform.position; return d.x == 0 && d.y == 0; }

	static void Click(GameObject g)
	{
		// A hidden area fails here instead of taking a click the player could not make.
		Assert.True(g.activeInHierarchy, g.name);
		g.GetComponent<tk2dUIItem>().SimulateClick();
	}

	// A click on a boss area, 6 s of play; returns the areas active then (L C R), " hit" if the hero struck, " died" if it died and the boss restarted.
	static string Step(string area)
	{
		Click(B(area + "_click_area"));
		HashSet<string> seen = new HashSet<string>();
		// The predicate never ends the run, so all 6 s play. Each frame's state is kept so that a
		// short hit or death is not missed.
		Run(6, () => { seen.Add(Character.getInstance().State + ""); if (B("unknown").activeSelf) seen.Add("unknown"); return false; });
		string on = "";
		// Letters go in the order L C R: left and right active gives "LR".
		foreach (string a in new[] { "left", "center", "right" }) if (B(a + "_click_area").activeSelf) on += a.Substring(0, 1).ToUpper();
		return on + (seen.Contains("hit") ? " hit" : "") + (seen.Contains("death_battle") && seen.Contains("unknown") ? " died" : "");
	}

	[Fact]
	public void Job21_SecretFloorsAndBoss()
	{
		Character hero = House(true);
		Transform level = GameObject.Find("Level").transform;
		foreach (string f in new[] { "floor_1/secret_door", "floor_-2", "floor_-3", "floor_-4", "floor_-5", "floor_-6", "floor_-7" })
			Assert.True(level.Find(f).gameObject.activeInHierarchy, f);
		Assert.Same(level.Find("floor_-2/waypoint_out").gameObject, level.Find("floor_1/waypoint_to_minus_one").GetComponent<WayPoint>().connectedPoints[1]);
		Boss boss = level.Find("floor_-4").GetComponent<Boss>();
		LevelViewer view = GameObject.Find("LevelViewer").GetComponent<LevelViewer>();

		// The secret door: down the secret floors to the boss, who shows itself as the view moves to it.
		Click(level.Find("floor_1/secret_door/door").gameObject);
		Run(60, () => !hero.pathfinder.isMoving && !B("unknown").activeSelf);
		Assert.Equal("floor_-3", hero.model.floor_name);
		Assert.True(AtLeft(hero));
		Assert.True(view.levelX < -1086 && GameObject.Find("clouds") == null);
		Assert.Equal("2_heads", boss.head.initialSkinName);
		Assert.False(boss.dourFromBoss.isActive);

		// Right at the first choice kills the hero; the boss starts again with the hero on its left.
		Assert.Equal(new[] { "LR", "C died" }, new[] { Step("center"), Step("right") });
		Assert.True(AtLeft(hero));
		// Left (taken while the hero still walks to the centre: one walk), then right twice: the head is struck, the boss hurt
		// (one head left), then dead; the door opens.
		Click(B("center_click_area"));
		Run(6, () => B("left_click_area").activeSelf && B("right_click_area").activeSelf);
		// The hero is still walking, so the next click comes mid-walk.
		Assert.True(hero.pathfinder.isMoving);
		Func<int> ended = Count("charactersEndMoving");
		Assert.Equal("C", Step("left"));
		// One end of moving means the left choice did not start a second walk.
		Assert.Equal(1, ended());
		Assert.Equal(new[] { "LR", "C hit", "LR" }, new[] { Step("center"), Step("right"), Step("center") });
		Assert.Equal("1_head", boss.head.initialSkinName);
		// No area is left active because the boss is dead.
		Assert.Equal(" hit", Step("right"));
		Assert.Equal(new[] { "death", "death" }, new[] { boss.head.AnimationName, boss.leftPart.AnimationName });
		Assert.True(boss.dourFromBoss.isActive);
		Assert.Equal(Character.ActionState.idle, hero.State);

		// The door from the boss: on to the floor after it, the view following.
		Click(boss.dourFromBoss.gameObject);
		Run(30, () => hero.model.floor_name == "floor_-5" && !hero.pathfinder.isMoving && view.levelX < -2225);
		Assert.Equal("floor_-5", hero.model.floor_name);
		Assert.True(view.levelX < -2225);
		Assert.False(boss.dourFromBoss.isActive);
		// No level was requested: the hero's death restarted the boss in place.
		Assert.Empty(levels);
	}

	// The fourth ending: floor_-7 opens from floor_-6 only to the hero in the doctor's wear (the locker), and its item ends the run.
	[Fact]
	public void FourthEndingNeedsTheDoctorsWear()
	{
		Character hero = House(true, "floor_-5");
		List<string> said = Talk();
		Walk(hero, "floor_-6");
		Assert.Contains(said, t => t.EndsWith("DOCTOR"));
		Walk(hero, "floor_-7");
		// Without the wear, the way to floor_-7 is refused.
		Assert.Equal("floor_-6", hero.model.floor_name);

		hero = House(true, "floor_-5", "99/left/storage_locker");
		Assert.Equal("floor_-5", hero.model.floor_name);
		TestGame.Click("Level/floor_99/room_left/items/storage_locker");
		Assert.Equal("med", hero.animationGraphix.skeletonAnimation.initialSkinName);
		said = Talk();
		Walk(hero, "floor_-6");
		Walk(hero, "floor_-7");
		Assert.Equal("floor_-7", hero.model.floor_name);
		Assert.DoesNotContain(said, t => t.EndsWith("DOCTOR"));
		TestGame.Click("Level/floor_-7/items/secret_item");
		Run(8);
		Assert.Equal(new[] { "load_cutscenes_showcase_scene", "load_main_menu_scene", "main_menu" }, levels);
		Assert.Equal("Truely", Db.getDataFromTable("cutscenes", "name", "end_3").getDataValue("is_unlocked"));
		Assert.Equal(new[] { "Home" }, Db.fetch("floors").Cast<DbObject>().Select(f => f.getDataValue("name")));
		// The wear flag is cleared for the next run.
		Assert.Equal("False", PlayerPrefs.GetString("doctor_wear_taked"));
	}

	[Fact]
	public void SecretFloorsStayHiddenWithoutEnd3()
	{
		House(false);
		Transform level = GameObject.Find("Level").transform;
		foreach (string f in new[] { "first_floor", "floor_1/secret_door", "zero_floor", "minus_one_floor", "boss_floor", "floor_after_boss", "floor_-6", "floor_-7" })
			Assert.False(level.Find(f) != null && level.Find(f).gameObject.activeInHierarchy, f);
		Assert.Null(level.Find("floor_1/waypoint_to_minus_one").GetComponent<WayPoint>().connectedPoints[1]);
	}
}
