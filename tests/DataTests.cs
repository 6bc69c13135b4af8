// Jobs 1, 3 (tower generation), 17, 18 (with the host's character info panel), 24 and the managers' rules (src/Assets/Scripts/Managers).
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Every test here starts with Fresh() or House() before it reads or writes Db, and most assert
/// against Default, the bundled default data, rather than literal values.
/// </summary>
public class DataTests
{
	/// <summary>
	/// Reads one field from each row of a table, in row order; criteria queued on Db just before
	/// the call (equal criteria, a distinct field) apply to this fetch.
	/// </summary>
	static string[] Names(string table, string field = "name") => Db.fetch(table).Cast<DbObject>().Select(r => r.getDataValue(field)).ToArray();

	[Fact]
	public void Job01_SaveGameStorage()
	{
		Fresh();
		string dir = Path.Combine(Data, "Savegames"), file = Path.Combine(dir, "Db.xml");
		// Counting the pieces split on '<' only checks that the scheme copied into Savegames has
		// as many tags as the bundled DbScheme resource; the texts themselves are not compared.
		Assert.Equal(Resources.Load<TextAsset>("DbScheme").text.Split('<').Length, File.ReadAllText(Path.Combine(dir, "DbScheme.xml")).Split('<').Length);
		int inventory = Default.SelectNodes("//character_inventory/record").Count;
		// A fresh save on disk already holds the default inventory rows.
		Assert.Equal(inventory, new XmlDocumentLoaded(file).Count("//character_inventory/record"));

		Db.addEqualCriteria("type", "active");
		Db.addEqualCriteria("kind", "once");
		// Two equal criteria combine as AND; the very next fetch at the following line sees every
		// perk again, so queued criteria last for one fetch only.
		Assert.Equal(Default.SelectNodes("//perks/record[@type='active' and @kind='once']").Count, Db.fetch("perks").Count);
		Assert.Equal(Default.SelectNodes("//perks/record").Count, Db.fetch("perks").Count);
		Db.setDistinctField("room");
		// A distinct field yields each room value once, in the order first met: left, right,
		// center.
		Assert.Equal(new[] { "left", "right", "center" }, Names("room_backgrounds", "room"));

		DbObject front = new DbObject("character_inventory"), back = new DbObject("character_inventory");
		front.setDataValue("identity", "pipe"); front.setDataValue("count", 1);
		back.setDataValue("identity", "mop"); back.setDataValue("count", 2);
		Db.insert(front);
		// The assertions below expect the plain insert to put pipe at the front and insert(back,
		// true) to put mop at the end.
		Db.insert(back, true);
		Assert.Equal("pipe", Names("character_inventory", "identity").First());
		Assert.Equal("mop", Names("character_inventory", "identity").Last());
		// The table now holds the defaults plus two rows: pipe at index 0 and mop at index
		// inventory + 1, so this edits mop; the int 5 reads back as the string "5".
		Set("character_inventory", "count", 5, inventory + 1);
		Assert.Equal("5", Row("character_inventory", inventory + 1).getDataValue("count"));
		// Row 0 is pipe, inserted at the front above.
		Db.delete(Row("character_inventory", 0));
		Assert.DoesNotContain("pipe", Names("character_inventory", "identity"));

		Db.flush(true);
		// Reading the file itself proves flush(true) wrote mop with its edited count.
		Assert.Equal(1, new XmlDocumentLoaded(file).Count("//character_inventory/record[@identity='mop' and @count='5']"));
		Db.Update();
		// A second DbManager sees inventory + 1 rows: the defaults without pipe, plus mop.
		Assert.Equal(inventory + 1, new DbManager().fetch("character_inventory").Count);
		Db.clearTable("character_inventory");
		Assert.Empty(Db.fetch("character_inventory"));
		Db.flush(true);
		// After the table is cleared, this flush lands in Db_bak.xml with no inventory rows, while
		// Db.xml still holds mop.
		Assert.Equal(0, new XmlDocumentLoaded(Path.Combine(dir, "Db_bak.xml")).Count("//character_inventory/record"));
		Assert.Contains("mop", File.ReadAllText(file));
		Db.Update();
		// Only after Update does a new DbManager see the emptied table.
		Assert.Empty(new DbManager().fetch("character_inventory"));

		XmlDocument outside = Default;
		outside.SelectSingleNode("//character/record/@food").Value = "7";
		// The outside save has food 7 and a first inventory record without its count attribute.
		outside.SelectSingleNode("//character_inventory/record").Attributes.RemoveNamedItem("count");
		Db.loadWithOutsideSaves(outside.OuterXml);
		Assert.Equal("7", Row("character").getDataValue("food"));
		// The loaded value reaches both this manager and a newly made one.
		Assert.Equal("7", (new DbManager().fetch("character")[0] as DbObject).getDataValue("food"));
		Db.addEqualCriteria("count", "1");
		// Exactly inventory - 1 rows match count 1, so the record whose count was removed does not
		// come back with a count of 1.
		Assert.Equal(inventory - 1, Db.fetch("character_inventory").Count);

		Db.deleteAllUserData();
		Assert.Equal(Def("//character/record/@food"), Row("character").getDataValue("food"));
		// deleteAllUserData brings both character food and the inventory back to the defaults.
		Assert.Equal(inventory, Db.fetch("character_inventory").Count);
	}

	/// <summary>
	/// Loads a save file from disk each time it is made, so counts show what was written, not what
	/// Db holds in memory.
	/// </summary>
	class XmlDocumentLoaded
	{
		XmlDocument d = new XmlDocument();
		public XmlDocumentLoaded(string f) { d.Load(f); }
		/// <summary>
		/// Counts the nodes an XPath expression selects.
		/// </summary>
		public int Count(string x) => d.SelectNodes(x).Count;
	}

	[Fact]
	public void MainMenuDifficultyNewGame_TowerGenerated()
	{
		Fresh();
		SavesManager.getI.difficultyLevelChanged("3");
		bool all = false;
		RandomDataGenerator.instance.generateData(99);
		// The handler is attached after generateData returns and still fires, so generation ends
		// during the frames run below, not inside the call.
		RandomDataGenerator.instance.onAllGenerated_evnt += g => all = true;
		Headless.RunFrames(120);
		Assert.True(all);

		string[] floors = Names("floors");
		// Home comes first, then floor_99 down to floor_1.
		Assert.Equal(new[] { "Home" }.Concat(Enumerable.Range(1, 99).Reverse().Select(i => "floor_" + i)), floors);
		// Row 100 - n holds floor n: floor_99 is row 1, floor_1 is row 99, Home is row 0.
		Func<int, DbObject> floor = n => Row("floors", 100 - n);
		Assert.Equal("False", floor(99).getDataValue("lift_enabled"));
		Assert.Equal("False", floor(1).getDataValue("lift_enabled"));
		for (int n = 2; n <= 99; n++)
			foreach (string room in new[] { "left", "right" })
			{
				// Each middle floor's side rooms take a background defined for that side and start
				// unknown.
				Assert.Contains(floor(n).getDataValue(room + "_background"), Default.SelectNodes("//room_backgrounds/record[@room='" + room + "']/@name").Cast<XmlNode>().Select(a => a.Value));
				Assert.Equal("False", floor(n).getDataValue(room + "_known"));
			}

		DbObject[] objects = Db.fetch("room_objects").Cast<DbObject>().ToArray();
		Func<int, DbObject[]> on = n => objects.Where(o => o.getDataValue("floor_index") == n.ToString()).ToArray();
		// Floor 1 has no objects and floor 99 no enemies, though enemies appear somewhere in the
		// tower.
		Assert.Empty(on(1));
		string[] enemies = Names("enemies");
		Assert.DoesNotContain(on(99), o => enemies.Contains(o.getDataValue("name")));
		Assert.Contains(objects, o => enemies.Contains(o.getDataValue("name")));
		for (int n = 99; n >= 1; n--)
		{
			// 5 * ((n + 4) / 5) rounds n up to a multiple of five: n = 93 gives 95, n = 97 gives
			// 100, a floor that does not exist, so its shield is null.
			DbObject shield = on(5 * ((n + 4) / 5)).SingleOrDefault(o => o.getDataValue("name") == "electricity_shield");
			if (n % 5 == 0)
				Assert.Equal("center", shield.getDataValue("room"));
			// A floor has power when its block of five has no shield or that shield was used; for
			// n a multiple of five the shield must exist and sit in the center room.
			bool power = shield == null || shield.getDataValue("state") == "used";
			Assert.Equal(power.ToString(), floor(n).getDataValue("shield_enabled"));
		}
		foreach (DbObject o in objects.Where(o => o.getDataValue("name") != "electricity_shield"))
		{
			DbObject data = ObjectStorageDataManager.getI.getDataForItemWithName(o.getDataValue("name"));
			// Every other object starts in its base_state, and an object marked unique appears
			// once in the whole tower.
			Assert.Equal(data.getDataValue("base_state"), o.getDataValue("state"));
			if (data.getDataValue("unique") == "True")
				Assert.Single(objects, x => x.getDataValue("name") == o.getDataValue("name"));
		}
	}

	/// <summary>
	/// Path prefix of the perk buttons in the main menu.
	/// </summary>
	const string Perks = "MainMenu/perks_menu/perks/";

	// The unlocked perks offered in the main menu's perk choice.
	static string[] Offered() => Scenes.Find(Perks.TrimEnd('/')).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();

	[Fact]
	public void Job17_Perks()
	{
		Fresh();
		Scenes.RegisterPrefabs();
		Load("main_menu");
		Click("MainMenu/buttons/perks");
		// The offered perks are exactly the unlocked ones in the default data, in the same order.
		Assert.Equal(Default.SelectNodes("//perks/record[@is_unlocked='True']/@name").Cast<XmlNode>().Select(a => a.Value), Offered());
		Click(Perks + "ACTIVE_PERK_1");
		Click(Perks + "PASSIVE_PERK_1");
		// Picking one active and one passive perk marks both as chosen.
		Assert.True(Scenes.Find(Perks + "ACTIVE_PERK_1/chosen").activeSelf && Scenes.Find(Perks + "PASSIVE_PERK_1/chosen").activeSelf);
		Click("MainMenu/perks_menu/close");
		Click("MainMenu/buttons/new_game");
		Click("MainMenu/difficulty_menu/tutorial");
		Click("MainMenu/difficulty_menu/level_2");
		// Space is pressed once the cutscene scene has run a little over a second.
		Run(1.1f);
		Key(KeyCode.Space);
		Run(30, () => levels.Last() == "load_house_scene");
		Run(0.5f);
		// The perks picked in the menu show as the house UI's perk icons.
		Assert.Equal(new[] { "ACTIVE_PERK_1", "PASSIVE_PERK_1" }, new[] { "active/icon", "passive/icon" }.Select(p => Scenes.Find("UI/CharacterInfo/perks/" + p).GetComponent<tk2dSprite>().CurrentSprite.name));
		Assert.Equal("ready", PerksManager.getI.getStateOfCurrentActivePerk());
		Func<int> updates = Count("uiUpdatePerks");
		Click("UI/CharacterInfo/perks/active");
		int cooldown = int.Parse(Def("//perks/record[@name='ACTIVE_PERK_1']/@cooldown"));
		// Using the active perk turns its state into its cooldown count, posts one uiUpdatePerks
		// and disables the button's collider.
		Assert.Equal(cooldown.ToString(), PerksManager.getI.getStateOfCurrentActivePerk());
		Assert.Equal(1, updates());
		Assert.False(Scenes.Find("UI/CharacterInfo/perks/active").GetComponent<BoxCollider>().enabled);
		Character hero = Character.getInstance();
		float food = hero.model.food;
		Walk(hero, "floor_99/room_center");
		// While the perk runs, the walk to floor 99 costs no food and the counter falls below the
		// cooldown.
		Assert.Equal(food, hero.model.food);
		Assert.True(int.Parse(PerksManager.getI.getStateOfCurrentActivePerk()) < cooldown);
		while (PerksManager.getI.getStateOfCurrentActivePerk() != "1")
			NotificationCenter.getI.postNotification("hungerIteration", null);
		NotificationCenter.getI.postNotification("hungerIteration", null);
		// The loop stops at "1"; one more hungerIteration turns the perk ready, not "0".
		Assert.Equal("ready", PerksManager.getI.getStateOfCurrentActivePerk());

		// first is the smallest rooms_to_unlock among the locked perks.
		int first = Db.fetch("perks").Cast<DbObject>().Where(p => p.getDataValue("is_unlocked") == "False").Min(p => int.Parse(p.getDataValue("rooms_to_unlock")));
		// Each checkForNewPerks call stands for one more known room: with known_rooms 0 and first
		// 5, calls 1 to 4 unlock nothing and the fifth unlocks every perk whose threshold is 5.
		for (int i = int.Parse(Row("settings").getDataValue("known_rooms")) + 1; i < first; i++)
			PerksManager.getI.checkForNewPerks();
		Assert.Empty(PerksManager.getI.getNewPerks());
		PerksManager.getI.checkForNewPerks();
		string[] unlocked = PerksManager.getI.getNewPerks().Cast<DbObject>().Select(p => p.getDataValue("name")).ToArray();
		Assert.Equal(Default.SelectNodes("//perks/record[@is_unlocked='False' and @rooms_to_unlock='" + first + "']/@name").Cast<XmlNode>().Select(a => a.Value), unlocked);
		// Reading the new perks empties the list.
		Assert.Empty(PerksManager.getI.getNewPerks());
		Load("main_menu");
		Click("MainMenu/buttons/perks");
		Assert.Contains(unlocked[0], Offered());
	}

	[Fact]
	public void Job18_LevelsAndSkills()
	{
		Character hero = House();
		XmlNodeList levels = Default.SelectNodes("//experience_levels/record");
		Func<int, int> exp = i => int.Parse(levels[i].Attributes["exp"].Value);
		Func<int> posted = Count("newExperienceLevel");
		// One point short of the first threshold leaves the hero at level 1.
		ExperienceManager.getI.addExperience(exp(0) - 1);
		Assert.Equal("1", hero.model.specs.getDataValue("level"));
		// The total becomes exactly exp(2), which crosses three thresholds at once: three
		// newExperienceLevel posts and the skill points of all three levels.
		ExperienceManager.getI.addExperience(exp(2) - exp(0) + 1);
		Assert.Equal(levels[2].Attributes["level"].Value, hero.model.specs.getDataValue("level"));
		Assert.Equal(3, posted());
		int points = int.Parse(levels[0].Attributes["skill_points"].Value) + int.Parse(levels[1].Attributes["skill_points"].Value) + int.Parse(levels[2].Attributes["skill_points"].Value);
		Assert.Equal(points.ToString(), hero.model.specs.getDataValue("free_skill_points"));
		Assert.Equal(exp(2).ToString(), hero.model.specs.getDataValue("exp"));

		Key(KeyCode.I);
		Click("UI/Modal/Inventory/character_info_button");
		const string info = "UI/Modal/Inventory/character_info/";
		Assert.EndsWith(": " + levels[2].Attributes["level"].Value, Scenes.Find(info + "level_txt").GetComponent<tk2dTextMesh>().text);
		int strength = int.Parse(hero.model.specs.getDataValue("strength"));
		// The loop clicks once more than there are points; the extra click changes nothing, and
		// the plus button hides at zero points.
		for (int i = 0; i <= points; i++)
			Click(info + "skills/strength/plus");
		Assert.Equal((strength + points).ToString(), hero.model.specs.getDataValue("strength"));
		Assert.Equal("0", hero.model.specs.getDataValue("free_skill_points"));
		Assert.False(Scenes.Find(info + "skills/strength/plus").activeSelf);
	}

	[Fact]
	public void Job24_Achievements()
	{
		Fresh();
		string log = Log(() =>
		{
			AchievementsManager.getI.achievementUnlocked("achievement_1");
			AchievementsManager.getI.ShowAuthRequest = false;
			AchievementsManager.getI.achievementUnlocked("achievement_2");
		});
		// Only one authenticate line is logged: the first unlock, made while ShowAuthRequest is
		// still on.
		Assert.Single(log.Split('\n'), l => l.Trim() == "authenticate");
		Db.addEqualCriteria("is_unlocked", "True");
		Assert.Equal(new[] { "achievement_1", "achievement_2" }, Names("achievements", "id"));

		XmlDocument old = Default;
		// An older save without the achievements table, whose other data has to survive the load.
		old.DocumentElement.RemoveChild(old.SelectSingleNode("//achievements"));
		old.SelectSingleNode("//character/record/@floor_name").Value = "floor_42";
		Db.loadWithOutsideSaves(old.OuterXml);
		Load("start");
		// After the start scene the achievements table is back with the default ids, while the
		// character keeps floor_42.
		Assert.Equal(Default.SelectNodes("//achievements/record/@id").Cast<XmlNode>().Select(a => a.Value), Names("achievements", "id"));
		Assert.Equal("floor_42", Row("character").getDataValue("floor_name"));
	}

	// ---- the managers' rules ----

	[Fact]
	public void NewGameResetsTheRunOnly()
	{
		Fresh();
		Set("character", "food", 3);
		Set("character_specs", "level", 9);
		DbObject extra = new DbObject("floors");
		extra.setDataValue("name", "floor_99");
		Db.insert(extra, true);
		Set("settings", "passive_perk", "PASSIVE_PERK_2");
		Set("settings", "active_perk", "ACTIVE_PERK_1");
		Set("settings", "active_perk_state", "42");
		Set("perks", "is_unlocked", "True", 1);
		Set("achievements", "is_unlocked", "True");
		Set("cutscenes", "is_unlocked", "True", 1);
		// beginNewGame and startWithPerks run on a save that mixes run data (food, level, floors,
		// active perk state) with lasting data (perk choice, unlocks).
		SavesManager.getI.beginNewGame();
		PerksManager.getI.startWithPerks();

		// Run data returns to the defaults; the chosen passive perk and every unlock stay, the
		// active perk is ready again, and the save file on disk already holds the change.
		Assert.Equal(Def("//character/record/@food"), Row("character").getDataValue("food"));
		Assert.Equal(Def("//character_specs/record/@level"), Row("character_specs").getDataValue("level"));
		Assert.Equal(new[] { "Home" }, Names("floors"));
		Assert.Equal("PASSIVE_PERK_2", SettingsManager.getI.passivePerk);
		Assert.Equal("ready", PerksManager.getI.getStateOfCurrentActivePerk());
		Assert.Equal("True", Row("perks", 1).getDataValue("is_unlocked"));
		Assert.Equal("True", Row("achievements").getDataValue("is_unlocked"));
		Assert.Equal("True", Row("cutscenes", 1).getDataValue("is_unlocked"));
		Assert.Contains("PASSIVE_PERK_2", File.ReadAllText(Path.Combine(Data, "Savegames", "Db.xml")));
	}

	[Fact]
	public void DbVersionCheckReplacesAnOtherVersionOnly()
	{
		Fresh();
		Set("character", "food", 3);
		// A matching db_version leaves the data alone.
		SavesManager.getI.checkDbVersion();
		Assert.Equal("3", Row("character").getDataValue("food"));
		Set("settings", "db_version", "old");
		SavesManager.getI.checkDbVersion();
		// Any other db_version replaces the data, the version included, with the defaults.
		Assert.Equal(Def("//character/record/@food"), Row("character").getDataValue("food"));
		Assert.Equal(Def("//settings/record/@db_version"), Row("settings").getDataValue("db_version"));
	}

	[Fact]
	public void ActivePerkKinds()
	{
		Fresh();
		Set("settings", "active_perk", "ACTIVE_PERK_5");
		Set("settings", "active_perk_state", "ready");
		PerksManager.getI.useActivePerk();
		// ACTIVE_PERK_5 turns prepared and stays so through a path step and startWithPerks.
		Assert.Equal("prepared", PerksManager.getI.getStateOfCurrentActivePerk());
		PerksManager.getI.characterPathIteration();
		PerksManager.getI.startWithPerks();
		Assert.Equal("prepared", PerksManager.getI.getStateOfCurrentActivePerk());

		Set("settings", "active_perk", "ACTIVE_PERK_2");
		Set("settings", "active_perk_state", "ready");
		PerksManager.getI.useActivePerk();
		PerksManager.getI.characterPathIteration();
		// ACTIVE_PERK_2 is used up after one path step.
		Assert.Equal("used", PerksManager.getI.getStateOfCurrentActivePerk());

		Set("settings", "active_perk", "ACTIVE_PERK_1");
		Set("settings", "active_perk_state", "5");
		PerksManager.getI.useActivePerk();
		// While the cooldown count stands at 5, use changes nothing.
		Assert.Equal("5", PerksManager.getI.getStateOfCurrentActivePerk());
	}

	[Fact]
	public void PhoneQuestsCompleteOnTheirTarget()
	{
		Fresh();
		Func<int> phone = Count("showQuestPhone");
		int offset = int.Parse(Def("//quests/record[1]/@floor_offset")), reward = int.Parse(Def("//quests/record[1]/@experience"));
		string room = Def("//quests/record[1]/@target_room");
		// Using quest 2's target before quest 2 starts does not complete it; it still reads new
		// below.
		QuestsManager.getI.interactiveObjectUsed(Def("//quests/record[2]/@target_object"));
		QuestsManager.getI.startNextQuest(50);
		Assert.Equal(1, phone());
		Assert.Equal(Def("//quests/record[1]/@from"), (string)QuestsManager.getI.tempSms["from"]);
		Assert.Equal(Def("//quests/record[1]/@body"), (string)QuestsManager.getI.tempSms["body"]);
		// The target is floor 50 + offset in the target room: the wrong room there, the right room
		// on floor 50 and deadManUsed all leave the quest active.
		QuestsManager.getI.heroComesToRoom(50 + offset, room == "left" ? "right" : "left");
		QuestsManager.getI.heroComesToRoom(50, room);
		QuestsManager.getI.deadManUsed();
		Assert.Equal(new[] { "active", "new", "new" }, Names("quests", "state"));
		QuestsManager.getI.heroComesToRoom(50 + offset, room);
		Assert.Equal(new[] { "done", "new", "new" }, Names("quests", "state"));
		// Completing the quest gives its experience reward.
		Assert.Equal(reward.ToString(), Row("character_specs").getDataValue("exp"));
		QuestsManager.getI.startNextQuest(50);
		QuestsManager.getI.interactiveObjectUsed(Def("//quests/record[2]/@target_object"));
		Assert.Equal("done", Names("quests", "state")[1]);
	}
}
