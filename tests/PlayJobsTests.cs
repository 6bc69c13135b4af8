// Jobs 2-9 played through the host's scenes (example/Scenes.cs), and the rules they rest on that need a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Each test builds its scene with House, Fresh and Load, then drives it by clicks, keys and timed
/// runs.
/// </summary>
public class PlayJobsTests
{
	// One round: the enemy's panel, a zone to hit, then the hit and the answer play out.
	static void Hit(BaseEnemy enemy, int zone = 0)
	{
		Click("UI/enemies/*/avatar");
		Click("UI/Modal/attack_zones/" + enemy.enemyType + "/zones/zone_" + zone);
		// Waits at most 5 s for the round to end and the hero to be free to move, then lets it
		// settle for half a second.
		Run(5, () => !Character.getInstance().fightingManager.fightingIterationIsInProgress && !Character.getInstance().isLockedForMoving);
		Run(0.5f);
	}

	// The hero in the hall of floor 99 facing this enemy, fighting ready.
	static BaseEnemy Fight(Character hero, string enemy)
	{
		Walk(hero, "floor_99/room_center");
		Run(5, () => !hero.fightingManager.fightingIterationIsInProgress);
		Run(1);
		// The hero has to end the walk next to the enemy, or the fight tests below have nothing to
		// hit.
		Assert.True(hero.isNearEnemy);
		return Scenes.Find("Level/floor_99/room_center/enemies/" + enemy).GetComponent<BaseEnemy>();
	}

	// ---- jobs ----

	[Fact]
	public void Job02_SplashAndLanguage()
	{
		Fresh();
		Set("settings", "lang", "default");
		Set("settings", "resol_w", "1280");
		Set("settings", "resol_h", "720");
		// With lang "default" and a saved 1280x720, the start scene logs that resolution.
		Assert.Contains("Screen: 1280x720 fullscreen", Log(() => Load("start")));
		Run(0.5f);
		Test test = GameObject.Find("Test").GetComponent<Test>();
		// The publisher logo shows first, fading; the developer logo waits until it has faded out.
		Assert.True(test.publisherLogo.gameObject.activeSelf && test.publisherLogo.color.a > 0);
		Assert.False(test.developerLogo.gameObject.activeSelf);
		// "default" resolves to English in both the settings and the language manager.
		Assert.Equal("en", SettingsManager.getI.lang);
		Assert.Equal("en", LanguageManager.Instance.language);
		Run(10, () => test.developerLogo.gameObject.activeSelf);
		Assert.True(test.publisherLogo.color.a <= 0);
		Run(10, () => levels.Count > 1);
		// The splash leads to the loader scene and then to the main menu.
		Assert.Equal(new[] { "start", "load_main_menu_scene" }, levels.Take(2));
		Run(0.1f);
		Assert.Equal("main_menu", levels.Last());

		SettingsManager.getI.lang = "de";
		SettingsManager.getI.resolutionWidth = "800";
		SettingsManager.getI.resolutionHeight = "600";
		levels.Clear();
		// A saved 800x600 is not applied: the log shows 1920x1080 and the width setting reads "0"
		// afterwards.
		Assert.Contains("Screen: 1920x1080 fullscreen", Log(() => Load("start")));
		Assert.Equal("0", SettingsManager.getI.resolutionWidth);
		Run(0.1f);
		Assert.Equal("de", SettingsManager.getI.lang);
		Key(KeyCode.Space);
		// Space skips the splash at once.
		Assert.Equal("load_main_menu_scene", levels[1]);
	}

	[Fact]
	public void Job03_MainMenuDifficultyNewGame()
	{
		Fresh();
		Scenes.RegisterPrefabs();
		Load("main_menu");
		Run(0.1f);
		// A fresh save hides continue.
		Assert.False(Scenes.Find("MainMenu/buttons/continue").activeSelf);
		Click("MainMenu/buttons/new_game");
		Assert.True(Scenes.Find("MainMenu/difficulty_menu").activeSelf);
		Click("MainMenu/difficulty_menu/level_4");
		// Hardcore (level_4) loads nothing while it is not available.
		Assert.Single(levels);
		string tutorial = Row("settings").getDataValue("tutorial");
		Click("MainMenu/difficulty_menu/tutorial");
		// The tutorial button toggles the tutorial setting.
		Assert.NotEqual(tutorial, Row("settings").getDataValue("tutorial"));
		Click("MainMenu/difficulty_menu/level_3");
		Assert.Equal("3", Row("settings").getDataValue("difficulty"));
		Assert.Equal("load_cutscenes_showcase_scene", levels.Last());
		// Choosing level 3 stores the difficulty, goes to the cutscenes and unlocks start_1.
		Assert.Equal("True", Db.getDataFromTable("cutscenes", "name", "start_1").getDataValue("is_unlocked"));
		Run(1.1f);
		Key(KeyCode.Space);
		HashSet<string> shown = new HashSet<string>();
		// The loading text is sampled each frame until the house loads; at least one percentage
		// other than 1% has to be seen.
		Run(30, () => { GameObject t = Scenes.Find("preload_overlay/loading/texts/loading_txt"); if (t != null) shown.Add(t.GetComponent<tk2dTextMesh>().text); return levels.Last() == "load_house_scene"; });
		Assert.Equal("load_house_scene", levels.Last());
		Assert.Contains(shown, t => t.EndsWith("%") && !t.EndsWith(" 1%"));
		// 100 floor rows: Home plus 99 generated floors.
		Assert.Equal(100, Db.fetch("floors").Count);
		Run(0.5f);
		Assert.Equal("Home", Character.getInstance().model.floor_name);

		levels.Clear();
		Load("main_menu");
		Run(0.1f);
		Click("MainMenu/buttons/continue");
		// Continue, now shown, goes straight to the house.
		Assert.Equal("load_house_scene", levels.Last());

		Fresh();
		Set("settings", "is_hc_available", "True");
		Scenes.RegisterPrefabs();
		Load("main_menu");
		Run(0.1f);
		Click("MainMenu/buttons/new_game");
		Click("MainMenu/difficulty_menu/level_4");
		// Once is_hc_available is set, level_4 is accepted.
		Assert.Equal("4", Row("settings").getDataValue("difficulty"));
		Run(5.5f);
		Key(KeyCode.Space);
		Run(30, () => levels.Last() == "load_house_scene");
		Assert.Equal(100, Db.fetch("floors").Count);
	}

	[Fact]
	public void Job04_LevelBuiltFromTheSave()
	{
		Func<int> ready = null;
		// The setup callback starts counting before the scene loads, so the single gameDataReady
		// post is counted.
		Character hero = House("98/left", () => ready = Count("gameDataReady"), "98/left/wardrobe/used", "97/center/enemy_1", "98/right/desk");
		Assert.Equal(1, ready());
		Transform level = GameObject.Find("Level").transform;
		// The active floor_ children are exactly floor_1 to floor_99, compared in sorted order.
		Assert.Equal(Enumerable.Range(1, 99).Select(i => "floor_" + i).OrderBy(n => n), level.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).Where(n => n.StartsWith("floor_")).OrderBy(n => n));
		// No template Floor object is left in the scene.
		Assert.Null(level.Find("Floor"));
		Transform f98 = level.Find("floor_98");
		Assert.Equal("98", f98.Find("hall_floor_number").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(Floor(98).getDataValue("right_background"), f98.Find("room_right/room_background").GetComponent<tk2dSprite>().CurrentSprite.name);
		// The known left room has no unknown cover; the right room keeps its cover.
		Assert.Null(f98.Find("room_left/unknown"));
		Assert.NotNull(f98.Find("room_right/unknown"));
		Assert.Equal(98, f98.Find("lift").GetComponent<Lift>().floorNum);
		// The wardrobe saved as used is inactive, while the desk stays active.
		Assert.False(f98.Find("room_left/items/wardrobe").GetComponent<InteractiveContainer>().isActive);
		Assert.True(f98.Find("room_right/items/desk").GetComponent<InteractiveContainer>().isActive);
		Assert.NotNull(level.Find("floor_97/room_center/enemies/enemy_1").GetComponent<BaseEnemy>());
		// Every object saved for floor 50 is found under its room, searched two levels deep.
		foreach (DbObject o in Objects(50))
			Assert.NotNull(level.Find("floor_50/room_" + o.getDataValue("room")).Cast<Transform>().SelectMany(t => t.Cast<Transform>()).FirstOrDefault(t => t.name == o.getDataValue("name")));
		Assert.Equal(f98.Find("room_left/waypoint").gameObject, hero.pathfinder.currentWayPoint);
		Assert.Equal(f98.Find("room_left/waypoint").position, hero.transform.position);
		// The hero starts on the left room's waypoint of floor 98.
		Assert.Equal(new[] { "floor_98", "room_left" }, new[] { hero.model.floor_name, hero.model.room_name });

		// The halls' top waypoint with a spare slot: each side of a floor's link goes to its own last slot.
		Headless.ClearScene();
		Scenes.load_house_scene();
		WayPoint top = Scenes.Find("Level/Floor/other_waypoints/point_hall_top").GetComponent<WayPoint>();
		// Keeps the first link and leaves two empty slots.
		top.connectedPoints = new[] { top.connectedPoints[0], null, null };
		Run(0.5f);
		level = GameObject.Find("Level").transform;
		// Home's exit links to floor_99's top point through slot 1.
		Assert.Same(level.Find("floor_99/other_waypoints/point_hall_top").gameObject, level.Find("Home/waypoint_out").GetComponent<WayPoint>().connectedPoints[1]);
	}

	[Fact]
	public void Job05_WalkBetweenRoomsAndFloors()
	{
		Character hero = House("", null, "99/center/-", "99/left/door_locker_2_left", "98/center/-", "98/right/-");
		float food = hero.model.food;
		HashSet<string> floors = new HashSet<string>(), doors = new HashSet<string>();
		tk2dSprite door = Scenes.Find("Level/floor_98/room_right/door").GetComponent<tk2dSprite>();
		Click("Level/floor_98/room_right");
		// Samples floor and door sprite on each frame of the walk from Home to floor 98's right
		// room.
		Run(60, () => { floors.Add(hero.model.floor_name); doors.Add(door.CurrentSprite?.name); return !hero.pathfinder.isMoving; });
		Run(0.5f);
		Assert.Equal(new[] { "floor_98", "room_right" }, new[] { hero.model.floor_name, hero.model.room_name });
		Assert.Contains("floor_99", floors);
		Assert.Contains("door_open", doors);
		Assert.Equal("door_close", door.CurrentSprite.name);
		Assert.Equal("True", Floor(98).getDataValue("right_known"));
		Assert.Equal("True", Floor(98).getDataValue("center_known"));
		Assert.Null(Scenes.Find("Level/floor_98/room_right/unknown"));
		// The walk passes floor 99, opens and then shuts the door, marks the rooms it enters as
		// known, and uses up food.
		Assert.True(hero.model.food < food);

		List<string> said = Talk();
		Walk(hero, "floor_99/room_left");
		Assert.Contains(said, t => t.EndsWith("KEY_PHRASE"));
		Assert.Equal(new[] { "floor_99", "room_center" }, new[] { hero.model.floor_name, hero.model.room_name });
		// Floor 99's left room is locked by door_locker_2_left: the hero stops in the center, says
		// KEY_PHRASE, and the room stays unknown.
		Assert.Equal("False", Floor(99).getDataValue("left_known"));
	}

	[Fact]
	public void Job06_SearchObjectsForLoot()
	{
		Character hero = House("", () => Known(99, "left", "right", "center"), "99/left/wardrobe", "99/right/paper", "99/center/-");
		// An item without an interactive component, before the wardrobe.
		Transform left = Scenes.Find("Level/floor_99/room_left/items").transform;
		// An item without an interactive component in the room with the wardrobe.
		Scenes.C<RoomObject>(left.gameObject, "no_component");
		left.Find("wardrobe").parent = left;
		Walk(hero, "floor_99/room_left");
		int items = Db.fetch("character_inventory").Cast<DbObject>().Sum(r => int.Parse(r.getDataValue("count")));
		List<string> said = Talk();
		Click("Level/floor_99/room_left/items/wardrobe");
		int got = Db.fetch("character_inventory").Cast<DbObject>().Sum(r => int.Parse(r.getDataValue("count"))) - items;
		// The wardrobe either gives loot or the hero says EMPTY_PHRASE.
		Assert.True(got > 0 || said.Any(t => t.EndsWith("EMPTY_PHRASE")));
		// One LootItem appears in the UI for each item gained.
		Assert.Equal(got, GameObject.Find("UI").transform.Cast<Transform>().Count(t => t.GetComponent<LootItem>() != null));
		Assert.Equal("used", State(99, "wardrobe"));
		Click("Level/floor_99/room_left/items/wardrobe");
		// A second search of the used wardrobe adds nothing.
		Assert.Equal(items + got, Db.fetch("character_inventory").Cast<DbObject>().Sum(r => int.Parse(r.getDataValue("count"))));

		Walk(hero, "floor_99/room_right");
		Click("Level/floor_99/room_right/items/paper");
		// The paper adds a journal entry of storyline type.
		Assert.Equal("storyline", Item(Row("journal").getDataValue("identity"), "type"));
		Assert.Equal("used", State(99, "paper"));
	}

	/// <summary>
	/// House with these items added and the PC inventory opened with I.
	/// </summary>
	static Character Bag(params string[] items)
	{
		Character hero = House();
		foreach (string i in items) hero.model.addInventoryItem(i, 1);
		Key(KeyCode.I);
		Assert.True(Scenes.Find("UI/Modal/Inventory/InventoryList").activeInHierarchy);
		return hero;
	}

	[Fact]
	public void Job07_Inventory()
	{
		Character hero = Bag("chocolate", "pipe", "small_med", "knuckles");
		Transform[] shown = Scenes.Find(Items.TrimEnd('/')).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal(Db.fetch("character_inventory").Count, shown.Count(t => t.GetComponent<UI_PC_InventoryItem>() != null));
		Assert.Equal(2, shown.Count(t => t.GetComponent<UI_PC_InventoryItem>() == null));
		// The counter reads 2, so the house starts with one chocolate besides the one added here.
		Assert.Equal("2", Scenes.Find(Items + "*:chocolate/counter").GetComponent<tk2dTextMesh>().text);
		GameObject trash = Scenes.Find("UI/Modal/Inventory/InventoryList/trash");
		Assert.False(trash.activeSelf);
		Icon("pipe");
		Assert.True(trash.activeSelf);
		Assert.NotEqual("", Scenes.Find("UI/Modal/Inventory/InventoryList/item_info/name_txt").GetComponent<tk2dTextMesh>().text ?? "");
		Click("UI/Modal/Inventory/InventoryList/weapons_changer/item_2");
		Icon("knuckles");
		Click("UI/Modal/Inventory/InventoryList/weapons_changer/item_1");
		// Selecting an item and then a weapon slot puts it there: knuckles in slot 1, pipe in slot
		// 2, and the current weapon stays pipe.
		Assert.Equal(new[] { "knuckles", "pipe", "pipe" }, new[] { "fighting_item_1", "fighting_item_2", "current_weapon" }.Select(f => Row("character").getDataValue(f)));

		hero.model.food = 50;
		// A double click eats: food rises by the item's energy, health by its health value, and
		// one of each item is used.
		Icon("chocolate", 2);
		Assert.Equal(50 + float.Parse(Item("chocolate", "energy")), hero.model.food);
		Assert.Equal(1, Has("chocolate"));
		hero.model.health = 50;
		Icon("small_med", 2);
		Assert.Equal(50 + float.Parse(Item("small_med", "health")), hero.model.health);
		Assert.Equal(0, Has("small_med"));

		int before = Db.fetch("character_inventory").Count;
		Key(KeyCode.Escape);
		Key(KeyCode.I);
		Icon("pipe");
		Click("UI/Modal/Inventory/InventoryList/trash");
		Assert.Equal(0, Has("pipe"));
		// The row count stays the same and a material item is present after the pipe is trashed.
		Assert.Equal(before, Db.fetch("character_inventory").Count);
		Assert.Contains(Db.fetch("character_inventory").Cast<DbObject>(), r => Item(r.getDataValue("identity"), "type") == "material");
		hero.model.removeInventoryItem("chocolate");
		Icon("knuckles");
		Click("UI/Modal/Inventory/InventoryList/weapons_changer/item_2");
		// After the inventory changes outside the UI, the list shows one item widget per row.
		Assert.Equal(Db.fetch("character_inventory").Count, Scenes.Find(Items.TrimEnd('/')).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf && t.GetComponent<UI_PC_InventoryItem>() != null));
		Key(KeyCode.Escape);
		Run(0.5f);
		Assert.False(Scenes.Find("UI/Modal/Inventory").activeSelf);
		InvItem weapon = new GameObject("weapon").AddComponent<InvWeaponItem>();
		// A weapon cannot be used from the inventory.
		Assert.False(weapon.use());
	}

	/// <summary>
	/// Parses with the invariant culture because Job09 sets de-DE, where "." is a group separator
	/// and a value such as "1.5" would parse wrong.
	/// </summary>
	static float Var(string name) => float.Parse(Def("//random_generation_vars/record[@name='" + name + "']/@value"), System.Globalization.CultureInfo.InvariantCulture);

	// On hardcore, with two weapons in the fighting slots, on a system whose decimal separator is a comma (de-DE).
	[Fact]
	public void Job09_Combat()
	{
		// Difficulty and culture are set in the setup callback, before the scene is built.
		Character hero = House("", () => { Set("settings", "difficulty", "4"); System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); }, "99/center/enemy_1", "99/left/-", "99/right/-");
		foreach (string w in new[] { "pipe", "knuckles" }) hero.model.addInventoryItem(w, 1);
		hero.model.fightingItemFirst = "pipe";
		hero.model.fightingItemSecond = "knuckles";
		// With speed and dexterity at 0, the hero gets no extra move and dodges nothing.
		hero.model.setAnySpec("speed", "0");
		hero.model.setAnySpec("dexterity", "0");
		BaseEnemy enemy = Fight(hero, "enemy_1");
		Assert.Contains(enemy, hero.fightingManager.currentEnemies.Cast<BaseEnemy>());
		Assert.Equal(enemy.baseHealth, enemy.health);
		Assert.Equal("pipe", hero.model.current_weapon);
		Click("UI/weapons_changer/item_2");
		Run(1);
		Assert.Equal("knuckles", hero.model.current_weapon);
		float least = enemy.health, k = Var("difficulty_4"), s = Var("enemy_scatter") / 100, c = Var("enemy_crit_koeff");
		List<float> lost = new List<float>();
		// At most 40 rounds; health is reset to 100 each round so every loss can be measured, and
		// zones are cycled.
		for (int i = 0; i < 40 && !enemy.isDead; i++)
		{
			hero.model.health = 100;
			Hit(enemy, i % enemy.zonesPercents.Length);
			lost.Add(100 - hero.model.health);
			Assert.True(enemy.health <= least);
			least = enemy.health;
		}
		Assert.True(enemy.isDead);
		// Damage ranges are formatted in the current culture, with commas.
		Assert.Equal("6,75 - 9,75", Scenes.Find("UI/Modal/attack_zones/enemy_1/zones/zone_1/damage_num").GetComponent<tk2dTextMesh>().text);
		Assert.Contains(lost, l => l > 0);
		// Each loss is 0 or lies in damage × (1 ± scatter) × k, the top also times (1 + crit),
		// within 0.1; with damage 10, scatter 20%, k 1.5 and crit 0.5 the band runs from 12 to 27.
		Assert.All(lost, l => Assert.True(l == 0 || l >= enemy.damage * (1 - s) * k - 0.1f && l <= enemy.damage * (1 + s) * k * (1 + c) + 0.1f, l + ""));
		Assert.False(hero.fightingManager.fightingIsBegin);
		Assert.Equal(enemy.experience.ToString(), hero.model.specs.getDataValue("exp"));
		// A dead enemy waits as dead_not_used; clicking its body makes it dead and inactive.
		Assert.Equal("dead_not_used", State(99, "enemy_1"));
		Click("Level/floor_99/room_center/enemies/enemy_1");
		Assert.Equal("dead", State(99, "enemy_1"));
		Assert.False(enemy.isActive);
		Walk(hero, "floor_98/room_center");
		// After the fight the hero can leave the floor.
		Assert.Equal("floor_98", hero.model.floor_name);
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void ExtraMoveAndRunningAway()
	{
		Character hero = House("", null, "99/center/enemy_1", "99/left/-", "99/right/-", "98/center/-");
		BaseEnemy enemy = Fight(hero, "enemy_1");
		hero.model.setAnySpec("speed", "100");
		float health = hero.model.health;
		Func<int> answers = Count("EnemyAttackMoment");
		enemy.health = 1000;
		Hit(enemy);
		// With speed 100 the first hit gets no answer and costs no health; the second hit does get
		// one.
		Assert.Equal(0, answers());
		Assert.Equal(health, hero.model.health);
		Hit(enemy);
		Assert.Equal(1, answers());

		hero.model.setAnySpec("speed", "0");
		hero.model.setAnySpec("dexterity", "0");
		Hit(enemy);
		// Running to floor 98 while the fight goes on: the enemy keeps answering, the fight ends
		// and the enemy lives.
		Click("Level/floor_98/room_center");
		Run(20, () => hero.model.floor_name == "floor_98" && !hero.pathfinder.isMoving);
		Assert.True(answers() >= 3);
		Assert.True(hero.model.health < health);
		Assert.False(hero.fightingManager.fightingIsBegin);
		Assert.Equal("floor_98", hero.model.floor_name);
		Assert.False(enemy.isDead);

		// Back, the enemy killed: the room, shown and hidden again meanwhile, is cleared once.
		Fight(hero, "enemy_1");
		Func<int> cleared = Count("noEnemyInRoom");
		hero.model.setAnySpec("speed", "100");
		enemy.health = 1;
		for (int i = 0; i < 10 && !enemy.isDead; i++) Hit(enemy);
		Assert.True(enemy.isDead);
		// Killing the enemy posts noEnemyInRoom once, even though the room was shown and hidden
		// meanwhile.
		Assert.Equal(1, cleared());
	}

	[Fact]
	public void EnemySixPoisonsAsItDiesAndEnemyFourHitsDouble()
	{
		Character hero = House("", null, "99/center/enemy_6", "99/left/-", "99/right/-", "98/center/enemy_4");
		EnemySix six = Fight(hero, "enemy_6") as EnemySix;
		float damage = six.damage;
		hero.model.setAnySpec("speed", "0");
		hero.model.setAnySpec("dexterity", "0");
		six.health = 100000;
		for (int i = 0; i < 60 && !six.isDead; i++) { hero.model.health = 100; Hit(six); }
		Assert.True(six.isDead);
		// Before enemy_6 dies its damage doubles and it poisons the hero; it stays active in state
		// dead_not_used_2.
		Assert.Equal(2 * damage, six.damage);
		Assert.True(hero.model.isPoison);
		Assert.Equal("dead_not_used_2", State(99, "enemy_6"));
		Assert.True(six.isActive);

		BaseEnemy four = Scenes.Find("Level/floor_98/room_center/enemies/enemy_4").GetComponent<BaseEnemy>();
		four.sleep(false);
		float native = four.damage;
		HashSet<float> dealt = new HashSet<float>();
		for (int i = 0; i < 60; i++) { four.attack(true); dealt.Add(four.damage); }
		// Over 60 attacks, enemy_4 deals only its native damage or twice that, and both occur.
		Assert.Equal(new[] { native, 2 * native }, dealt.OrderBy(d => d));
	}

	// A recipe picked from the craft tab's list.
	const string Recipes = "UI/Modal/Inventory/craft/recipes/ScrollableArea/Content/*:";
	static void Recipe(string result) => Click(Recipes + result);

	static void Craft(string result) { Recipe(result); Click("UI/Modal/Inventory/craft/craft_button"); Run(1); }

	/// <summary>
	/// The selected identity of each of the four ingredient slots that passes the filter.
	/// </summary>
	static string[] Slots(UI_PC_Craft craft, Func<CraftSlot, bool> which) => Enumerable.Range(1, 4).Select(i => craft.transform.Find("ingredient_" + i).GetComponent<CraftSlot>()).Where(which).Select(c => c.selectedIdentity).ToArray();

	// The mobile inventory (Inventory, which the PC host does not build): the objects it looks up and its item prefab, opened.
	static GameObject MobileInventory()
	{
		GameObject icon = new GameObject("InvItem");
		// The children an InvItem looks up, registered as the InvItem prefab.
		Scenes.C<tk2dSprite>(icon, "Content"); Scenes.C<tk2dTextMesh>(icon, "counter"); Scenes.Obj(icon, "SelectedBack"); Scenes.C<tk2dUIItem>(icon); Scenes.C<InvItem>(icon);
		Headless.RegisterPrefab("InvItem", icon);
		GameObject g = new GameObject("MobileInventory");
		// Built inactive so that Inventory's Awake waits until the object is activated below,
		// after every child it looks up exists.
		g.SetActive(false);
		foreach (string p in new[] { "CloseInvButton", "InventoryList/ScrollableArea/Content/ITEMS", "ItemInfo/no_item_text", "ItemInfo/info_content/UseButton", "modal_center_anchor", "close_button_anchor" }) Scenes.Obj(g, p);
		foreach (string t in new[] { "ItemInfo/info_content/name_txt", "ItemInfo/info_content/item_param" }) Scenes.C<tk2dTextMesh>(g, t);
		foreach (string t in new[] { "tap_inventory", "tap_info", "tap_craft", "tap_journal" }) Scenes.C<tk2dUIItem>(g, t);
		Scenes.C<tk2dSprite>(g, "ItemInfo/info_content/icon"); Scenes.C<tk2dSprite>(g, "craft/result/result_icon"); Scenes.C<EventSounds>(g);
		for (int i = 1; i <= 4; i++)
		{
			GameObject s = Scenes.Obj(g, "craft/ingredient_" + i);
			foreach (string t in new[] { "item_info/info_content/item_param", "item_info/info_content/item_skills", "item_info/info_content/name_txt" }) Scenes.C<tk2dTextMesh>(s, t);
			Scenes.C<tk2dSprite>(s, "ingredient_icon"); Scenes.C<tk2dSprite>(s, "warning"); Scenes.C<tk2dSprite>(s, "plus").SetSprite("Number"); Scenes.Obj(s, "plus/+"); Scenes.C<tk2dUIItem>(s); Scenes.C<CraftSlot>(s);
		}
		g.AddComponent<Inventory>();
		g.SetActive(true);
		Run(0.05f);
		return g;
	}

	[Fact]
	public void Job08_CraftingAndHomeUpgrades()
	{
		Character hero = House();
		// The mobile inventory: both bandages placed for small_med + bandage leave none to place again, and craft nothing.
		hero.model.addInventoryItem("bandage");
		Transform inv = MobileInventory().transform, list = inv.Find("InventoryList/ScrollableArea/Content/ITEMS");
		Func<InvItem> bandage = () => list.Cast<Transform>().Select(t => t.GetComponent<InvItem>()).FirstOrDefault(n => n.model.getDataValue("identity") == "bandage");
		// Places the hero's two bandages in slots 1 and 2; none is left in the list afterwards.
		for (int i = 1; i <= 2; i++) { Press(bandage().GetComponent<tk2dUIItem>()); Press(inv.Find("craft/ingredient_" + i).GetComponent<tk2dUIItem>()); }
		Assert.Null(bandage());
		NotificationCenter.getI.postNotification("craftItems", null);
		// Crafting then makes no normal_med and keeps both bandages.
		Assert.Equal(new[] { 0, 2 }, new[] { Has("normal_med"), Has("bandage") });
		inv.gameObject.SetActive(false);

		foreach (string i in new[] { "nails", "scotch", "wood", "nails", "f1_apple" }) hero.model.addInventoryItem(i, 1);
		// Clicking the home table opens the inventory.
		Click("Level/Home/table");
		Assert.True(Scenes.Find("UI/Modal/Inventory/InventoryList").activeInHierarchy);
		UI_PC_Craft craft = Scenes.Find("UI/Modal/Inventory/craft").GetComponent<UI_PC_Craft>();
		Click("UI/Modal/Inventory/craft_button");
		Assert.True(craft.gameObject.activeInHierarchy);
		Craft("knuckles");
		Assert.Equal(1, Has("knuckles"));
		// Knuckles use one of the two nails and the scotch.
		Assert.Equal(new[] { 1, 0 }, new[] { Has("nails"), Has("scotch") });

		DbObject apple = Db.getDataFromTable("game_items", "identity", "f1_apple");
		apple.setDataValue("description", "sweet");
		Db.save(apple);
		Recipe("antidote");
		// For antidote, the apple fills one slot and one slot is unavailable.
		Assert.Equal(new[] { "f1_apple" }, Slots(craft, c => !c.isUnavailable && c.selectedIdentity != ""));
		Assert.Single(Slots(craft, c => c.isUnavailable));
		Scenes.Find("UI/Modal/Inventory/craft/ingredient_2").SendMessage("OnMouseDown");
		// Clicking a slot shows the item's description from the database, here the edited "sweet".
		Assert.Equal("InventoryItemDescription: sweet", Scenes.Find("UI/Modal/Inventory/craft/ingredient_2/item_info/info_content/item_description").GetComponent<tk2dTextMesh>().text);

		string table = Row("home_progress").getDataValue("table");
		Assert.Null(Scenes.Find(Recipes + "table_3"));
		Craft("table_2");
		Assert.Null(Scenes.Find(Recipes + "table_2"));
		Assert.NotNull(Scenes.Find(Recipes + "table_3"));
		// Crafting table_2 raises home_progress table by one, spends the nails and wood, removes
		// the table_2 recipe and makes table_3 known and listed.
		Assert.Equal((int.Parse(table) + 1).ToString(), Row("home_progress").getDataValue("table"));
		Assert.Equal(new[] { 0, 0 }, new[] { Has("nails"), Has("wood") });
		Assert.Null(Db.getDataFromTable("craft", "result_identity", "table_2"));
		Assert.Equal("True", Db.getDataFromTable("craft", "result_identity", "table_3").getDataValue("is_known"));
		// The home table's sprite follows the new level.
		Assert.Equal("table_" + (int.Parse(table) + 1), Scenes.Find("Level/Home/table").GetComponent<tk2dSprite>().CurrentSprite.name);

		// Makes antidote's third ingredient any_fruit in the row whose result is antidote.
		Set("craft", "identity_3", "any_fruit", Db.fetch("craft").Cast<DbObject>().ToList().FindIndex(r => r.getDataValue("result_identity") == "antidote"));
		hero.model.addInventoryItem("f1_banana", 1);
		NotificationCenter.getI.postNotification("layoutCraftRecipes", null);
		Run(0.1f);
		Recipe("antidote");
		// Both the apple and the banana now fill slots.
		Assert.Equal(new[] { "f1_apple", "f1_banana" }, Slots(craft, c => !c.isUnavailable && c.selectedIdentity != ""));
	}

	[Fact]
	public void CraftNeedsHomeWhereMarked()
	{
		Character hero = House("99/center");
		foreach (string i in new[] { "wood", "nails", "small_med", "bandage" }) hero.model.addInventoryItem(i, 1);
		Key(KeyCode.I);
		UI_PC_Craft craft = Scenes.Find("UI/Modal/Inventory/craft").GetComponent<UI_PC_Craft>();
		Click("UI/Modal/Inventory/craft_button");
		Craft("table_2");
		// Away from Home, table_2 is refused: needHome shows and nothing is spent.
		Assert.True(craft.needHome.gameObject.activeSelf);
		Assert.Equal(new[] { 1, 1 }, new[] { Has("wood"), Has("nails") });
		Assert.Equal(Def("//home_progress/record/@table"), Row("home_progress").getDataValue("table"));
		Craft("normal_med");
		// normal_med still crafts away from home.
		Assert.Equal(1, Has("normal_med"));
	}

	[Fact]
	public void InventoryDoubleClickRules()
	{
		Character hero = Bag("antidote", "f1_apple", "meat");
		DbObject vegan() => Db.getDataFromTable("achievement_vars", "name", "vegan_flag");
		hero.model.isPoison = true;
		Icon("antidote", 2);
		// The antidote cures poison; the apple sets vegan_flag to True and the meat sets it back
		// to False.
		Assert.False(hero.model.isPoison);
		Icon("f1_apple", 2);
		Assert.Equal("True", vegan().getDataValue("value"));
		Icon("meat", 2);
		Assert.Equal("False", vegan().getDataValue("value"));

		List<float> lost = new List<float>();
		for (int i = 0; i < 40; i++)
		{
			hero.model.addInventoryItem("overdue_milk", 1);
			NotificationCenter.getI.postNotification("inventoryLayoutItems", null);
			hero.model.health = 50;
			Icon("overdue_milk", 2);
			Assert.Equal(0, Has("overdue_milk"));
			lost.Add(50 - hero.model.health);
		}
		// Each glass of overdue_milk costs either 0 or 8 health, and both occur over the 40 tries.
		Assert.Equal(new[] { 0f, 8f }, lost.Distinct().OrderBy(l => l));
	}

	[Fact]
	public void LockedRoomsRefuseUnlessTheirLockIsOpen()
	{
		Character hero = House("", null, "99/center/-", "99/left/door_locker_1_left/used", "99/right/door_locker_2_right/invisible");
		List<string> said = Talk();
		Walk(hero, "floor_99/room_right");
		Assert.Equal("room_center", hero.model.room_name);
		// The right room, whose lock is invisible, refuses the hero with DOOR_LOCKED_PHRASE.
		Assert.Contains(said, t => t.EndsWith("DOOR_LOCKED_PHRASE"));
		Walk(hero, "floor_99/room_left");
		// The left room, whose lock is used, lets the hero in and becomes known.
		Assert.Equal(new[] { "floor_99", "room_left" }, new[] { hero.model.floor_name, hero.model.room_name });
		Assert.Equal("True", Floor(99).getDataValue("left_known"));
	}

	[Fact]
	public void PathAcrossFloorsUpAndDownAndChangedMidway()
	{
		Character hero = House("97/center", null, "98/center/-", "99/center/-", "99/left/-", "96/center/-");
		Click("Level/floor_96/room_center");
		Run(1);
		Assert.True(hero.pathfinder.isMoving);
		// A new target while walking down to floor 96 turns the path back up to Home.
		Walk(hero, "Home");
		Assert.Equal("Home", hero.model.floor_name);
		Assert.Equal(GameObject.Find("Home").transform.Find("waypoint").position, hero.transform.position);
		Walk(hero, "floor_99/room_left");
		Assert.Equal(new[] { "floor_99", "room_left" }, new[] { hero.model.floor_name, hero.model.room_name });
		// No temporary character waypoints remain after the walks.
		Assert.Empty(GameObject.FindGameObjectsWithTag("temp_waypoint_character"));
	}
}
