/*
 * Drives the inventory modal: it lists the character's items as a five-column grid, shows details
 * for the selected item, uses food, medicine and weapons, and combines up to four items into a
 * crafted one. OnEnable registers notification callbacks and rebuilds the grid, and OnDisable
 * clears the grid and removes the same callbacks. Items placed in craft slots are kept as identity
 * strings in _preparedItems, and layoutItems subtracts them from the shown counts, so every change
 * to the slots or the inventory is followed by clear and layoutItems. showItemInfo loads item
 * details into currentItemConfig, which useItemHandler later reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Inventory : MonoBehaviour {
	/// <summary>
	/// Loaded from Resources on the first enable and reused for every grid cell.
	/// </summary>
	private GameObject invItemPrefab;

    private GameObject selectedItem;

    private tk2dTextMesh descriptionItemName;
    private tk2dTextMesh descriptionItemParam;
    private tk2dSprite descriptionItemIcon;

    /// <summary>
    /// Config of the item last shown by showItemInfo; useItemHandler acts on this, not on a fresh
    /// lookup.
    /// </summary>
    private Dictionary<string, string> currentItemConfig;
    /// <summary>
    /// Tab objects in category order (inventory, info, craft, journal), so an index here equals
    /// currentCategory.
    /// </summary>
    private ArrayList taps;
    private int currentCategory;

	/// <summary>
	/// Only items whose config storage equals this value are listed in the grid.
	/// </summary>
	private string itemsFilter = "Inventory";
	
	/// <summary>
	/// Identities placed in craft slots, one entry per filled slot, so the same identity can appear
	/// more than once.
	/// </summary>
	private ArrayList _preparedItems = new ArrayList();
	
	private void Start () {
		// Lookups and tab listeners are set up only while descriptionItemName is still unset, so
		// the listeners are added a single time.
		if (descriptionItemName == null) {
            // Moves the modal to the anchor's x and y while keeping its own depth; the close
            // button is placed the same way.
            transform.position = new Vector3(GameObject.Find("modal_center_anchor").transform.position.x, GameObject.Find("modal_center_anchor").transform.position.y, transform.position.z);

            Transform closeButton = transform.FindChild("CloseInvButton");
            closeButton.position = new Vector3(GameObject.Find("close_button_anchor").transform.position.x, GameObject.Find("close_button_anchor").transform.position.y, closeButton.position.z);

            Transform infoContent = transform.FindChild("ItemInfo").FindChild("info_content");
            descriptionItemName = infoContent.FindChild("name_txt").GetComponent<tk2dTextMesh>();
            descriptionItemParam = infoContent.FindChild("item_param").GetComponent<tk2dTextMesh>();
            descriptionItemIcon = infoContent.FindChild("icon").GetComponent<tk2dSprite>();

            taps = new ArrayList();
            taps.Add(transform.FindChild("tap_inventory").gameObject);
            taps.Add(transform.FindChild("tap_info").gameObject);
            taps.Add(transform.FindChild("tap_craft").gameObject);
            taps.Add(transform.FindChild("tap_journal").gameObject);

            addListeners();
        }
	}

    private void addListeners() {
        for (int i = 0; i < taps.Count; i++) {
            tk2dUIItem tap = (taps[i] as GameObject).GetComponent<tk2dUIItem>();
            tap.OnDownUIItem += onTapPressed;
        }
    }

    private void OnEnable() {
        // The prefab is loaded on the first enable only.
        if (invItemPrefab == null)
        {
			invItemPrefab = Resources.Load("InvItem") as GameObject;
        }

		// Craft slot helpers stay hidden until an item is selected.
		hideCraftSlotHelpers();
		
		// These four callbacks are removed in OnDisable with the same handlers, so a disabled
		// inventory stops reacting to these notifications.
		NotificationCenter.getI.addCallback("inventoryItemSelected", selectItemHandler);
        NotificationCenter.getI.addCallback("userInventoryItem", useItemHandler);
		NotificationCenter.getI.addCallback("craftSlotClicked", addItemToCraftSlot);		
		NotificationCenter.getI.addCallback("craftItems", craftItems);
        clear();
        layoutItems();
		
		// Crafting is offered only on the Home floor, where the result slot is also reset to
		// empty.
		if(Character.getInstance().model.floor_name == "Home")
			{transform.FindChild("craft").gameObject.SetActive(true);resetCraftResult ();}
		else
			transform.FindChild("craft").gameObject.SetActive(false);
			
        Character.getInstance().talker.stop();
    }

    private void configurate() {
        // Every tab is set to the passive sprite first, then only the current one to active.
        for (int i = 0; i < taps.Count; i++)
        {
            (taps[i] as GameObject).GetComponent<tk2dSprite>().SetSprite("Passive_tap");
        }

        (taps[currentCategory] as GameObject).GetComponent<tk2dSprite>().SetSprite("Active_tap");
        switch (currentCategory)
        {
            case 0:

                break;
            case 1:

                break;
            case 2:

                break;
            case 3:

                break;
        }
    }
    private void onTapPressed(tk2dUIItem pressedTap_in) {
        // Pressing the tab that is already active does nothing.
        if (taps.IndexOf(pressedTap_in.gameObject) != currentCategory)
        {
            currentCategory = taps.IndexOf(pressedTap_in.gameObject);
            configurate();
        }
    }

    private void layoutItems() {
        ArrayList items = Character.getInstance().model.getInventory();
        int itemsCount = items.Count;
        int j = 0;
        for (int i = 0; i < itemsCount; i++) {
            DbObject item = items[i] as DbObject;
            DbObject config = GameItemsDataManager.getI.getDataForItemWithName(item.getDataValue("identity"));

			// Items stored anywhere else are skipped and don't advance the grid position j.
			if (config.getDataValue("storage") != itemsFilter)
                continue;
				
			int currentCounterItem = int.Parse(item.getDataValue("count"));
			
			// One is subtracted for each craft slot holding this identity: a count of 3 with two
			// slots filled by it shows 1.
			for(int c=_preparedItems.Count,a=0;a<c;a++)
			{
				if((string)_preparedItems[a] == item.getDataValue("identity"))
					currentCounterItem--;
			}
			
			// At Home, items fully placed in craft slots are left out of the grid; on other floors
			// they still appear.
			if(currentCounterItem <= 0 && Character.getInstance().model.floor_name == "Home")
				continue;

            GameObject invItem = Instantiate(invItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            
            invItem.transform.FindChild("Content").gameObject.GetComponent<tk2dSprite>().SetSprite(config.getDataValue("sprite"));
			
			// The counter badge appears only when more than one is left.
			if (currentCounterItem > 1) {
				invItem.transform.FindChild("counter").gameObject.SetActive(true);
				invItem.transform.FindChild("counter").GetComponent<tk2dTextMesh>().text = currentCounterItem.ToString();
				invItem.transform.FindChild("counter").GetComponent<tk2dTextMesh>().Commit();
			} 

            invItem.GetComponent<InvItem>().setModel(item);

            invItem.transform.parent = transform.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS");
            // j counts placed cells only, so the grid fills five per row with no gaps: x = 55 +
            // 107 * column and y = -55 - 110 * row, so j = 7 lands in column 2, row 1, at (269,
            // -165). j / 5 is integer division, so Floor changes nothing.
            invItem.transform.localPosition = new Vector3(55.0f + 107 * (j % 5), (-55.0f) * (Mathf.Floor(j / 5) + 1) + Mathf.Floor(j / 5) * (-55.0f), 0);

			j++;
		}
	}

	private void OnDisable(){
        // Clearing here means the grid is rebuilt from the current inventory on the next enable.
        clear();
		
		NotificationCenter.getI.removeCallback("inventoryItemSelected", selectItemHandler);
        NotificationCenter.getI.removeCallback("userInventoryItem", useItemHandler);
		NotificationCenter.getI.removeCallback("craftSlotClicked", addItemToCraftSlot);		
		NotificationCenter.getI.removeCallback("craftItems", craftItems);
	}

	private void selectItemHandler(object target) {
		// Selecting an item hides any shown craft result and reveals the empty craft slots as
		// targets.
		resetCraftResult();
		showCraftSlotHelpers();
		
		GameObject obj = target as GameObject;

        // Only one item is highlighted at a time.
        if (selectedItem != null)
        {
            selectedItem.GetComponent<InvItem>().setSelected(false);
        }

        obj.GetComponent<InvItem>().setSelected(true);
        selectedItem = obj;

        transform.FindChild("ItemInfo").FindChild("info_content").gameObject.SetActive(true);
        transform.FindChild("ItemInfo").FindChild("no_item_text").gameObject.SetActive(false);

        bool isUsableItem = false;

        ArrayList inventory = Character.getInstance().model.getInventory();

        // The criteria filter the following fetch, and the first matching game_items row is taken
        // as the item's config.
        DbManager.instance.addEqualCriteria("identity", selectedItem.GetComponent<InvItem>().model.getDataValue("identity"));
        ArrayList items = DbManager.instance.fetch("game_items");
        DbObject config = (DbObject)items[0];

        // The Use button is shown only when canUse equals 1.
        if (config.getDataValue("canUse") == "1") {
            isUsableItem = true;
        }

        // The item's sprite name is the key for its display config.
        showItemInfo(config.getDataValue("sprite"));

        transform.FindChild("ItemInfo").FindChild("info_content").FindChild("UseButton").gameObject.SetActive(isUsableItem);
	}
	
	private void clear() {
        Transform itemsTransform = transform.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS").transform;
        // Destroys every grid cell; layoutItems adds the new cells.
        foreach (Transform child in itemsTransform) {
            GameObject.Destroy(child.gameObject);
		}

        // The detail panel goes back to the no-item text.
        transform.FindChild("ItemInfo").FindChild("no_item_text").gameObject.SetActive(true);
        transform.FindChild("ItemInfo").FindChild("info_content").gameObject.SetActive(false);

        if (transform.FindChild("ItemInfo").FindChild("info_content").FindChild("UseButton").gameObject) {
            transform.FindChild("ItemInfo").FindChild("info_content").FindChild("UseButton").gameObject.SetActive(false);
        }
	}
	
	private void useItemHandler(object target) {
        // Switches on the type from the last shown config.
        switch (currentItemConfig["type"].ToString())
        {
            case "weapon" :
                Character.getInstance().weaponChangedByInventory(currentItemConfig);
                break;
            case "food" :
				GetComponent<EventSounds>().ReceiveEvent("eat");
                // Energy from the config is added to food, then the item's entry is removed
                // through the model and the grid is rebuilt to show the new count.
                Character.getInstance().model.food += System.Convert.ToInt32(currentItemConfig["energy"]);
                selectedItem.GetComponent<InvItem>().setSelected(false);
                Character.getInstance().model.removeInventoryItem(selectedItem.GetComponent<InvItem>().model.getDataValue("identity"));
                clear();
                layoutItems();
                break;
            case "medical" :
				GetComponent<EventSounds>().ReceiveEvent("healthy");
                // Same flow as food, but the config's health is added instead.
                Character.getInstance().model.health += System.Convert.ToInt32(currentItemConfig["health"]);
                selectedItem.GetComponent<InvItem>().setSelected(false);
                Character.getInstance().model.removeInventoryItem(selectedItem.GetComponent<InvItem>().model.getDataValue("identity"));
                clear();
                layoutItems();
                break;
        }
        // Posted after every branch, including types with no case.
        NotificationCenter.getI.postNotification("updateCharacterStats", this);
    }

    private void showItemInfo(string name_in) {
        // Loads the display config for the given sprite name; all later detail and use logic reads
        // this dictionary.
        currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(name_in);

        descriptionItemName.text = currentItemConfig["display_name"].ToString();
        descriptionItemName.Commit();

        descriptionItemIcon.SetSprite(name_in);

        // The parameter line is hidden first and shown only by a type-specific branch, so other
        // types show just the name and icon.
        descriptionItemParam.gameObject.SetActive(false);
        switch (currentItemConfig["type"].ToString())
        {
            case "weapon":
                showWeaponInfo();
                break;
            case "food":
                showFoodInfo();
                break;
            case "medical":
                showMedicalInfo();
                break;
        }
    }

    private void showWeaponInfo() {
        descriptionItemParam.gameObject.SetActive(true);
        // For example, damage_min 2 and damage_max 5 show damage: 2 - 5.
        descriptionItemParam.text = "damage: "+currentItemConfig["damage_min"] +" - "+ currentItemConfig["damage_max"];
        descriptionItemParam.Commit();
    }
    private void showFoodInfo() {
        descriptionItemParam.gameObject.SetActive(true);
        descriptionItemParam.text = "energy: " + currentItemConfig["energy"].ToString();
        descriptionItemParam.Commit();
    }
    private void showMedicalInfo() {
        descriptionItemParam.gameObject.SetActive(true);
        descriptionItemParam.text = "health: " + currentItemConfig["health"].ToString();
        descriptionItemParam.Commit();
    }
	
	/// <summary>
	/// Finds a recipe whose non-empty ingredient columns exactly match the items in the craft
	/// slots, then swaps those ingredients for the result. For each recipe the four identities are
	/// copied into dataToCompare, and each prepared item removes one matching entry, so a repeated
	/// ingredient needs repeated slots. Example: a recipe A, A, B with an empty fourth column
	/// counts 3, so slots A, B, A score 3 with 3 items and match, while slots A, B score 2 and
	/// fail.
	/// </summary>
	private void craftItems(object target) {
		string result = string.Empty;
		ArrayList recipes = DbManager.instance.fetch("craft");
		int recipesCount = recipes.Count;
		DbObject currentRecipe = null;
		for(int i=0;i<recipesCount;i++) {
			DbObject recipe = (DbObject)recipes[i];
			ArrayList dataToCompare = new ArrayList();
			int recipeIngredientsCount = 0;
			for(int j=1;j<=4;j++) {
				dataToCompare.Add(recipe.getDataValue("identity_"+j));
				if(recipe.getDataValue("identity_"+j) != string.Empty)
					recipeIngredientsCount++;
			}
			int itemsCount = _preparedItems.Count;
			int scoreResult = 0;
			for(int j=0;j<itemsCount;j++) {
				string itemIdentity = (string)_preparedItems[j];
				if(dataToCompare.Contains(itemIdentity)) {
					dataToCompare.Remove(itemIdentity);
					scoreResult++;
				}
			}
			// A match needs every prepared item used and no ingredient left over; if several
			// recipes match, the last one in fetch order wins.
			if(scoreResult == recipeIngredientsCount && recipeIngredientsCount == itemsCount) {
				result = recipe.getDataValue("result_identity");
				currentRecipe = recipe;
			}
				
		}
		if(result != string.Empty) {
			GetComponent<EventSounds>().ReceiveEvent("craft_succesful");
			Character.getInstance().model.addInventoryItem(result,1);
			
			// Each of the four ingredient columns of the chosen recipe is passed to
			// removeInventoryItem.
			for(int i=1;i<=4;i++) 
				Character.getInstance().model.removeInventoryItem(currentRecipe.getDataValue("identity_"+i));			
			
			// All slots are emptied: the prepared list is replaced, each slot's identity is
			// cleared, and the placeholder sprite and plus sign come back.
			_preparedItems = new ArrayList();
			transform.FindChild("craft").FindChild("ingredient_1").FindChild("plus").GetComponent<tk2dSprite>().SetSprite("Number");			
			transform.FindChild("craft").FindChild("ingredient_1").GetComponent<CraftSlot>().setSelectedIdentity(string.Empty);
			transform.FindChild("craft").FindChild("ingredient_1").FindChild("plus").FindChild("+").gameObject.SetActive(true);			
			transform.FindChild("craft").FindChild("ingredient_2").FindChild("plus").GetComponent<tk2dSprite>().SetSprite("Number");			
			transform.FindChild("craft").FindChild("ingredient_2").GetComponent<CraftSlot>().setSelectedIdentity(string.Empty);
			transform.FindChild("craft").FindChild("ingredient_2").FindChild("plus").FindChild("+").gameObject.SetActive(true);			
			transform.FindChild("craft").FindChild("ingredient_3").FindChild("plus").GetComponent<tk2dSprite>().SetSprite("Number");			
			transform.FindChild("craft").FindChild("ingredient_3").GetComponent<CraftSlot>().setSelectedIdentity(string.Empty);
			transform.FindChild("craft").FindChild("ingredient_3").FindChild("plus").FindChild("+").gameObject.SetActive(true);						
			transform.FindChild("craft").FindChild("ingredient_4").FindChild("plus").GetComponent<tk2dSprite>().SetSprite("Number");						
			transform.FindChild("craft").FindChild("ingredient_4").GetComponent<CraftSlot>().setSelectedIdentity(string.Empty);
			transform.FindChild("craft").FindChild("ingredient_4").FindChild("plus").FindChild("+").gameObject.SetActive(true);			

			// The result identity serves as its sprite name, both here and for showItemInfo below.
			transform.FindChild("craft").FindChild("result").FindChild("result_icon").gameObject.SetActive(true);
			transform.FindChild("craft").FindChild("result").FindChild("result_icon").gameObject.GetComponent<tk2dSprite>().SetSprite(result);
			
			hideCraftSlotHelpers();
			
			// Rebuilds the grid so the lowered ingredient counts and the new item appear.
			clear();
        	layoutItems();
			
			transform.FindChild("ItemInfo").FindChild("info_content").gameObject.SetActive(true);
        	transform.FindChild("ItemInfo").FindChild("no_item_text").gameObject.SetActive(false);
			showItemInfo(result);
		}
		else
			GetComponent<EventSounds>().ReceiveEvent("craft_fail");
	}
	
	/// <summary>
	/// Hides the result icon and sets it back to the Number placeholder sprite.
	/// </summary>
	private void resetCraftResult() {
		transform.FindChild("craft").FindChild("result").FindChild("result_icon").gameObject.SetActive(false);
		transform.FindChild("craft").FindChild("result").FindChild("result_icon").gameObject.GetComponent<tk2dSprite>().SetSprite("Number");		
	}
	
	/// <summary>
	/// Toggles a craft slot: a filled slot first gives its item back, then the selected item, if
	/// any, is placed in it. The sender is cast to CraftSlot, so craftSlotClicked must be posted
	/// with one.
	/// </summary>
	private void addItemToCraftSlot(object craftSlotButton) {
		CraftSlot slot = (CraftSlot)craftSlotButton;
		if(slot.selectedIdentity != string.Empty) {
			// ArrayList.Remove drops only the first equal identity, which matches the one slot
			// being emptied.
			_preparedItems.Remove(slot.selectedIdentity);
			slot.setSelectedIdentity(string.Empty);
			slot.transform.FindChild("plus").GetComponent<tk2dSprite>().SetSprite("Number");
			slot.transform.FindChild("plus").FindChild("+").gameObject.SetActive(true);
		}
		
		if(selectedItem != null) {			
			slot.setSelectedIdentity(selectedItem.GetComponent<InvItem>().model.getDataValue("identity"));
			// The slot takes the grid cell's current sprite, and the identity is added to
			// _preparedItems so layoutItems lowers that item's shown count.
			_preparedItems.Add(selectedItem.GetComponent<InvItem>().model.getDataValue("identity"));
			slot.transform.FindChild("plus").GetComponent<tk2dSprite>().SetSprite(selectedItem.transform.FindChild("Content").GetComponent<tk2dSprite>().CurrentSprite.name);
			slot.transform.FindChild("plus").FindChild("+").gameObject.SetActive(false);
		} 
		
		// The rebuild shows the changed counts, and at Home an item with none left disappears from
		// the grid.
		clear();
        layoutItems();
		hideCraftSlotHelpers();
	}
	
	private void showCraftSlotHelpers() {
		for(int i=1;i<=4;i++) {
			GameObject slotHelper = transform.FindChild("craft").FindChild("ingredient_"+i).FindChild("plus").gameObject;
			// A slot still showing the Number placeholder is empty, so only empty slots get their
			// helper shown; filled slots keep their item icon.
			if(slotHelper.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == "Number")
				slotHelper.SetActive(true);
		}
	}
	private void hideCraftSlotHelpers() {
		for(int i=1;i<=4;i++) {
			GameObject slotHelper = transform.FindChild("craft").FindChild("ingredient_"+i).FindChild("plus").gameObject;
			// Hides only the helpers of empty slots, leaving filled slots visible.
			if(slotHelper.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name == "Number")
				slotHelper.SetActive(false);
		}
	}
}
