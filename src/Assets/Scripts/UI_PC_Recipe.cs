/*
 * One recipe slot in a recipe list. configurate fills it from a DbObject row: the icon from
 * result_identity, a need-home marker, the item's config from InventoryItemsConfigsBase, and then
 * a VIP level badge for upgrades, an unknown placeholder, or a greyed icon when the recipe is not
 * available. It returns true when an upgrade is already past its last level. Clicks are forwarded
 * as onUp_evnt with the slot itself, and setSelected toggles the highlight object. showItemInfo
 * picks a small or big info panel through checkDescription and fills it for the item's type from
 * the config and weapon damage data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_PC_Recipe : MonoBehaviour {
	public tk2dSprite icon;
	private GameObject itemInfo;
	private tk2dTextMesh itemName;
	private tk2dTextMesh itemDescription;
	private tk2dTextMesh descriptionItemSkills;
	private tk2dTextMesh descriptionDescription;
	private tk2dUIItem detector;
	public GameObject selected;
	public GameObject vipIndicator;

	public bool isNeedHome;
	private bool isSelected;
	public bool isClicked;
	public event Action<UI_PC_Recipe> onUp_evnt;
	public event Action<UI_PC_Recipe> destroyMe_evnt;

	/// <summary>
	/// Row this slot was configured from, returned by getData.
	/// </summary>
	private DbObject data;
	/// <summary>
	/// String config of the result item, read by the keys name, type, description, display_name and
	/// per-type stats.
	/// </summary>
	private Dictionary<string, string> currentItemConfig;
	private bool isUnknown;

	/// <summary>
	/// It fetches the tk2dUIItem and attaches onClick, so the slot raises no events until this has
	/// run.
	/// </summary>
	public bool configurate (DbObject data_in, bool isUnknown_in, bool isAvailableForPreparedItems=true) {
		bool isMaxVipLevel = false;
		isUnknown = isUnknown_in;
		data = data_in;
		icon.SetSprite(data.getDataValue("result_identity"));
		// need_home must be exactly the text "True". The marker stays hidden for unknown recipes.
		isNeedHome = data.getDataValue("need_home") == "True";
		transform.FindChild("need_home").gameObject.SetActive(isNeedHome && !isUnknown);
		currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(data.getDataValue("result_identity"));
		detector = GetComponent<tk2dUIItem>();
		detector.OnClick += onClick;
		
		// The upgrade branch takes precedence over unknown and unavailable. An unknown upgrade
		// still shows its icon and stays clickable, and an unavailable one is greyed inside
		// configurateVip instead.
		if (data.getDataValue("category") == "upgrades") {
			isMaxVipLevel = configurateVip(isAvailableForPreparedItems);
		} else if (isUnknown) {
			// Unknown recipes lose their collider so they cannot be clicked, and show the
			// "unknown" child in place of the icon.
			GetComponent<BoxCollider>().enabled = false;
			icon.gameObject.SetActive(false);
			transform.FindChild("unknown").gameObject.SetActive(true);
		} else if (!isAvailableForPreparedItems) {
			icon.color = new Color (0.3529412f, 0.3529412f, 0.3529412f);
		}

		return isMaxVipLevel;
	}

	/// <summary>
	/// Returns true, leaving the badge hidden and the icon colour unchanged, when the next level is
	/// past the manager's max minus one. For example, with a max of 4, next level 3 gives sprite
	/// "vip_recipe_3_3", while next level 4 returns true.
	/// </summary>
	private bool configurateVip (bool isAvailableForPreparedItems) {
		string upgradeName = VipUpgradesManager.getI.getUpgradeNameByRecipeIdentity(data.getDataValue("result_identity"));
		int nextLevel = VipUpgradesManager.getI.getNextLevelByUpgradeName(upgradeName);
		int maxLevel = VipUpgradesManager.getI.getMaxLevelByUpgradeName(upgradeName) - 1;
		if (nextLevel > maxLevel) {
			return true;
		}
		
		if (!isAvailableForPreparedItems) {
			icon.color = new Color (0.3529412f, 0.3529412f, 0.3529412f);
		}
		vipIndicator.SetActive(true);
		vipIndicator.GetComponent<tk2dSprite>().SetSprite("vip_recipe_" + nextLevel + "_" + maxLevel);
		return false;
	}

	/// <summary>
	/// Both panels are hidden first, so only the chosen one can be shown. The small item_info is
	/// used when the item has no description or is maniac_photo. Otherwise item_info_big is used,
	/// and it also supplies the description text mesh. The name, stat and skill meshes are then
	/// taken from whichever panel was chosen.
	/// </summary>
	private void checkDescription () {
		string descriptionName = currentItemConfig["description"].ToString();
		transform.FindChild("item_info_big").gameObject.SetActive(false);
		transform.FindChild("item_info").gameObject.SetActive(false);

		if (descriptionName == string.Empty || currentItemConfig["name"].ToString() == "maniac_photo") {
			itemInfo = transform.FindChild("item_info").gameObject;
		} else {
			itemInfo = transform.FindChild("item_info_big").gameObject;
			descriptionDescription = itemInfo.transform.FindChild("info_content").FindChild("item_description").GetComponent<tk2dTextMesh>();
		}
		
		if (itemInfo.name == "item_info") {
			itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
		}
		itemDescription = itemInfo.transform.FindChild("info_content").FindChild("item_param").GetComponent<tk2dTextMesh>();
		descriptionItemSkills = itemInfo.transform.FindChild("info_content").FindChild("item_skills").GetComponent<tk2dTextMesh>();
		itemName = itemInfo.transform.FindChild("info_content").FindChild("name_txt").GetComponent<tk2dTextMesh>();
	}

	public DbObject getData () {
		return data;
	}

	/// <summary>
	/// Both stat lines are hidden first, so each type handler turns on only the ones it fills.
	/// Types other than the four listed show just the name.
	/// </summary>
	private void showItemInfo () {
		checkDescription();
		itemInfo.SetActive(true);
		itemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: " + currentItemConfig["display_name"].ToString());
		itemName.Commit();
		
		string descriptionName = currentItemConfig["description"].ToString();
		
		// it is here because we reuse already loaded displays so they could sold damage reduceing or bonus and we need to fix it
		if (itemInfo.name == "item_info") {
			itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
			itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(false);
		}
		
		itemDescription.gameObject.SetActive(false);
		descriptionItemSkills.gameObject.SetActive(false);

		switch(currentItemConfig["type"].ToString()) {

		case "weapon":
			showWeaponInfo(descriptionName);
			break;

		case "food":
			showFoodInfo(descriptionName);
			break;

		case "medical":
			showMedicalInfo(descriptionName);
			break;

		case "upgrades":
			showUpgradeInfo(descriptionName);
			break;

		}
	}

	private void showWeaponInfo (string descriptionText) {
		// info supplies base_damage_min and base_damage_max, skill_condition (read as a bool) and
		// bonus.
		Dictionary<string, string> info = WeaponsChecker.getI.getDamageForWeapon(currentItemConfig["name"]);

		itemDescription.gameObject.SetActive(true);
		itemDescription.text = LanguageManager.Instance.GetTextValue("Damage") + ": " + float.Parse(info["base_damage_min"]) + " - " + float.Parse(info["base_damage_max"]);
		
		descriptionItemSkills.gameObject.SetActive(true);
		descriptionItemSkills.text = LanguageManager.Instance.GetTextValue("Skills") + ": ";
		// Only non-zero requirements are listed. For example, dex 3, str 0 and spd 2 gives the
		// localized "Skills" followed by ": dex(3) spd(2)".
		descriptionItemSkills.text += currentItemConfig["dex"].ToString() != "0" ? "dex(" + currentItemConfig["dex"].ToString() + ") " : string.Empty;
		descriptionItemSkills.text += currentItemConfig["str"].ToString() != "0" ? "str(" + currentItemConfig["str"].ToString() + ") " : string.Empty;
		descriptionItemSkills.text += currentItemConfig["spd"].ToString() != "0" ? "spd(" + currentItemConfig["spd"].ToString() + ")" : string.Empty;
		
		// The colours are set on every call because the same text meshes serve each item shown.
		// When skills are unmet, the skills and damage lines share one colour.
		if (Convert.ToBoolean(info["skill_condition"])) { 
			descriptionItemSkills.color = new Color (43 / 255f, 138 / 255f, 155 / 255f);
			itemDescription.color = new Color (235 / 255f, 227 / 255f, 191 / 255f);
		} else {
			descriptionItemSkills.color = new Color (0.773f, 0.212f, 0.212f);
			itemDescription.color = descriptionItemSkills.color;
		}	
		descriptionItemSkills.Commit();
		itemDescription.Commit();
		
		// Unmet skills turn on half_damage, and met skills show the bonus with a plus sign (bonus
		// "5" reads "+5"). Both markers exist only on the small panel.
		if (!Convert.ToBoolean(info["skill_condition"])) {
			// here for the same reason as abow where calling for itemInfo.FindChild
			if (itemInfo.name == "item_info") {
				itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(true);
			}
		}
		else if (itemInfo.name == "item_info") {
			itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(true);
			tk2dTextMesh label = itemInfo.transform.FindChild("info_content").FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();
			label.text = "+" + info["bonus"];
			label.Commit();
		}
		if (descriptionText != string.Empty) {
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
		}
	}

	private void showFoodInfo (string descriptionText) {
		itemDescription.gameObject.SetActive(true);
		itemDescription.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + currentItemConfig["energy"].ToString();
		itemDescription.Commit();
		
		if (descriptionText != string.Empty) {
			// Description keys containing "bad" get their own colour and have "XXX" replaced by
			// "10" in the localized text. Other descriptions keep the mesh's current colour.
			if (descriptionText.Contains("bad")) { 		
				descriptionDescription.color = new Color(0.77254903f, 0.21176471f, 0.21176471f);
				descriptionDescription.text = 50 + LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText).Replace("XXX", "10");
			} else {
				descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			}
			
			descriptionDescription.Commit();
		}
	}
	
	private void showMedicalInfo (string descriptionText) {
		itemDescription.gameObject.SetActive(true);
		itemDescription.text = LanguageManager.Instance.GetTextValue("Health") + ": " + currentItemConfig["health"].ToString();
		itemDescription.Commit();
		
		if (descriptionText != string.Empty) {
			descriptionDescription.color = new Color (0.47058824f, 0.7647059f, 0.47058824f);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
		}
	}

	/// <summary>
	/// Upgrades show no stat line, only the description when there is one.
	/// </summary>
	private void showUpgradeInfo (string descriptionText) {
		if (descriptionText != string.Empty) {
			descriptionDescription.color = new Color (0.47058824f, 0.7647059f, 0.47058824f);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
		}
	}

	private void hideItemInfo () {
		// itemInfo stays null until showItemInfo has run checkDescription at least once.
		if (itemInfo != null) {
			itemInfo.SetActive(false);
		}
	}

	private void onClick () {
		if (onUp_evnt != null) {
			onUp_evnt(this);
		}
	}

	/// <summary>
	/// The flag is always stored, but the highlight changes only when a selected object is
	/// assigned.
	/// </summary>
	public void setSelected (bool isSelected_in) {
		isSelected = isSelected_in;
		if (selected != null) {
			selected.SetActive(isSelected);
		}
	}
}
