/*
 * Tracks home upgrades built from craft recipes. Recipes are cached in a Hashtable keyed by
 * result_identity, loaded on first use and rebuilt after each craft. crafted deletes the used
 * recipe, raises the upgrade's level in home_progress and, below the maximum, marks the next
 * level's recipe as known. isCanCraftThisRecipe checks a recipe's need against the given progress.
 */
using System;
using System.Collections;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class VipUpgradesManager {
	private static VipUpgradesManager mgr = new VipUpgradesManager();

	public VipUpgradesManager() {
		mgr = this;
	}

	public static VipUpgradesManager getI {
		get { return mgr; }
	}

	private Hashtable _craftData;
	private Hashtable craftData {
		get {
			if (_craftData == null) {
				loadCraftData();
			}

			return _craftData;
		}
	}

	/// <summary>
	/// Example: with bed at 1 and bed_max at 4, crafting a recipe whose name contains bed stores 2
	/// and marks bed_3 as known; at the maximum nothing is unlocked. The crafted recipe must exist,
	/// since the first fetched row is used without a check.
	/// </summary>
	public void crafted(string craftedName) {
		Debug.Log(craftedName);
		DbManager.instance.addEqualCriteria("result_identity", craftedName);
		DbObject craft = (DbObject)DbManager.instance.fetch("craft")[0];
		DbManager.instance.delete(craft);

		string updateName = getUpgradeNameByRecipeIdentity(craftedName);
		DbObject homeProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
		int currentUpgradeValue = Convert.ToInt32(homeProgress.getDataValue(updateName)) + 1;
		homeProgress.setDataValue(updateName, currentUpgradeValue.ToString());
		DbManager.instance.save(homeProgress);

		if (currentUpgradeValue < Convert.ToInt32(homeProgress.getDataValue(updateName + "_max"))) {
			DbManager.instance.addEqualCriteria("result_identity", updateName + "_" + (currentUpgradeValue + 1));
			DbObject nextLvl = (DbObject)DbManager.instance.fetch("craft")[0];
			nextLvl.setDataValue("is_known", "True");
			DbManager.instance.save(nextLvl);
		}

		loadCraftData();
	}

	public string getUpgradeNameByRecipeIdentity(string recipeIdentity) {
		string result = string.Empty;

		// Checks run in order and later matches win, so a name containing both bed and door gives
		// door; no match gives an empty string.
		if (recipeIdentity.Contains("table")) {
			result = "table";
		}
		if (recipeIdentity.Contains("bed")) {
			result = "bed";
		}
		if (recipeIdentity.Contains("kitchen")) {
			result = "kitchen";
		}
		if (recipeIdentity.Contains("door")) {
			result = "door";
		}

		return result;
	}

	public int getNextLevelByUpgradeName(string upgradeName) {
		DbObject gmProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
		return Convert.ToInt32(gmProgress.getDataValue(upgradeName));
	}

	public int getMaxLevelByUpgradeName(string upgradeName) {
		DbObject homeProgress = (DbObject)DbManager.instance.fetch("home_progress")[0];
		return Convert.ToInt32(homeProgress.getDataValue(upgradeName + "_max"));
	}

	public bool isCanCraftThisRecipe(string resultIdentity, DbObject homeProgressData) {
		bool result = true;
		DbObject recipe = (DbObject)craftData[resultIdentity];
		string needData = recipe.getDataValue("need");
		// need holds a one-digit level, one separator character, then the upgrade name, so "2_bed"
		// requires bed at level 2 or more. A null or empty need always allows crafting.
		if (needData != null && needData != string.Empty) {
			int needLeval = Convert.ToInt32(needData.Substring(0, 1));
			string needUpgradeName = needData.Substring(2);

			if (Convert.ToInt32(homeProgressData.getDataValue(needUpgradeName)) < needLeval) {
				result = false;
			}
		}

		return result;
	}


	public void loadCraftData() {
		ArrayList list = DbManager.instance.fetch("craft");
		_craftData = new Hashtable();
		foreach (DbObject obj in list) {
			// For duplicate result_identity rows, the first row is kept.
			if (craftData[obj.getDataValue("result_identity")] == null) {
				craftData.Add(obj.getDataValue("result_identity"), obj);
			}
		}
	}
}
