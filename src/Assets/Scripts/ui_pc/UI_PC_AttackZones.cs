/*
 * Shows the current enemy's attack zones, each with its damage range and hit percent. On a click
 * it stores the zone number in result and posts zonesAttackChanged, then hideZonesAttackUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PC_AttackZones : MonoBehaviour {
	public int result = 0;
	public BaseEnemy currentEnemy;

	public void configurate(BaseEnemy enemy_in) {
		// With no enemy given, the first of the fight's current enemies is used.
		if (enemy_in == null)
			enemy_in = Character.getInstance().fightingManager.currentEnemies[0] as BaseEnemy;
		currentEnemy = enemy_in;

		foreach (Transform child in transform) {
			if (child.name.StartsWith("enemy_"))
				child.gameObject.SetActive(child.name == currentEnemy.enemyType);
		}

		Dictionary<string, string> weaponConfig = WeaponsChecker.getI.getDamageForWeapon(Character.getInstance().model.current_weapon);
		float min = float.Parse(weaponConfig["damage_min"]);
		float max = float.Parse(weaponConfig["damage_max"]);

		// Zone child i uses entry i of zonesDamageMods and zonesPercents, so the child order must
		// match those arrays.
		Transform zones = transform.FindChild(currentEnemy.enemyType).FindChild("zones");
		for (int i = 0; i < zones.childCount; i++) {
			tk2dUIItem zone = zones.GetChild(i).GetComponent<tk2dUIItem>();
			// Removing first keeps repeated configurate calls from subscribing twice.
			zone.OnClickUIItem -= zoneClicked;
			zone.OnClickUIItem += zoneClicked;

			// Example: mod 1.5 with weapon damage 10 to 20 shows 15 - 30.
			setText(zone.transform.FindChild("damage_num"), (currentEnemy.zonesDamageMods[i] * min) + " - " + (currentEnemy.zonesDamageMods[i] * max));
			setText(zone.transform.FindChild("percents_num"), currentEnemy.zonesPercents[i] + "%");
		}
	}

	void setText(Transform text_in, string value_in) {
		tk2dTextMesh text = text_in.GetComponent<tk2dTextMesh>();
		text.text = value_in;
		text.Commit();
	}

	void zoneClicked(tk2dUIItem zone_in) {
		// The sixth character of the name minus the code of '0' (48): zone_3 gives 3. Only one
		// digit is read.
		result = System.Convert.ToInt32(zone_in.name.ToCharArray()[5]) - 48;

		NotificationCenter.getI.postNotification("zonesAttackChanged", this);
		NotificationCenter.getI.postNotification("hideZonesAttackUI", this);
	}
}
