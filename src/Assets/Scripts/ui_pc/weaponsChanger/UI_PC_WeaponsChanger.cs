/*
 * Two-slot fighting-item bar kept in step with the character model's two chosen fighting items.
 * One component serves two modes chosen by isInInventory. In the HUD copy it follows show, hide
 * and system-menu notifications, and a click on a slot makes it the active weapon. In the
 * inventory copy a click on a slot's plus marker puts the inventory's selected item there. Both
 * copies rebuild on refreshWeaponsChanger, and selection changes are posted as
 * weaponChangedByChanger with currentWeaponName as the chosen item.
 */
using UnityEngine;

public class UI_PC_WeaponsChanger : MonoBehaviour
{
	private UI_PC_FightingItem itemFirst;
	private UI_PC_FightingItem itemSecond;

	/// <summary>
	/// Set when the inventory shows the changer; refresh then leaves both slots unselected and slot
	/// clicks do nothing.
	/// </summary>
	private bool isEditorMode;

	/// <summary>
	/// Requested visibility, kept so closing the system menu can restore it.
	/// </summary>
	private bool isShowed;

	public bool isInInventory = false;
	
	[HideInInspector]
	public string currentWeaponName = "hands";

	/// <summary>
	/// Needs children item_1 and item_2 with UI_PC_FightingItem, and isInInventory must already be
	/// set (e.g. in the Inspector), because the mode decides which handlers are subscribed here.
	/// </summary>
	void Awake()
	{
		itemFirst = transform.FindChild("item_1").GetComponent<UI_PC_FightingItem>();
		itemSecond = transform.FindChild("item_2").GetComponent<UI_PC_FightingItem>();

		itemFirst.onChanged_evnt += onFightingItemChanged;
		itemSecond.onChanged_evnt += onFightingItemChanged;

		NotificationCenter.getI.addCallback("refreshWeaponsChanger", refresh);

		if (!isInInventory) {
			itemFirst.onClick_evnt += onFightingItemClick;
			itemSecond.onClick_evnt += onFightingItemClick;

			NotificationCenter.getI.addCallback("showWeaponsChanger", show);
			NotificationCenter.getI.addCallback("hideWeaponsChanger", hide);

			NotificationCenter.getI.addCallback("showSystemMenu", onAnyModalMenuOpened);
			NotificationCenter.getI.addCallback("hideSystemMenu", onAnyModalMenuClosed);
		} else {
			NotificationCenter.getI.addCallback("hideWeaponPlus", hideFightingItemHelpers);
			NotificationCenter.getI.addCallback("showWeaponPlus", showFightingItemHelpers);

			itemFirst.onClick_evnt += onLeftPlusClicked;
			itemSecond.onClick_evnt += onRightPlusClicked;
		}
	}

	/// <summary>
	/// The order matters: slots are first resynced with the inventory, then both are deselected.
	/// Outside editor mode the slot holding the model's current weapon is reselected. If neither
	/// slot holds it, the first weapon-type slot wins, falling back to hands, and the change is
	/// posted.
	/// </summary>
	private void refresh(object sender_in = null)
	{
		//проверяем что все вещи есть в инвентаре
		checkItems();

		itemFirst.setSelected(false);
		itemSecond.setSelected(false);

		if (isEditorMode) {
			return;
		}

		if (Character.getInstance().model.current_weapon == itemFirst.currentItem) {
			itemFirst.setSelected(true);
		} else if (Character.getInstance().model.current_weapon == itemSecond.currentItem) {
			itemSecond.setSelected(true);
		} else {

			if(itemFirst.itemType == "weapon") {
				itemFirst.setSelected(true);
				currentWeaponName = itemFirst.currentItem;
			} else {
				if(itemSecond.itemType == "weapon") {
					itemSecond.setSelected(true);
					currentWeaponName = itemSecond.currentItem;
				} else {
					currentWeaponName = "hands";
				}
			}
			
			NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
		}
	}

	private void checkItems()
	{
		// Example: if both items are gone, the first slot becomes hands and the second becomes
		// empty; if only the second is gone, it becomes hands.
		bool isAlreadyChecked = false;

		if (Character.getInstance().model.checkInventoryContainsItem(Character.getInstance().model.fightingItemFirst) == -1) {

			Character.getInstance().model.fightingItemFirst = "hands";
			isAlreadyChecked = true;
		}
		itemFirst.setItem(Character.getInstance().model.fightingItemFirst);

		if (Character.getInstance().model.checkInventoryContainsItem(Character.getInstance().model.fightingItemSecond) == -1) {

			if(!isAlreadyChecked) {
				Character.getInstance().model.fightingItemSecond = "hands";
			} else {
				Character.getInstance().model.fightingItemSecond = string.Empty;
			}
		}
		itemSecond.setItem(Character.getInstance().model.fightingItemSecond);
	}

	private void show(object sender_in)
	{
		isShowed = true;
		isEditorMode = false;
		if (sender_in is UI_PC_Inventory) {
			isEditorMode = true;
		}
		
		gameObject.SetActive(true);

		// A modal UI hides the HUD copy again, but isShowed stays true so onAnyModalMenuClosed can
		// bring it back.
		if (GameObject.Find("UI").GetComponent<GameUI_PC>()._isModal && !isInInventory) {
			gameObject.SetActive(false);
		}

		refresh();
	}

	private void hide(object sender_in)
	{
		isShowed = false;
		// When the inventory closes near an enemy, the changer stays visible; leaving editor mode
		// and refreshing restores weapon selection.
		if (sender_in is UI_PC_Inventory && Character.getInstance().isNearEnemy) {
			isEditorMode = false;

			refresh();

			return;
		}
		
		gameObject.SetActive(false);
	}

	private void onFightingItemClick(UI_PC_FightingItem fightingItem_in)
	{
		if (isEditorMode)
			return;
		if (fightingItem_in.itemType != "weapon")
			return;

		currentWeaponName = fightingItem_in.currentItem;

		if (fightingItem_in == itemFirst) {
			itemSecond.setSelected(false);
		} else {
			itemFirst.setSelected(false);
		}
		fightingItem_in.setSelected(true);

		NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
	}

	private void onFightingItemChanged(UI_PC_FightingItem fightingItem_in)
	{
		// Keeps the slots distinct: placing an item that the other slot already holds clears the
		// other slot.
		UI_PC_FightingItem otherFightingItem = (fightingItem_in == itemFirst) ? itemSecond : itemFirst;
		if (fightingItem_in.currentItem == otherFightingItem.currentItem) {
			otherFightingItem.setItem(string.Empty);
		}

		// With bare hands and no enemy near, the newly placed item is equipped at once in both the
		// weapons control and the model.
		if (Character.getInstance().model.current_weapon == "hands" && !Character.getInstance().isNearEnemy) {
			Character.getInstance().weaponsControl.currentWeaponName = fightingItem_in.currentItem;
			Character.getInstance().model.current_weapon = fightingItem_in.currentItem;
		}
	}

	private void onLeftPlusClicked(UI_PC_FightingItem fi)
	{
		// Clicks count only while this slot's plus marker is active, which showWeaponPlus turns
		// on.
		if (!itemFirst.plus.activeInHierarchy) {
			return;
		}

		// Uses the config name of the item currently selected in the inventory list, then hides
		// the plus markers and refreshes.
		itemFirst.setItemInInventory(GameObject.Find("InventoryList").GetComponent<UI_PC_Inventory>().selectedItem.currentItemConfig["name"]);
		
		NotificationCenter.getI.postNotification("hideWeaponPlus", this);
		NotificationCenter.getI.postNotification("putWeapon", this);

		refresh();
	}

	private void onRightPlusClicked(UI_PC_FightingItem fi)
	{
		if (!itemSecond.plus.activeInHierarchy) {
			return;
		}

		itemSecond.setItemInInventory(GameObject.Find("InventoryList").GetComponent<UI_PC_Inventory>().selectedItem.currentItemConfig["name"]);
		
		NotificationCenter.getI.postNotification("hideWeaponPlus", this);
		NotificationCenter.getI.postNotification("putWeapon", this);
		
		refresh();
	}

	private void showFightingItemHelpers(object sender_in)
	{
		itemFirst.showPlus();
		itemSecond.showPlus();
	}

	private void hideFightingItemHelpers(object sender_in)
	{
		itemFirst.hidePlus();
		itemSecond.hidePlus();
	}

	private void onAnyModalMenuOpened(object sender_in)
	{
		gameObject.SetActive(false);
	}

	private void onAnyModalMenuClosed(object sender_in)
	{
		if (isShowed) {
			gameObject.SetActive(true);
		}
	}
}
