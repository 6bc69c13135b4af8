// The rules the jobs rest on: loot, weapon damage, hunger, tutorial flags (cutscene unlocks: WorldJobsTests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Checks game rules directly against the default Db and the managers, without driving the UI: loot
/// per floor category and container, weapon damage from the hero's specs, food and health on each
/// hunger step, and the tutorial flags. Each test calls Fresh first, so it starts on a new save,
/// and most spawn the hero through Hero. Values and F read the default XML's attributes and parse
/// numbers with the invariant culture. That parsing matters because the loot test switches
/// CurrentCulture to de-DE.
/// </summary>
public class RulesTests
{
	static string[] Values(string xpath) => Default.SelectNodes(xpath).Cast<XmlNode>().Select(a => a.Value).ToArray();
	/// <summary>
	/// The invariant culture reads "1.5" as 1.5 even after a test sets de-DE, where a plain
	/// float.Parse would take the dot as a group separator and return 15.
	/// </summary>
	static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

	// On a system whose decimal separator is a comma (de-DE).
	[Fact]
	public void LootByCategorySizeAndUniqueContainers()
	{
		Fresh();
		Character hero = Hero();
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		// The floor's category name is also a column of the *_in_categories tables, so it goes
		// straight into the XPath attribute test below.
		string category = RandomGenerationAssistant.getI.categoryNameByFloorID(50);
		string[] weapons = Values("//weapon_in_categories/record[@" + category + "!='0']/@name");
		// Thirty wardrobe draws must hold only weapons whose column for this category is not "0".
		for (int i = 0; i < 30; i++)
			Assert.All(RandomLootGenerator.getI.getLootForObject("wardrobe", 50).Cast<string>(), l => Assert.Contains(l, weapons));

		hero.model.addInventoryItem("pipe");
		List<string> loot = new List<string>();
		// Pooling 200 nightstand draws gives the share checks enough items: at least one
		// non-weapon, food under half, and each item small or stored in the journal.
		for (int i = 0; i < 200; i++)
			loot.AddRange(RandomLootGenerator.getI.getLootForObject("nightstand", 50).Cast<string>());
		Assert.Contains(loot, l => Item(l, "type") != "weapon");
		Assert.True(loot.Count(l => Item(l, "type") == "food") < loot.Count / 2);
		Assert.All(loot, l => Assert.True(Item(l, "size") == "s" || Item(l, "storage") == "journal", l));
		// The union of the five category tables for this floor; storyline items may fall outside
		// it.
		string[] inCategory = new[] { "food", "medical", "weapon", "material", "others" }.SelectMany(t => Values("//" + t + "_in_categories/record[@" + category + "!='0']/@name")).ToArray();
		Assert.All(loot, l => Assert.True(inCategory.Contains(l) || Item(l, "type") == "storyline", l));

		// A unique container's first item is the fixed loot named in its record.
		Assert.Equal(Def("//unique_containers/record[@name='lab_table']/@loot"), RandomLootGenerator.getI.getLootForObject("lab_table", 50)[0]);
	}

	[Fact]
	public void WeaponDamageFromSkills()
	{
		Fresh();
		Character hero = Hero();
		DbObject specs = hero.model.specs;
		// Reads one field of the damage table for a weapon, such as "damage_min", as a float.
		Func<string, string, float> dmg = (w, k) => F(WeaponsChecker.getI.getDamageForWeapon(w)[k]);
		float strength = F(specs.getDataValue("strength"));
		// Strength meets the knuckles' requirement, so the minimum is base plus strength times
		// weapon_bonus_factor; for example base 2, strength 10 and factor 0.1 give 3.
		Assert.True(strength >= F(Item("knuckles", "str")));
		Assert.Equal(F(Item("knuckles", "damage_min")) + strength * F(specs.getDataValue("weapon_bonus_factor")), dmg("knuckles", "damage_min"), 1);

		// With strength and dexterity both at the axe's requirement, the maximum adds twice the
		// requirement times double_weapon_factor.
		hero.model.setAnySpec("strength", Item("fire_axe", "str"));
		hero.model.setAnySpec("dexterity", Item("fire_axe", "str"));
		Assert.Equal(F(Item("fire_axe", "damage_max")) + 2 * F(Item("fire_axe", "str")) * F(specs.getDataValue("double_weapon_factor")), dmg("fire_axe", "damage_max"), 1);

		// Strength 1 falls below the axe's requirement: the minimum becomes base times 0.67,
		// rounded to one decimal (base 6 gives 4.0), and the bonus field reads "0".
		hero.model.setAnySpec("strength", "1");
		Assert.Equal(Math.Round(F(Item("fire_axe", "damage_min")) * 0.67f, 1), dmg("fire_axe", "damage_min"), 1);
		Assert.Equal("0", WeaponsChecker.getI.getDamageForWeapon("fire_axe")["bonus"]);
	}

	[Fact]
	public void HungerWithAndWithoutFoodAndPerks()
	{
		Fresh();
		Character hero = Hero();
		CharacterData m = hero.model;
		// Each call is one hunger iteration, posted as the notification the game listens for.
		Action step = () => NotificationCenter.getI.postNotification("hungerIteration", null);
		float food = m.food, health = m.health;
		step();
		Assert.Equal(food + m.hungeFactor, m.food);
		// With PASSIVE_PERK_2 a step adds only half the factor, so after two steps food is the
		// start plus 1.5 factors.
		SettingsManager.getI.passivePerk = "PASSIVE_PERK_2";
		step();
		Assert.Equal(food + 1.5f * m.hungeFactor, m.food);
		// Active perk 1 in state "95" leaves food unchanged for that step; health has not moved in
		// any step so far.
		Set("settings", "active_perk", "ACTIVE_PERK_1");
		PerksManager.getI.setStateForCurrentActivePerk("95");
		step();
		Assert.Equal(food + 1.5f * m.hungeFactor, m.food);
		PerksManager.getI.setStateForCurrentActivePerk("ready");
		Assert.Equal(health, m.health);

		SettingsManager.getI.passivePerk = "PASSIVE_PERK_5";
		// With food at 0 and PASSIVE_PERK_5, the step moves health by 5 × hungeFactor ×
		// hungeToHealthFactor.
		m.food = 0;
		step();
		Assert.Equal(health + 5 * m.hungeFactor * m.hungeToHealthFactor, m.health);
		SettingsManager.getI.passivePerk = "";
		m.food = 10;
		// With food at 10, poison alone costs one more health on the next step.
		m.isPoison = true;
		step();
		Assert.Equal(health + 5 * m.hungeFactor * m.hungeToHealthFactor - 1, m.health);

		m.addInventoryItem("chocolate");
		int count = int.Parse(Row("character_inventory").getDataValue("count"));
		// Eating adds the chocolate's energy to the food left by the step, takes 8 more health,
		// and lowers the inventory count by one.
		hero.eat("chocolate", true);
		Assert.Equal(10 + m.hungeFactor + F(Item("chocolate", "energy")), m.food);
		Assert.Equal(health + 5 * m.hungeFactor * m.hungeToHealthFactor - 9, m.health);
		Assert.Equal((count - 1).ToString(), Row("character_inventory").getDataValue("count"));
	}

	[Fact]
	public void TutorialScreensShowOnceEach()
	{
		Fresh();
		// Each index is granted once; tutor_prgrs then holds a "1" at each granted position, so
		// indexes 0 and 2 give "1010", and clearing grants them again.
		Assert.True(SettingsManager.getI.letMeShowTutorial(2));
		Assert.False(SettingsManager.getI.letMeShowTutorial(2));
		Assert.True(SettingsManager.getI.letMeShowTutorial(0));
		Assert.Equal("1010", Row("settings").getDataValue("tutor_prgrs"));
		SettingsManager.getI.clearTutorialProgress();
		Assert.True(SettingsManager.getI.letMeShowTutorial(2));
	}
}
