/*
 * Computes a weapon's damage range for the current character. Each positive str, dex or spd
 * requirement counts as a condition, and each one the character's stat meets adds that stat to a
 * bonus pool. If all conditions are met, the pool is scaled by a factor chosen by the number of
 * conditions and added to both bounds; otherwise both bounds drop to 67%. Results come back as
 * strings.
 */
using System.Collections.Generic;
using System;

public class WeaponsChecker  {
	private static WeaponsChecker mgr = new WeaponsChecker();
	
	public WeaponsChecker() {
		mgr = this;
	}

	public static WeaponsChecker getI {
		get { return mgr; }
	}
	
	
	public Dictionary<string, string> getDamageForWeapon(string weaponName_in) {
		float speed = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("speed"));
		float dext = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("dexterity"));
		float strength = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("strength"));
		float bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("weapon_bonus_factor"), System.Globalization.CultureInfo.InvariantCulture);

		Dictionary<string, string> weaponConfig = InventoryItemsConfigsBase.getI.getConfigForItem(weaponName_in);
		float damageMin = float.Parse(weaponConfig["damage_min"]);
		float damageMax = float.Parse(weaponConfig["damage_max"]);
		
		float bonusDamage = 0;

		int conditionCnt = 0;
		int guildCnt = 0;
		if (float.Parse(weaponConfig["str"].ToString())  > 0) {
			conditionCnt++;
			if (strength >= float.Parse(weaponConfig["str"].ToString())) {
				bonusDamage += strength;
				guildCnt++;
			}
		}
		if (float.Parse(weaponConfig["dex"].ToString())  > 0) {
			conditionCnt++;
			if (dext >= float.Parse(weaponConfig["dex"].ToString())) {
				bonusDamage += dext;
				guildCnt++;
			}
		}
		if (float.Parse(weaponConfig["spd"].ToString()) > 0) {
			conditionCnt++;
			if (speed >= float.Parse(weaponConfig["spd"].ToString())) {
				bonusDamage += speed;
				guildCnt++;
			}
		}

		Dictionary<string, string> resultData = new Dictionary<string, string>();
		resultData.Add("base_damage_min", damageMin.ToString());
		resultData.Add("base_damage_max", damageMax.ToString());

		// With no requirements both counts are 0, so this branch runs with a zero bonus. Example:
		// str 5 required, strength 8 and factor 0.5 give a bonus of 4, so damage 10-20 becomes
		// 14-24.
		if (guildCnt == conditionCnt) {
			if (conditionCnt == 2) {
				bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("double_weapon_factor"), System.Globalization.CultureInfo.InvariantCulture);
			} else if (conditionCnt == 3) {
				bonusFactor = float.Parse(Character.getInstance().model.specs.getDataValue("tripple_weapon_factor"), System.Globalization.CultureInfo.InvariantCulture);
			}

			float bonus = bonusDamage * bonusFactor;
			// Convert.ToInt32 rounds to the nearest integer, so this rounds to one decimal: 4.26
			// becomes 4.3.
			bonus = Convert.ToInt32(bonus * 10) / 10f;
			
			damageMin += bonus;
			damageMax += bonus;

			resultData.Add("bonus", bonus.ToString());
		} else {
			// Example: 10-20 becomes 6.7-13.4.
			damageMin = damageMin * 0.67f;
			damageMax = damageMax * 0.67f;

			resultData.Add("bonus", "0");
		}


		damageMin = Convert.ToInt32(damageMin * 10) / 10f;
		damageMax = Convert.ToInt32(damageMax * 10) / 10f;

		resultData.Add("damage_min", damageMin.ToString());
		resultData.Add("damage_max", damageMax.ToString());
		// base_damage_min and base_damage_max keep the unscaled config values; skill_condition is
		// True or False.
		resultData.Add("skill_condition", (guildCnt == conditionCnt).ToString());

		return resultData;
	}
}
