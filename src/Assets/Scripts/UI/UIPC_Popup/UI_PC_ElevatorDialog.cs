/*
 * Offers a repair of an electricity shield without the item it needs, and shows that item's icon
 * and localized name each time the dialog is enabled. A yes press makes one random repair attempt
 * that costs food, and health once food runs out. It then either repairs the shield or loses an
 * inventory item, and finally posts a stats update and the hide notification.
 */
using UnityEngine;
using System.Collections;
using Daedalic.Dbtool.Client;

public class UI_PC_ElevatorDialog : MonoBehaviour {

	public string needItem;
	public InteractiveElectricityShield shield;

	public tk2dSprite itemImage;
	public tk2dTextMesh itemName;

	public tk2dUIItem yesBtn;
	public tk2dUIItem noBtn;

	private System.Random rnd = new System.Random();

	void OnEnable(){
		refresh();
	}
	
	void refresh(){
		needItem = this.shield.needItemName;
		this.itemImage.SetSprite(this.needItem);
		this.itemName.text = "- " + LanguageManager.Instance.GetTextValue("InventoryItemName: "+this.needItem);
		this.itemName.Commit();
	}
	
	void Start () {
		this.noBtn.OnUp += close;
		this.yesBtn.OnUp += tryToRepair;
	}

	void OnGUI(){
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape){
			this.Invoke("close",0.1f);
		}
	}

	void close(){
		NotificationCenter.getI.postNotification ("uiHideElevatorDialog",this);
	}

	void tryToRepair()
	{
		// Cost is 5 to 14, as the upper bound of Next is exclusive.
		int p = this.rnd.Next (5,15);
		bool success = false;
		string item = string.Empty;
		// Next(0,101) gives 0 to 100, so 80 of 101 values succeed; the item roll below uses 30 of
		// 101.
		if (this.rnd.Next (0,101) < 80){
			success = true;
		}
		if (this.rnd.Next (0,101) < 30){
			item = pickRandomItemFromInventoryWithType ("material");
			if (item == string.Empty){
				item = pickRandomItemFromInventoryWithType ("weapon");
			}
		}
		if (Character.getInstance().model.food >= p){
			Character.getInstance().model.food -= p;
		} else {
			// Food 3 and cost 10 give rest 7: food ends at 0 and health loses 7, clamped to 1
			// below.
			float rest = p - Character.getInstance().model.food;
			Character.getInstance().model.food -= (p-rest);
			Character.getInstance().model.health -= rest;
			if (Character.getInstance().model.health <= 0){
				Character.getInstance().model.health = 1f;
			}
		}
		if (success){
			this.shield.repair(item);
			if (item != string.Empty){
				Character.getInstance().talker.talk( LanguageManager.Instance.GetTextValue("Talk: electricity_shield_repaired_losed_item").Replace("XXX",LanguageManager.Instance.GetTextValue("InventoryItemName: "+item)), 5f, false, -1f, -1f);
			} else {
				Character.getInstance().talker.talk( "electricity_shield_repaired", 4f, true, -1f, -1f);
			}
			AchievementsManager.getI.achievementUnlocked( "achievement_39");
		} else {
			// On failure the picked item is removed from the inventory and recorded as lost.
			if (item != string.Empty){
				Character.getInstance().model.removeInventoryItem(item);
				Character.getInstance().addLostItemInfo(item);
				Character.getInstance().talker.talk( LanguageManager.Instance.GetTextValue("Talk: electricity_shield_repair_failed_losed_item").Replace("XXX",LanguageManager.Instance.GetTextValue("InventoryItemName: "+item)), 5f, false, -1f, -1f);
			} else {
				Character.getInstance().talker.talk( "electricity_shield_repair_failed", 4f, true, -1f, -1f);
			}
		}
		NotificationCenter.getI.postNotification ("updateCharacterStats",this);
		this.close();
	}

	/// <summary>
	/// Returns the first item in inventory order whose type equals type_in, or an empty string when
	/// none match.
	/// </summary>
	string pickRandomItemFromInventoryWithType(string type_in){
		string itemName = string.Empty;
		System.Collections.ArrayList inventory = Character.getInstance().model.getInventory();
		
		for (int i=0; i<inventory.Count;i++){
			itemName = ((DbObject)inventory[i]).getDataValue("identity");
			if (GameItemsDataManager.getI.getDataForItemWithName(itemName).getDataValue("type") == type_in){
			break;
			}
			itemName = string.Empty;
		}
		return itemName;
	}
}
