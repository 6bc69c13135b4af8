// Jobs 10-16 and 19-23 in the scenes the host builds (example/Scenes.cs), and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Drives the house scene built by TestGame.House with clicks, keys and frames, and checks the jobs
/// end to end through the save and the UI. A test places objects with "floor/room/name" strings and
/// may change save rows in House's edit action before the scene loads. It then reads results from
/// the save through State, Has, Row and Db, and from the UI through Scenes.Find and Modal. Talk
/// collects the hero's lines and levels records each scene requested since Fresh, so refusals and
/// scene changes are checked by comparing those lists.
/// </summary>
public class WorldJobsTests
{
	/// <summary>
	/// Writes a floor's lift_enabled and shield_enabled flags as "True"/"False" strings and saves
	/// the row; tests pass it to House's edit action, which runs before the scene loads.
	/// </summary>
	static void Power(int n, string lift, string power) { DbObject f = Floor(n); f.setDataValue("lift_enabled", lift); f.setDataValue("shield_enabled", power); Db.save(f); }

	/// <summary>
	/// Modal windows live under UI/Modal; activeInHierarchy tells whether one is open.
	/// </summary>
	static GameObject Modal(string name) => Scenes.Find("UI/Modal/" + name);

	// ---- jobs ----

	[Fact]
	public void Job10_HungerHealthDeath()
	{
		// Perks row 1 gets rooms_to_unlock "1"; the death menu later shows new_perks_text.
		Character hero = House("98/center", null, "98/right/enemy_1");
		Set("perks", "rooms_to_unlock", "1", 1);
		List<string> said = Talk();
		// Food 4, then 3, over four seconds brings a single hunger phrase. Raising food to 10 and
		// dropping it back to 4 brings a second one.
		hero.model.food = 4;
		Run(2);
		hero.model.food = 3;
		Run(2);
		Assert.Single(said, t => t.Contains("HUNGER_PHRASE_"));
		hero.model.food = 10;
		Run(1);
		hero.model.food = 4;
		Run(1);
		Assert.Equal(2, said.Count(t => t.Contains("HUNGER_PHRASE_")));
		// Entering enemy_1's room without a weapon makes the hero say the no-weapon phrase.
		Walk(hero, "floor_98/room_right");
		Assert.Contains(said, t => t.EndsWith("NO_WEAPON_PHRASE"));

		// With no food and 1 health the hero dies during the walk; the run stops at the first
		// scene request, which must be Death alone.
		hero.model.food = 0;
		hero.model.health = 1;
		Click("Level/floor_98/room_left");
		Run(10, () => levels.Count > 0);
		Assert.Equal(new[] { "Death" }, levels);
		// By the time Death loads, the save on disk still names floor_98. One frame later the menu
		// shows floor 98, death_count is 1, the floors are back to Home and health is back to the
		// default.
		Assert.Contains("floor_98", File.ReadAllText(Path.Combine(Data, "Savegames", "Db.xml")));
		Run(0.05f);
		Assert.Equal("98", Scenes.Find("DeathMenu/floor").GetComponent<tk2dTextMesh>().text);
		Assert.NotNull(Scenes.Find("DeathMenu/new_perks_text"));
		Assert.Equal("1", Db.getDataFromTable("achievement_vars", "name", "death_count").getDataValue("value"));
		Assert.Equal(new[] { "Home" }, Db.fetch("floors").Cast<DbObject>().Select(f => f.getDataValue("name")));
		Assert.Equal(Def("//character/record/@health"), Row("character").getDataValue("health"));
		Click("DeathMenu/to_main_menu");
		Assert.Contains("load_main_menu_scene", levels);
	}

	[Fact]
	public void Job11_Lift()
	{
		// Floors 98 and 96 have power, 97 has its lift disabled, and the target rooms are emptied.
		Character hero = House("98/center", () => { Power(98, "True", "True"); Power(97, "False", "True"); Power(96, "True", "True"); }, "98/left/-", "97/center/-", "96/center/-");
		Walk(hero, "floor_98/room_left");
		Walk(hero, "floor_98/room_center");
		// Food is read after the walks, so only the ride's cost is measured.
		float food = hero.model.food;
		Click("Level/floor_98/lift");
		Run(1);
		Assert.True(Modal("lift_menu").activeInHierarchy);
		Assert.Equal("98", Scenes.Find("UI/Modal/lift_menu/floor_txt").GetComponent<tk2dTextMesh>().text);
		// One press of down goes from 98 to 96, past floor 97 and its disabled lift.
		Click("UI/Modal/lift_menu/down");
		Assert.Equal("96", Scenes.Find("UI/Modal/lift_menu/floor_txt").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/lift_menu/go");
		Run(1);
		Assert.False(Modal("lift_menu").activeInHierarchy);
		Assert.Equal("floor_96", hero.model.floor_name);
		Assert.Equal("room_center", hero.model.room_name);
		// The ride costs one to two hunger steps; the range is given low to high, so it holds only
		// for a hungeFactor that is not positive.
		Assert.InRange(hero.model.food, food + 2 * hero.model.hungeFactor, food + hero.model.hungeFactor);
		Assert.Equal(Scenes.Find("Level/floor_96/room_center/waypoint").transform.position.y, hero.transform.position.y);
		// Walking to a room two floors up brings the hero back to floor_98.
		Walk(hero, "floor_98/room_center");
		Assert.Equal("floor_98", hero.model.floor_name);
	}

	[Fact]
	public void LiftRefusals()
	{
		Character hero = House("98/center", () => Power(98, "True", "False"));
		Lift lift = Scenes.Find("Level/floor_98/lift").GetComponent<Lift>();
		List<string> said = Talk();
		// Clears the collected lines, clicks the lift, and expects exactly that one phrase and no
		// lift menu.
		Action<string> refused = phrase => { said.Clear(); Click("Level/floor_98/lift"); Run(1); Assert.Equal(new[] { "Talk: " + phrase }, said); Assert.False(Modal("lift_menu").activeInHierarchy); };
		refused("ELECTRICITY_PROBLEM_PHRASE");
		// A VIP lift without the card gives the card phrase before any power check; with the card,
		// the electricity phrase returns.
		lift.isVip = true;
		refused("VIP_CARD_PHRASE");
		hero.model.addInventoryItem("vip_card");
		refused("ELECTRICITY_PROBLEM_PHRASE");
		Power(98, "True", "True");
		lift.isLockedByEnemy = true;
		refused("MONSTER_STOPPER_PHRASE");
		// A disabled lift reports broken and shows its broken image even while an enemy lock is
		// set, so that check comes first.
		Power(98, "False", "True");
		refused("elevator_is_broken");
		Assert.True(lift.brokenImage.activeSelf);
		// A disabled lift with no enemy lock is refused in silence.
		lift.isLockedByEnemy = false;
		said.Clear();
		Click("Level/floor_98/lift");
		Run(1);
		Assert.Empty(said);
		Assert.False(Modal("lift_menu").activeInHierarchy);
	}

	static Character ShieldFloor()
	{
		// Floors 90..95 have their lifts on and shields off, with a shield in floor 95's center.
		return House("95/center", () => { for (int n = 90; n <= 95; n++) Power(n, "True", "False"); }, "95/center/electricity_shield");
	}

	[Fact]
	public void Job12_PowerShieldRepair()
	{
		Character hero = ShieldFloor();
		// The shield's state is a 9-character prefix followed by the part it needs; the part is
		// one of five.
		string part = State(95, "electricity_shield").Substring(9);
		Assert.Contains(part, new[] { "wires", "scotch", "copper_wires", "mechanism", "generator" });
		Assert.NotNull(Scenes.Find("Level/floor_93/no_electricity"));
		hero.model.addInventoryItem(part);
		// With the part in the inventory, the shield opens the elevator_sure dialog naming it.
		Click("Level/floor_95/room_center/items/electricity_shield");
		Assert.True(Modal("elevator_sure").activeInHierarchy);
		Assert.Equal("- InventoryItemName: " + part, Scenes.Find("UI/Modal/elevator_sure/item_name").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/elevator_sure/yes");
		Run(0.5f);
		Assert.False(Modal("elevator_sure").activeInHierarchy);
		Assert.Equal("used", State(95, "electricity_shield"));
		Assert.Equal(-1, hero.model.checkInventoryContainsItem(part));
		// The repair powers the five floors 91..95 and leaves 90 off; floor 93 loses its
		// no_electricity marker and its lift turns on.
		for (int n = 91; n <= 95; n++) Assert.Equal("True", Db.getDataFromTable("floors", "name", "floor_" + n).getDataValue("shield_enabled"));
		Assert.Equal("False", Db.getDataFromTable("floors", "name", "floor_90").getDataValue("shield_enabled"));
		Assert.Null(Scenes.Find("Level/floor_93/no_electricity"));
		Assert.True((bool)LiftsManager.getI.checkLiftIsEnabled(93)["is_enabled"]);
	}

	// The risky repair without the part: 5..14 food (the rest from health, never below 1), mostly repaired, sometimes a material lost.
	[Fact]
	public void ShieldRepairChanceAndCosts()
	{
		Character hero = ShieldFloor();
		InteractiveElectricityShield shield = Scenes.Find("Level/floor_95/room_center/items/electricity_shield").GetComponent<InteractiveElectricityShield>();
		// Without the part the click opens the risky elevator_dialog instead.
		Click("Level/floor_95/room_center/items/electricity_shield");
		Assert.True(Modal("elevator_dialog").activeInHierarchy);
		List<string> said = Talk();
		int repaired = 0, lost = 0;
		// A pipe is held throughout, and each round checks it is still there.
		hero.model.addInventoryItem("pipe");
		for (int i = 0; i < 80; i++)
		{
			// Round one uses the dialog the click opened; later rounds reopen it by posting
			// uiShowElevatorDialog with the shield.
			if (i > 0) NotificationCenter.getI.postNotification("uiShowElevatorDialog", shield);
			// Food and health reset to 50 each round, so the 5..14 cost is read from food while
			// health stays put.
			hero.model.food = 50; hero.model.health = 50;
			// One wires item is added each round; a drop of 0 or 1 in its count is the material
			// lost.
			hero.model.addInventoryItem("wires");
			int wires = Has("wires");
			said.Clear();
			Click("UI/Modal/elevator_dialog/yes");
			Assert.False(Modal("elevator_dialog").activeInHierarchy);
			Assert.InRange(50 - hero.model.food, 5, 14);
			Assert.Equal(50, hero.model.health);
			Assert.Equal(1, Has("pipe"));
			Assert.InRange(wires - Has("wires"), 0, 1);
			lost += wires - Has("wires");
			// Each try yields exactly one talk line; a line containing "repaired" counts as a
			// success.
			if (said.Single().Contains("repaired")) repaired++;
		}
		// Over 80 tries, 48..79 repairs and 8..45 losses leave room for chance, and the 79 bound
		// asks for at least one failure.
		Assert.InRange(repaired, 48, 79);
		Assert.InRange(lost, 8, 45);
		Assert.Equal("used", State(95, "electricity_shield"));
		// With food 3, food drains to 0 and the rest comes from health: a 5..14 cost minus 3 gives
		// 2..11.
		hero.model.food = 3; hero.model.health = 50;
		NotificationCenter.getI.postNotification("uiShowElevatorDialog", shield);
		Click("UI/Modal/elevator_dialog/yes");
		Assert.Equal(0, hero.model.food);
		Assert.InRange(50 - hero.model.health, 2, 11);
		// At health 2 a try still leaves 1 health.
		hero.model.health = 2;
		NotificationCenter.getI.postNotification("uiShowElevatorDialog", shield);
		Click("UI/Modal/elevator_dialog/yes");
		Assert.Equal(1, hero.model.health);
	}

	[Fact]
	public void Job13_LockedDoors()
	{
		Character hero = House("98/center", null, "98/center/door_locker_1_right");
		List<string> said = Talk();
		// Without the keycard the hero stays in room_center and says CARDKEY_PHRASE.
		Click("Level/floor_98/room_right");
		Run(3);
		Assert.Equal("room_center", hero.model.room_name);
		Assert.Contains("Talk: CARDKEY_PHRASE", said);
		hero.model.addInventoryItem("door_locker_1_item");
		// Clicking the locker with its item uses the item and marks the locker used; the same walk
		// then reaches room_right.
		Click("Level/floor_98/room_center/items/door_locker_1_right");
		Assert.Equal("used", State(98, "door_locker_1_right"));
		Assert.Equal(-1, hero.model.checkInventoryContainsItem("door_locker_1_item"));
		Click("Level/floor_98/room_right");
		Run(10);
		Assert.Equal("room_right", hero.model.room_name);
	}

	// A lock opens by its own key, the master key or the prepared ACTIVE_PERK_5; another key leaves it locked with its phrase.
	[Fact]
	public void DoorLockByKeyMasterKeyOrPerk()
	{
		Character hero = House("98/center", null, "98/center/door_locker_1_left", "98/center/door_locker_2_right");
		AreaClick left = Scenes.Find("Level/floor_98/room_left").GetComponent<AreaClick>(), right = Scenes.Find("Level/floor_98/room_right").GetComponent<AreaClick>();
		List<string> said = Talk();
		// Holding key 1 does not open lock 2: the lock stays not_used and the hero says
		// KEY_PHRASE.
		hero.model.addInventoryItem("door_locker_1_item");
		Click("Level/floor_98/room_center/items/door_locker_2_right");
		Assert.True(right.isLocked);
		Click("Level/floor_98/room_right");
		Assert.Contains("Talk: KEY_PHRASE", said);
		Assert.Equal("not_used", State(98, "door_locker_2_right"));
		// ACTIVE_PERK_5 in state "prepared" opens lock 2, moves the perk to "100" and keeps key 1
		// in the inventory.
		Set("settings", "active_perk", "ACTIVE_PERK_5");
		PerksManager.getI.setStateForCurrentActivePerk("prepared");
		Click("Level/floor_98/room_center/items/door_locker_2_right");
		Assert.False(right.isLocked);
		Assert.Equal("100", PerksManager.getI.getStateOfCurrentActivePerk());
		Assert.Equal("used", State(98, "door_locker_2_right"));
		Assert.Equal(1, Has("door_locker_1_item"));
		hero.model.removeInventoryItem("door_locker_1_item");
		Assert.True(left.isLocked);
		// The master key opens lock 1 and is used up.
		hero.model.addInventoryItem("master_key");
		Click("Level/floor_98/room_center/items/door_locker_1_left");
		Assert.False(left.isLocked);
		Assert.Equal(0, Has("master_key"));
	}

	[Fact]
	public void Job14_TradingMachine()
	{
		Character hero = House("98/center", null, "98/center/trading_machine_food");
		List<string> said = Talk();
		// Without a coin the machine only speaks and no dialog opens.
		Click("Level/floor_98/room_center/items/trading_machine_food");
		Assert.Equal(new[] { "Talk: COINS_PHRASE" }, said);
		Assert.False(Modal("slotMachine_sure").activeInHierarchy);
		hero.model.addInventoryItem("coin");
		// Snapshot of identity+count strings, so the set difference after the trade catches both
		// new rows and changed counts.
		string[] before = Db.fetch("character_inventory").Cast<DbObject>().Select(r => r.getDataValue("identity") + r.getDataValue("count")).ToArray();
		Click("Level/floor_98/room_center/items/trading_machine_food");
		Assert.True(Modal("slotMachine_sure").activeInHierarchy);
		Assert.Equal("- InventoryItemName: coin", Scenes.Find("UI/Modal/slotMachine_sure/item_name").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/slotMachine_sure/yes");
		Assert.False(Modal("slotMachine_sure").activeInHierarchy);
		Assert.Equal(0, Has("coin"));
		// Exactly one row differs; stripping its trailing digits gives the identity, which must be
		// a food item.
		string[] got = Db.fetch("character_inventory").Cast<DbObject>().Select(r => r.getDataValue("identity") + r.getDataValue("count")).Except(before).ToArray();
		Assert.Single(got);
		Assert.Equal("food", GameItemsDataManager.getI.getDataForItemWithName(got[0].TrimEnd("0123456789".ToCharArray())).getDataValue("type"));
	}

	[Fact]
	public void Job19_Sleep()
	{
		Character hero = House();
		List<string> said = Talk();
		// Food 5 is too low to sleep: the hero says SLEEP_HUNGER_PHRASE and the menu stays shut.
		hero.model.food = 5;
		Click("Level/Home/bed");
		Assert.Equal(new[] { "Talk: SLEEP_HUNGER_PHRASE" }, said);
		Assert.False(Modal("SleepMenu").activeInHierarchy);
		hero.model.food = 60; hero.model.health = 50;
		Click("Level/Home/bed");
		Assert.True(Modal("SleepMenu").activeInHierarchy);
		// Sleep's food cost and health gain come from the sleep record matching the home's bed
		// level.
		string bed = Row("home_progress").getDataValue("bed");
		float cost = float.Parse(Def("//sleep/record[@bed='" + bed + "']/@food")), gain = float.Parse(Def("//sleep/record[@bed='" + bed + "']/@health"));
		Click("UI/Modal/SleepMenu/yes");
		// The preload overlay shows its sleep child while the hero sleeps and is gone within 3
		// seconds, with both stats applied.
		Assert.True(GameObject.Find("preload_overlay").transform.Find("sleep").gameObject.activeSelf);
		Run(3);
		Assert.Null(GameObject.Find("preload_overlay"));
		Assert.Equal(60 - cost, hero.model.food);
		Assert.Equal(50 + gain, hero.model.health);
		Assert.False(Modal("SleepMenu").activeInHierarchy);
	}

	[Fact]
	public void Job15_Quests()
	{
		Character hero = House("98/center", null, new[] { "change_man", "dead_man", "guard_room", "pc_dialog", "last_pc", "windows_95" }.Select(n => "98/center/" + n).ToArray());
		// Clicks the object and asserts that the modal with the same name opened.
		Func<string, GameObject> open = name => { Click("Level/floor_98/room_center/items/" + name); Assert.True(Modal(name).activeInHierarchy, name); return Modal(name); };
		// Inventory identity+count plus journal identities, so a reward is seen in either place.
		Func<string[]> got = () => Db.fetch("character_inventory").Cast<DbObject>().Select(r => r.getDataValue("identity") + r.getDataValue("count"))
			.Concat(Db.fetch("journal").Cast<DbObject>().Select(r => r.getDataValue("identity"))).ToArray();

		// Emptying and reloading the inventory makes the change man offer only the haveNot button,
		// which closes him.
		Db.clearTable("character_inventory");
		hero.model.getInventory();
		SpecialQuest_ChangeMan trade = open("change_man").GetComponent<SpecialQuest_ChangeMan>();
		string need = trade.needItem.getDataValue("identity"), have = trade.haveItem.getDataValue("identity");
		Assert.True(trade.haveNotBtn.gameObject.activeSelf);
		Press(trade.haveNotBtn);
		Assert.False(Modal("change_man").activeInHierarchy);
		// With the wanted item, ask, then yes, swaps it for the offered one and uses him; the
		// count check is skipped when both items are the same.
		hero.model.addInventoryItem(need);
		open("change_man");
		Press(trade.askBtn);
		Assert.True(trade.dialogObj.activeSelf);
		Press(trade.yesBtn);
		Assert.False(Modal("change_man").activeInHierarchy);
		Assert.True(hero.model.checkInventoryContainsItem(have) >= 0);
		if (need != have) Assert.Equal(0, Has(need));
		Assert.Equal("used", State(98, "change_man"));

		string[] before = got();
		SpecialQuest_DeadMan dead = open("dead_man").GetComponent<SpecialQuest_DeadMan>();
		// upMan, then downMan, uses the dead man and yields exactly one new item or journal entry.
		Press(dead.upMan);
		Assert.True(dead.downMan.gameObject.activeSelf);
		Press(dead.downMan);
		Assert.Equal("used", State(98, "dead_man"));
		Assert.Single(got().Except(before));

		Press(open("guard_room").GetComponent<SpecialQuest_GuardRoom>().closeBtn);
		Assert.False(Modal("guard_room").activeInHierarchy);

		// The PC shows the sixth question's bat_name after 1.1 s, then its text and first answer;
		// answering "1" shows that answer's text, Space closes it, and exp rises by 100.
		int exp = int.Parse(hero.model.specs.getDataValue("exp"));
		SpecialQuest_PCDialog pc = open("pc_dialog").GetComponent<SpecialQuest_PCDialog>();
		Run(1.1f);
		System.Xml.XmlDocument data = new System.Xml.XmlDocument();
		data.LoadXml(Resources.Load<TextAsset>("quests_data").text);
		System.Xml.XmlNode question = data.SelectNodes("//questions/question")[5];
		Assert.Equal("Quest PC bat name: " + question.Attributes["bat_name"].Value, pc.documentName.text);
		Press(pc.documentIcon);
		Run(20);
		Assert.StartsWith("Quest PC Text: " + question.SelectSingleNode("text").InnerText + "\n1. " + question.SelectSingleNode("answers/answer").Attributes["text"].Value, pc.dialog.text);
		Type(pc.consoleInputItem, pc.enterButton, "1");
		Run(20);
		Assert.Contains("Quest PC Text: " + question.SelectSingleNode("answers/answer/text").InnerText, pc.dialog.text);
		Headless.PressKey(KeyCode.Space);
		Run(0.1f);
		Assert.False(Modal("pc_dialog").activeInHierarchy);
		Assert.Equal(exp + 100, int.Parse(hero.model.specs.getDataValue("exp")));
		Assert.Equal("used", State(98, "pc_dialog"));

		SpecialQuest_LastPC last = open("last_pc").GetComponent<SpecialQuest_LastPC>();
		Run(1.1f);
		Press(last.documentIcon);
		// A wrong password prints the denial and a new prompt; the right one starts the end_3
		// cutscene, and Space leaves it.
		Type(last.consoleInputItem, last.enterButton, "wrong");
		Assert.EndsWith("ACCESS DENIED! \nENTER PASS: ", last.dialog.text);
		Type(last.consoleInputItem, last.enterButton, "mr.wgmthooh");
		Assert.Equal("end_3", CutscenesManager.getI.getCurrentCutscene());
		Headless.PressKey(KeyCode.Space);
		Run(0.1f);
		Assert.Equal("used", State(98, "last_pc"));

		// The journal is emptied before Windows 95; the first visit opens basket and document then
		// closes, and on the second visit the document opens the print dialog, whose button closes
		// and uses the quest.
		Db.clearTable("journal");
		SpecialQuest_Windows95 win = open("windows_95").GetComponent<SpecialQuest_Windows95>();
		Run(1.1f);
		Press(win.basketIcon);
		Press(win.documentIcon);
		Press(win.closeBtn);
		open("windows_95");
		Run(1.1f);
		Press(win.documentIcon);
		Assert.True(win.printDialog.activeSelf);
		Press(win.printDialog.transform.Find("print_btn").GetComponent<tk2dUIItem>());
		Assert.False(Modal("windows_95").activeInHierarchy);
		Assert.Equal("used", State(98, "windows_95"));
	}

	/// <summary>
	/// Sets the input's text directly, then presses enter, as a typed line would be submitted.
	/// </summary>
	static void Type(tk2dUITextInput input, tk2dUIItem enter, string text)
	{
		input.Text = text;
		Press(enter);
	}

	[Fact]
	public void Job15_PhoneSmsQuest()
	{
		// The quest's target floor is 98 plus the first record's floor_offset; an offset of -2
		// gives 96.
		int floor = 98 + int.Parse(Def("//quests/record[1]/@floor_offset"));
		// Room objects on floors from the target up to 97 are removed before the scene loads.
		Character hero = House("98/center", () => Clear(o => int.Parse(o.getDataValue("floor_index")) is int n && n < 98 && n >= floor), "98/center/phone");
		// Reading the phone uses it and activates the quest; opening and closing the message
		// counts one SMS.
		Click("Level/floor_98/room_center/items/phone");
		Assert.True(Modal("phone").activeInHierarchy);
		Assert.Equal("used", State(98, "phone"));
		Assert.Equal("active", Row("quests").getDataValue("state"));
		Assert.Equal(Def("//quests/record[1]/@from"), Scenes.Find("UI/Modal/phone/new_message/name_txt").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/phone/new_message/open");
		Assert.True(Scenes.Find("UI/Modal/phone/message").activeSelf);
		Assert.Equal(Def("//quests/record[1]/@body"), Scenes.Find("UI/Modal/phone/message/body_txt").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/phone/message/close");
		Assert.False(Modal("phone").activeInHierarchy);
		Assert.Equal("1", Db.getDataFromTable("achievement_vars", "name", "sms_count").getDataValue("value"));
		// Reaching the record's target room within 40 s finishes the quest, and exp then equals
		// the record's experience.
		Click("Level/floor_" + floor + "/room_" + Def("//quests/record[1]/@target_room"));
		Run(40);
		Assert.Equal("done", Row("quests").getDataValue("state"));
		Assert.Equal(Def("//quests/record[1]/@experience"), hero.model.specs.getDataValue("exp"));
	}

	/// <summary>
	/// is_unlocked holds a string: "True", "False" or "Truely".
	/// </summary>
	static string Unlocked(string cutscene) => Db.getDataFromTable("cutscenes", "name", cutscene).getDataValue("is_unlocked");

	[Fact]
	public void Job20_EndingsAndCutscenes()
	{
		House("98/center");
		// From floor 98 the floor_1 exit requests no scene.
		Click("Level/floor_1/items/exit");
		Run(1);
		Assert.Empty(levels);
		// On floor 1 at difficulty 3 the exit plays the ending and returns to the main menu;
		// hardcore mode becomes available, end_1 is unlocked and the floors reset to Home.
		House("", () => { Set("character", "floor_name", "floor_1"); Set("settings", "difficulty", "3"); });
		Click("Level/floor_1/items/exit");
		Run(8);
		Assert.Equal(new[] { "load_cutscenes_showcase_scene", "load_main_menu_scene", "main_menu" }, levels);
		Assert.Equal("True", Row("settings").getDataValue("is_hc_available"));
		Assert.Equal("True", Unlocked("end_1"));
		Assert.Equal(new[] { "Home" }, Db.fetch("floors").Cast<DbObject>().Select(f => f.getDataValue("name")));

		// In the menu end_1 shows its icon and end_2 its lock; the locked one does nothing, and
		// end_1 replays and returns to the menu without unlocking end_2.
		Click("MainMenu/buttons/cutscenes");
		Assert.True(Scenes.Find("MainMenu/cutscenes_menu/end_1/icon").activeSelf);
		Assert.True(Scenes.Find("MainMenu/cutscenes_menu/end_2/locked").activeSelf);
		levels.Clear();
		Click("MainMenu/cutscenes_menu/end_2");
		Assert.Empty(levels);
		Click("MainMenu/cutscenes_menu/end_1");
		Run(1.1f);
		Headless.PressKey(KeyCode.Space);
		Run(0.5f);
		Assert.Equal(new[] { "load_cutscenes_showcase_scene", "load_main_menu_scene", "main_menu" }, levels);
		Assert.Equal("False", Unlocked("end_2"));

		// With end_2 chosen, the tweet screen's header reads "ending 2 of 4".
		CutscenesManager.getI.cutsceneForShow = "end_2";
		Load("TweetAboutEnding");
		Assert.Equal("ending 2 of 4", Scenes.Find("TweetAboutEnding/header").GetComponent<tk2dTextMesh>().text);
		Click("TweetAboutEnding/main_menu");
		Assert.Equal("load_main_menu_scene", levels.Last(l => l != "main_menu"));

		// The credits' inside moves up within 1.5 s, and within 10 more seconds the main menu is
		// requested.
		Load("finish");
		Transform inside = Scenes.Find("Credits/inside").transform;
		levels.Clear();
		Run(1.5f);
		Assert.True(inside.localPosition.y > 0);
		Run(10);
		Assert.Contains("load_main_menu_scene", levels);
	}

	// The demo build (the host's "demo"): DemoEndComponent at Home takes tape 2 and rolls the credits; below floor 81 DemoLocker ends the demo.
	[Fact]
	public void Job20_DemoEnd()
	{
		// A static flag, reset in finally so later tests run the full build.
		Scenes.demo = true;
		try
		{
			Character hero = House();
			// Without tape 2 the demo end does nothing; with it, the tape is taken and "finish"
			// loads.
			Click("Level/Home/items/demo_end");
			Run(2);
			Assert.Empty(levels);
			hero.model.addInventoryItem("audio_tape_2", 1);
			Click("Level/Home/items/demo_end");
			Assert.Equal(0, Has("audio_tape_2"));
			Run(2);
			Assert.Equal(new[] { "finish" }, levels);

			// Starting on floor 81 with floor 80's center emptied, the walk down loads Demo End,
			// the run resets to Home, and the main menu lacks continue.
			House("81/center", null, "80/center/-");
			Click("Level/floor_80/room_center");
			Run(20, () => levels.Count > 0);
			Assert.Equal(new[] { "Demo End" }, levels);
			Run(0.1f);
			Assert.Equal(new[] { "Home" }, Db.fetch("floors").Cast<DbObject>().Select(f => f.getDataValue("name")));
			Click("DemoEnd/main_menu");
			Run(0.1f);
			Assert.Equal("main_menu", levels.Last());
			Assert.False(Scenes.Find("MainMenu/buttons/continue").activeSelf);
		}
		finally { Scenes.demo = false; }
	}

	// The good ending (end_4) marks end_3 "Truely", which alone unlocks end_4 in the cutscenes menu; a later end_3 keeps it.
	[Fact]
	public void GoodEndingUnlocksEndFourInTheMenu()
	{
		Fresh();
		// Reloads the main menu, opens its cutscenes page and reports whether end_4's icon shows.
		Func<bool> endFour = () => { Load("main_menu"); Click("MainMenu/buttons/cutscenes"); return Scenes.Find("MainMenu/cutscenes_menu/end_4/icon").activeSelf; };
		// Unlocking end_3 by itself leaves end_4 hidden.
		CutscenesManager.getI.unlockCutscene("end_3");
		Assert.False(endFour());
		foreach (string end in new[] { "end_4", "end_3" })
		{
			// Each ending runs with isEnd set and showcase mode off, and returns to the main menu
			// within 6 s.
			CutscenesManager.getI.cutsceneForShow = end;
			CutscenesManager.getI.isShowcaseMode = false;
			CutscenesManager.getI.isEnd = true;
			Load("load_cutscenes_showcase_scene");
			Run(6);
			Assert.Equal("main_menu", levels.Last());
		}
		Assert.Equal("Truely", Unlocked("end_3"));
		Assert.True(endFour());
	}

	[Fact]
	public void Job22_Settings()
	{
		// English is set before the scene loads, so the labels compare in English.
		House("", () => SettingsManager.getI.lang = "en");
		Key(KeyCode.Escape);
		Assert.True(Modal("SystemMenu").activeInHierarchy);
		UI_PC_GameplaySystemMenu menu = Modal("SystemMenu").GetComponent<UI_PC_GameplaySystemMenu>();
		int music = SettingsManager.getI.musicLevel;
		// Music toggles between 100 and 0, and the label follows.
		Press(menu.musicBtn);
		Assert.Equal(music == 100 ? 0 : 100, SettingsManager.getI.musicLevel);
		Assert.Equal("Music: " + (music == 100 ? "off" : "on"), menu.musicTxt.text);
		// The sound toggle is seen through MasterAudio's console line, which Log captures.
		Assert.Contains("MasterAudio: sounds 0", Log(() => Press(menu.soundsBtn)));
		Assert.Equal(0, SettingsManager.getI.soundsLevel);
		bool markers = SettingsManager.getI.markers;
		// The markers click flips the flag and posts uiShowMarkersChanged exactly once.
		Func<int> changed = Count("uiShowMarkersChanged");
		Click("UI/Modal/SystemMenu/markers");
		Assert.Equal(!markers, SettingsManager.getI.markers);
		Assert.Equal(1, changed());
		// The speed switcher sets gameplay speed 2 and labels it x2.
		Click("UI/Modal/SystemMenu/speed_switcher");
		Assert.Equal(2, (int)EnemiesManager.getI.currentGameplaySpeed);
		Assert.Equal("x2", Scenes.Find("UI/Modal/SystemMenu/speed_switcher/text").GetComponent<tk2dTextMesh>().text);
		Press(menu.resumeButton);
		Assert.False(Modal("SystemMenu").activeInHierarchy);
		Key(KeyCode.Escape);
		Press(menu.toMainMenuButton);
		Run(0.2f);
		Assert.Equal("main_menu", levels.Last());

		Click("MainMenu/buttons/prefs");
		Assert.True(Scenes.Find("MainMenu/prefs_menu").activeSelf);
		music = SettingsManager.getI.musicLevel;
		Click("MainMenu/prefs_menu/music");
		Assert.Equal(music == 100 ? 0 : 100, SettingsManager.getI.musicLevel);
		// Sounds were left at 0 in game, so the first prefs click logs 1 and the second logs 0.
		Assert.Contains("MasterAudio: sounds 1", Log(() => Click("MainMenu/prefs_menu/sounds")));
		Assert.Contains("MasterAudio: sounds 0", Log(() => Click("MainMenu/prefs_menu/sounds")));
		// Markers were flipped in game, so the first prefs click writes the original value to
		// PlayerPrefs and the second its opposite.
		Click("MainMenu/prefs_menu/markers");
		Assert.Equal(markers.ToString(), PlayerPrefs.GetString("settings_markers"));
		Click("MainMenu/prefs_menu/markers");
		Assert.Equal((!markers).ToString(), PlayerPrefs.GetString("settings_markers"));
		Click("MainMenu/prefs_menu/lang");
		Assert.True(Scenes.Find("MainMenu/prefs_menu/lang/menu").activeSelf);
		// Choosing ru updates LanguageManager, the settings and the flag sprite; the language is
		// set back to en at the end.
		Click("MainMenu/prefs_menu/lang/menu/ru");
		Assert.False(Scenes.Find("MainMenu/prefs_menu/lang/menu").activeSelf);
		Assert.Equal("ru", LanguageManager.Instance.language);
		Assert.Equal("ru", SettingsManager.getI.lang);
		Assert.Equal("ru", Scenes.Find("MainMenu/prefs_menu/lang/image").GetComponent<tk2dSprite>().CurrentSprite.name);
		Click("MainMenu/prefs_menu/close");
		Assert.True(Scenes.Find("MainMenu/buttons").activeSelf);
		LanguageManager.Instance.ChangeLanguage("en");
	}

	[Fact]
	public void Job23_GameplayUiAndTutorial()
	{
		Character hero = House("98/center", () => Set("settings", "tutorial", "True"), "97/center/-", "97/left/enemy_1");
		GameUI_PC ui = GameObject.Find("UI").GetComponent<GameUI_PC>();
		Assert.True(Scenes.Find("UI/Modal/Tutorial/markers").activeSelf);
		Assert.True(ui._isModal);
		Key(KeyCode.I);
		Assert.False(Modal("Inventory").activeInHierarchy);
		Run(1);
		Click("UI/Modal/Tutorial/ok");
		Assert.False(Modal("Tutorial").activeInHierarchy);
		Key(KeyCode.I);
		Assert.True(Scenes.Find("UI/Modal/Tutorial/craft").activeSelf);
		Assert.False(Modal("Inventory").activeInHierarchy);
		Assert.True(ui._isModal);
		Run(1);
		Click("UI/Modal/Tutorial/ok");
		Assert.False(Modal("Tutorial").activeInHierarchy);
		Assert.True(Modal("Inventory").activeInHierarchy);
		Key(KeyCode.Escape);
		Assert.False(Modal("Inventory").activeInHierarchy);
		Assert.False(ui._isModal);
		Key(KeyCode.Escape);
		Assert.True(Modal("SystemMenu").activeInHierarchy);
		Key(KeyCode.I);
		Assert.False(Modal("Inventory").activeInHierarchy);
		Key(KeyCode.Escape);
		Assert.False(Modal("SystemMenu").activeInHierarchy);
		Key(KeyCode.I);
		Assert.True(Modal("Inventory").activeInHierarchy);
		Assert.False(Modal("Tutorial").activeInHierarchy);
		Click("UI/Modal/Inventory/close");
		Assert.False(ui._isModal);

		// The first visit to floor 97 shows the hunger tutorial, and walking back up shows none.
		Click("Level/floor_97/room_center");
		Assert.True(Scenes.Find("UI/Modal/Tutorial/hunger").activeInHierarchy);
		Run(8);
		Click("UI/Modal/Tutorial/ok");
		Assert.False(Modal("Tutorial").activeInHierarchy);
		Walk(hero, "floor_98/room_center");
		Assert.False(Modal("Tutorial").activeInHierarchy);

		// The lift cursor is "hand" at first. Entering the enemy's room shows the attack tutorial
		// and one enemy marker, and the cursor turns to "arrow".
		Assert.Equal("hand", Scenes.Find("Level/floor_97/lift").GetComponent<UI_PC_ClickZone>().cursorState);
		Click("Level/floor_97/room_left");
		Run(12);
		Assert.Equal("room_left", hero.model.room_name);
		Assert.True(Scenes.Find("UI/Modal/Tutorial/attack").activeInHierarchy);
		Run(1);
		Click("UI/Modal/Tutorial/ok");
		Assert.False(Modal("Tutorial").activeInHierarchy);
		Assert.Equal(1, Scenes.Find("UI/enemies").transform.childCount);
		Assert.Equal("arrow", Scenes.Find("Level/floor_97/lift").GetComponent<UI_PC_ClickZone>().cursorState);
		// All four tutorial flags are now set.
		Assert.Equal("1111", Row("settings").getDataValue("tutor_prgrs"));
	}

	[Fact]
	public void Job16_JournalAndDictaphone()
	{
		Character hero = House("99/left", () => { Set("dictaphone", "isKnown", "True", 0); Set("dictaphone", "en", "2", 0); Set("dictaphone", "en", "2", 1); }, "99/left/wardrobe");
		UI_PC_DictaphoneController player = Scenes.Find("UI/dictaphone").GetComponent<UI_PC_DictaphoneController>();
		// Only dictaphone row 0 is known, so the counter reads 1/1.
		Assert.Equal("1/1", player.counterText.text);
		// Dropping audio_tape_2 marks row 1 known, moves the counter to 2/2 and plays it with
		// subtitles; after 1.5 s it is stopped and the subtitles are hidden.
		Scenes.Find("Level/floor_99/room_left/items/wardrobe").GetComponent<DropGenerator>().getDrop("audio_tape_2");
		Run(2);
		Assert.Equal("True", Row("dictaphone", 1).getDataValue("isKnown"));
		Assert.Equal("2/2", player.counterText.text);
		Assert.True(player.iconStatePause.activeSelf && player.subs.gameObject.activeSelf);
		Assert.Equal(Row("dictaphone", 1).getDataValue("name"), player.subs.text);
		Run(1.5f);
		Assert.True(player.iconStatePlay.activeSelf && !player.subs.gameObject.activeSelf);
		Click("UI/dictaphone/icon");
		Assert.True(player.iconStatePause.activeSelf);
		Click("UI/dictaphone/icon");
		Assert.True(player.iconStatePlay.activeSelf);
		// prev goes to 1/2; at the last tape, next is hidden.
		Click("UI/dictaphone/counter/prev");
		Assert.Equal("1/2", player.counterText.text);
		Click("UI/dictaphone/counter/next");
		Assert.False(player.counterRightButton.gameObject.activeSelf);

		hero.model.addInventoryItem("piece_of_photo_2");
		hero.model.addJournalItem("HOTEL_NOTE_1");
		hero.model.addJournalItem("EXPERIMENT_NOTE_1");
		UI_InventoryMain main = Modal("Inventory").GetComponent<UI_InventoryMain>();
		UI_PC_Journal journal = main.journal;
		UI_Dictaphone dictaphone = main.dictaphone;

		Key(KeyCode.I);
		// Double-clicking the photo piece closes the inventory for its journal showcase, and
		// closing the showcase returns to the inventory.
		Icon("piece_of_photo_2", 2);
		Assert.False(Modal("Inventory").activeInHierarchy);
		Assert.EndsWith("title: MANIAC_ENDING_NOTE_2", Scenes.Find("UI/Modal/journal_showcase/title_txt").GetComponent<tk2dTextMesh>().text);
		Click("UI/Modal/journal_showcase/close");
		Assert.False(Modal("journal_showcase").activeInHierarchy);
		Assert.True(Modal("Inventory").activeInHierarchy);
		// The journal lists two pages and "2/52"; opening the first shows its config and clears
		// is_new.
		Press(main.journalBtn);
		Assert.True(journal.gameObject.activeInHierarchy);
		Assert.Equal(2, journal.itemsContainer.childCount);
		Assert.Equal("2/52", journal.titleText.text);
		Assert.False(journal.emptyText.activeSelf);
		UI_PC_JournalItem page = journal.itemsContainer.GetChild(0).GetComponent<UI_PC_JournalItem>();
		Assert.Equal(page.config.Attributes["name"].Value, Row("journal").getDataValue("identity"));
		Press(page.GetComponent<tk2dUIItem>());
		Assert.True(journal.journalShowcase.gameObject.activeSelf);
		Assert.Same(page.config, journal.itemForShowConfig);
		Assert.NotEqual("True", Row("journal").getDataValue("is_new"));

		Press(main.dictaphoneBtn);
		Assert.True(dictaphone.gameObject.activeInHierarchy);
		// Tape 1's collider is on and tape 2's is off, since row 2 is unknown.
		Assert.True(dictaphone.tapes[1].collider.enabled);
		Assert.False(dictaphone.tapes[2].collider.enabled);
		Press(dictaphone.tapes[0]);
		Assert.True(dictaphone.inTape.activeSelf);
		Assert.Equal("1/2", dictaphone.numOfTapesTxt.text);
		Assert.Equal(Row("dictaphone").getDataValue("name"), dictaphone.subs.text);
		// Playing shows the pause sprite at 1.5 s and the play sprite again after one more second.
		Press(dictaphone.playStopBtn);
		Run(1.5f);
		Assert.Equal("dictaphone_pause", dictaphone.playStopBtn.GetComponent<tk2dSprite>().CurrentSprite.name);
		Run(1);
		Assert.Equal("dictaphone_play", dictaphone.playStopBtn.GetComponent<tk2dSprite>().CurrentSprite.name);
		// next at 2/2 disables itself; close returns to the tape picker.
		Press(dictaphone.nextBtn);
		Assert.Equal("2/2", dictaphone.numOfTapesTxt.text);
		Assert.False(dictaphone.nextBtn.collider.enabled);
		Press(dictaphone.prevBtn);
		Assert.Equal("1/2", dictaphone.numOfTapesTxt.text);
		Press(dictaphone.closeBtn);
		Assert.True(dictaphone.tapePicker.activeSelf);
		// Marking row 3 known lets tape 3 open as 3/3 with its own name as subtitle.
		Set("dictaphone", "isKnown", "True", 3);
		Press(dictaphone.tapes[3]);
		Assert.Equal("3/3", dictaphone.numOfTapesTxt.text);
		Assert.Equal(Row("dictaphone", 3).getDataValue("name"), dictaphone.subs.text);
	}
}
