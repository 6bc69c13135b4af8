/*
 * Builds the PC inventory grid from the character model's inventory, and handles selecting, using,
 * eating and trashing items. layoutItems sizes a pool of icon objects to the inventory with
 * checkInventoryItems. It fills each icon with a sprite, count and model, and sorts the icons into
 * weapon, food-and-medical and other lists. layoutInventoryCategories places those lists under
 * localized headers, and correctScrollableArea then sets the scroll length. clear destroys every
 * child of the ITEMS container that is not in the pool, so callers that change the inventory
 * follow it with layoutItems. selectedItem and currentItemConfig are shared by selection, the info
 * panel, use and trash, and other panels reach this one only through the NotificationCenter
 * messages registered in OnEnable and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PC_Inventory : MonoBehaviour
{
	/// <summary>
	/// Only items whose config "storage" value equals this string get an icon; layoutItems drops
	/// the rest from the pool.
	/// </summary>
	string itemsFilter = "Inventory";
	/// <summary>
	/// Height of the visible viewport; correctScrollableArea gives scroll length only to content
	/// reaching below -HEIGHT.
	/// </summary>
	const float HEIGHT = 248f;
	/// <summary>
	/// Grid step between icons on both axes, and also the extra height added after a category's
	/// last row.
	/// </summary>
	const float ITEM_SIZE = 90f;
	/// <summary>
	/// Icon prefab, loaded from Resources on the first enable and reused after that.
	/// </summary>
	private GameObject invItemPrefab;
	/// <summary>
	/// Set by onInventoryItemSelected and cleared after use, trash or putWeapon; putWeapon and eat
	/// read it without a null check, so they need a live selection.
	/// </summary>
	public UI_PC_InventoryItem selectedItem;
	/// <summary>
	/// Config of the item last selected or used; showItemInfo and putItemToTrash read it, so it
	/// must be set before they run.
	/// </summary>
	Dictionary<string, string> currentItemConfig;

	Object categoryNamePrefab;
	/// <summary>
	/// Pool of icon GameObjects under ITEMS; after layoutItems it holds one object per shown item,
	/// in fill order, and clear spares only the objects listed here.
	/// </summary>
	ArrayList inventoryItems;

	public GameObject itemInfo;
	public tk2dTextMesh descriptionItemName;
	public tk2dTextMesh descriptionItemParam;
	public tk2dTextMesh descriptionItemSkills;
	public tk2dTextMesh descriptionDescription;
	public tk2dUIItem trashButton;

	void Awake()
	{
		// Awake runs once per component, so subscribing here rather than in OnEnable keeps a
		// single trash handler across repeated hide and show.
		trashButton.OnUp += putItemToTrash;
	}

	void OnEnable()
	{
		if (invItemPrefab == null)
		{
			invItemPrefab = Resources.Load("UI/ui_pc_inventory_icon") as GameObject;
		}
		
		// A fresh empty pool makes the clear below destroy every leftover child, including icons
		// kept from the previous session, and layoutItems then rebuilds the pool.
		inventoryItems = new ArrayList();
		
		NotificationCenter.getI.addCallback("userInventoryItem", useItemHandler);

		NotificationCenter.getI.addCallback("inventoryClear", clear);
		NotificationCenter.getI.addCallback("inventoryLayoutItems", layoutItems);
		NotificationCenter.getI.addCallback("inventoryItemSelected", onInventoryItemSelected);
		NotificationCenter.getI.addCallback("eat", eat);

		clear();
		
		NotificationCenter.getI.addCallback("putWeapon", putWeapon);

		// Reaches layoutItems through the callback registered just above, so any other listener
		// for this message also runs.
		NotificationCenter.getI.postNotification("inventoryLayoutItems", this);

		// Nothing is selected right after opening, so the info panel and trash button start
		// hidden.
		itemInfo.SetActive(false);
		trashButton.gameObject.SetActive(false);
	}

	void OnDisable()
	{
		// Removes category headers but leaves the pooled icons in place.
		clear();
		NotificationCenter.getI.postNotification("clearCraftSlots", this);
		NotificationCenter.getI.postNotification("unselectCraftRecipe", this);
		NotificationCenter.getI.postNotification("hideEatPlus", this);

		NotificationCenter.getI.removeCallback("userInventoryItem", useItemHandler);
		NotificationCenter.getI.removeCallback("putWeapon", putWeapon);

		NotificationCenter.getI.removeCallback("inventoryClear", clear);
		NotificationCenter.getI.removeCallback("inventoryLayoutItems", layoutItems);
		NotificationCenter.getI.removeCallback("inventoryItemSelected", onInventoryItemSelected);
		NotificationCenter.getI.removeCallback("eat", eat);

	}

	/// <summary>
	/// Rebuilds the grid from the model. The pool is first sized to the full inventory count N, and
	/// each filtered-out entry then destroys the pool's last object. index counts the kept items so
	/// far, so the pool size N minus the dropped entries always stays above index, and after the
	/// loop the pool holds exactly the kept items.
	/// </summary>
	void layoutItems(object sender_in = null)
	{
		NotificationCenter.getI.postNotification("refreshWeaponsChanger", this);
		NotificationCenter.getI.postNotification("hideEatPlus", this);

		ArrayList allInventoryItems = Character.getInstance().model.getInventory();
		
		ArrayList weaponsItemsList = new ArrayList();
		ArrayList foodsItemsList = new ArrayList();
		ArrayList materialItemsList = new ArrayList();
		
		// Counts every entry, including those the storage filter is about to drop.
		int futureInvItemsCount = allInventoryItems.Count;
		
		checkInventoryItems(futureInvItemsCount);
		
		int index = 0;
		for(int i=0; i<futureInvItemsCount; i++)
		{
			DbObject item = allInventoryItems[i] as DbObject;

			string itemIdentity = item.getDataValue("identity");
			DbObject itemConfig = GameItemsDataManager.getI.getDataForItemWithName(itemIdentity);
			if(itemConfig.getDataValue("storage") != itemsFilter)
			{
				// Removing from the end leaves the objects below index, which are already filled,
				// untouched.
				Object.Destroy(inventoryItems[inventoryItems.Count-1] as GameObject);
				inventoryItems.RemoveAt(inventoryItems.Count-1);
				
				continue;
			}
			
			// int.Parse throws if the stored count is not an integer string.
			int count = int.Parse(item.getDataValue("count"));
			
			GameObject go = (GameObject)inventoryItems[index];
			
			tk2dSprite icon = go.transform.FindChild("icon").gameObject.GetComponent<tk2dSprite>();
			icon.SetSprite(itemConfig.getDataValue("sprite"));
			
			UI_PC_InventoryItem inventoryItem = go.GetComponent<UI_PC_InventoryItem>();
			inventoryItem.changeCounter(count);
			
			// setModel must come before configurate, which reads the model's identity to load the
			// item config.
			inventoryItem.setModel(item);
			inventoryItem.configurate();
			
			// Food and medical share one list and header, while others, special_using and material
			// share the last; an icon of any other type is filled but not positioned by the
			// category layout.
			switch(itemConfig.getDataValue("type"))
			{
				case "weapon":
					weaponsItemsList.Add(go);

					break;
					
				case "food":
					foodsItemsList.Add(go);
					
					break;
					
				case "medical":
					foodsItemsList.Add(go);
					break;
					
				case "others":
					materialItemsList.Add(go);
					
					break;
					
				case "special_using":
					materialItemsList.Add(go);

					break;
					
				case "material":
					materialItemsList.Add(go);

					break;
			}
			
			index ++;
		}
		
		// Returns the lowest y used, a negative value, which drives the scroll length.
		float contentEndPoint = layoutInventoryCategories(weaponsItemsList, foodsItemsList, materialItemsList);
		
		correctScrollableArea(contentEndPoint);

		NotificationCenter.getI.postNotification ("updateCharacterStats", this);
	}
	
	/// <summary>
	/// Grows the pool with new icons parented to ITEMS, or destroys icons from the end, until the
	/// count equals futureInvItemsCount; equal counts leave the pool untouched.
	/// </summary>
	void checkInventoryItems(int futureInvItemsCount)
	{
		if (inventoryItems.Count < futureInvItemsCount)
		{
			int offset = futureInvItemsCount - inventoryItems.Count;
			for(int i=0; i<offset; i++)
			{
				GameObject go = Instantiate(invItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.parent = transform.FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS");
				
				inventoryItems.Add(go);
			}
		}
		else if (inventoryItems.Count > futureInvItemsCount)
		{
			for(int i=inventoryItems.Count-1; i>futureInvItemsCount-1; i--)
			{
				Object.Destroy(inventoryItems[i] as GameObject);
				inventoryItems.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Stacks the three categories downward from y 0, each starting where the previous one ended,
	/// and an empty category takes no space; the final 10 units are bottom padding.
	/// </summary>
	float layoutInventoryCategories(ArrayList weapons, ArrayList healthy, ArrayList others)
	{
		float contentPosY = 0f;
		
		contentPosY = layoutInventoryCategory(weapons, contentPosY, "Weapons");
		contentPosY = layoutInventoryCategory(healthy, contentPosY, "Healthy");
		contentPosY = layoutInventoryCategory(others, contentPosY, "Other");
		
		contentPosY -= 10f;
		
		return contentPosY;
	}
	
	/// <summary>
	/// Places a header and then a grid of 9 columns. Example: 10 items from startPoint 0 put the
	/// header at y 25 and the first row at y -55, with x from 25 to 745. The tenth item lands at
	/// (25, -145), and the method returns -145 - 90 = -235 for the next category.
	/// </summary>
	float layoutInventoryCategory(ArrayList categoryItemsList, float startPoint, string categoryName)
	{
		// An empty category gets no header and leaves the cursor where it was.
		if (categoryItemsList.Count == 0)
		{
			return startPoint;
		}

		if (categoryNamePrefab == null)
		{
			categoryNamePrefab = Resources.Load("UI/ui_pc_inventory_category_name");
		}
		
		// A new header is instantiated on every layout; it is not in inventoryItems, so the next
		// clear destroys it.
		GameObject category = Instantiate(categoryNamePrefab) as GameObject;
		category.transform.parent = transform.FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS");
		category.transform.localPosition = new Vector3(-20f, startPoint + 25f);
		
		tk2dTextMesh name = category.GetComponent<tk2dTextMesh>();
		name.text = LanguageManager.Instance.GetTextValue(categoryName) + ":";
		name.Commit();

		startPoint -= 55f;

		int offsetIndex = 0;
		for(int i=0; i<categoryItemsList.Count; i++)
		{
			GameObject go = categoryItemsList[i] as GameObject;
			// offsetIndex % 9 gives the column, and offsetIndex / 9, an integer division, gives
			// the row.
			go.transform.localPosition = new Vector3(25f + ITEM_SIZE * (offsetIndex % 9), startPoint + Mathf.Floor(offsetIndex / 9) * -ITEM_SIZE);
			if (i == categoryItemsList.Count - 1)
			{
				startPoint = go.transform.localPosition.y - ITEM_SIZE;
			}
			offsetIndex++;
		}
		
		return startPoint;
	}
	
	/// <summary>
	/// Scroll length stays zero while the content fits; past that it is the depth beyond HEIGHT
	/// minus a further 124. Example: an end point of -500 gives 500 - 248 - 124 = 128.
	/// </summary>
	void correctScrollableArea(float contentEndPoint)
	{
		tk2dUIScrollableArea scrollableArea = transform.FindChild("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		
		float contentLength = 0;
		if (contentEndPoint < -HEIGHT)
		{
			contentLength = System.Math.Abs(contentEndPoint) - HEIGHT - 124f;
		}
		
		scrollableArea.ContentLength = contentLength;
	}
	
	/// <summary>
	/// Destroys every ITEMS child not in the pool, such as the category headers, or every child
	/// when clearItemsList or OnEnable has just emptied the list.
	/// </summary>
	void clear(object sender_in = null)
	{
		Transform content = transform.FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS").transform;
		foreach (Transform item in content)
		{
			if (!inventoryItems.Contains(item.gameObject))
			{
				Destroy(item.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Drops the references without destroying anything, so the next clear destroys all icons and
	/// layoutItems must then recreate them.
	/// </summary>
	public void clearItemsList()
	{
		inventoryItems = new ArrayList();
	}
	
	/// <summary>
	/// Receives the item's GameObject on a double-click and from eat. Photo items open the journal
	/// showcase instead of being used, food and medical are consumed and the grid is rebuilt, and
	/// other types only end the selection.
	/// </summary>
	void useItemHandler(object target)
	{
		Debug.Log("use");
		UI_PC_InventoryItem item = ((GameObject)target).GetComponent<UI_PC_InventoryItem>();
		
		currentItemConfig = item.currentItemConfig;
		if(currentItemConfig["name"].ToString().Contains("piece_of_photo_")){
			UI_PC_JournalShowcase jShowcase = GameObject.Find("UI").transform.Find("Modal").Find("journal_showcase").GetComponent<UI_PC_JournalShowcase>();
			// "piece_of_photo_" is 15 characters long, so Substring(15, 1) takes the single
			// character after it; piece_of_photo_3 opens MANIAC_ENDING_NOTE_3.
			jShowcase.nameContent = "MANIAC_ENDING_NOTE_"+currentItemConfig["name"].ToString().Substring(15, 1);
			jShowcase.isShowByJournal = false;
			// The inventory is hidden next, so the showcase is told to reopen it on close.
			jShowcase.toOpenInventoryOnClose = true;
			NotificationCenter.getI.postNotification("hideInventory", this);
            NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
			NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
			return;
		}
		else if(currentItemConfig["name"].ToString() == "maniac_photo"){
			UI_PC_JournalShowcase jShowcase = GameObject.Find("UI").transform.Find("Modal").Find("journal_showcase").GetComponent<UI_PC_JournalShowcase>();
			jShowcase.nameContent = "MANIAC_ENDING_NOTE_5";
			jShowcase.isShowByJournal = false;
			jShowcase.toOpenInventoryOnClose = true;
			NotificationCenter.getI.postNotification("hideInventory", this);
            NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
			NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
			return;
		}

		switch (currentItemConfig["type"].ToString()) {
		case "weapon":
			break;
		case "material":
			break;
		case "food":
			bool eatBadFood = false;
			if(item.model.getDataValue("identity").Contains("overdue")){
				if(SettingsManager.getI.passivePerk != "PASSIVE_PERK_5"){
					System.Random eatBadFoodRand = new System.Random();
					// Next(0, 101) yields 0 to 100, so 50 of the 101 values count as bad food;
					// with that passive perk set, the roll is skipped and eatBadFood stays false.
					if(eatBadFoodRand.Next(0, 101) < 50){
						AchievementsManager.getI.achievementUnlocked("achievement_13");
						eatBadFood = true;
					}
				}
			}
			// Food on the listed set clears the saved vegan flag; any other food leaves the flag
			// as it was.
			if(!checkForVeganFood(item.model.getDataValue("identity"))){
				DbObject veganAchievementDB = DbManager.instance.getDataFromTable("achievement_vars", "name", "vegan_flag");
				veganAchievementDB.setDataValue("value", "False");
				DbManager.instance.save(veganAchievementDB);
			}
			Character.getInstance().eat(item.model.getDataValue("identity"), eatBadFood);
			item.setSelected(false);
			
			// Taking the icon out of the pool lets clear destroy it, and layoutItems then rebuilds
			// the pool to the updated inventory.
			inventoryItems.Remove(item.gameObject);
			clear ();
			layoutItems();
			break;

		case "medical":

			Character.getInstance().useMedical(item.model.getDataValue("identity"));
			if(item.model.getDataValue("identity") == "antidote"){
				AchievementsManager.getI.achievementUnlocked("achievement_3");
				Character.getInstance().model.isPoison = false;
			}
			item.setSelected(false);
			
			inventoryItems.Remove(item.gameObject);
			clear ();
			layoutItems();
			break;
			              
		case "special_using":
			break;
		case "others":
			break;
		}

		// Reached for every non-photo item, so a double-click on a weapon or material also ends
		// the selection and hides the info panel.
		NotificationCenter.getI.postNotification("updateCharacterStats", this);
		selectedItem = null;
		refreshSelectedItem();
	}
	/// <summary>
	/// Returns false only when foodName exactly matches a listed identity; any other name counts as
	/// vegan.
	/// </summary>
	private bool checkForVeganFood(string foodName){
		bool result = true;
		string[] noveganFood = new string[]{"boiled_egg", 
			"army_food", 
			"bread_with_butter", 
			"bread_with_cheese", 
			"burger", 
			"butter", 
			"cheese", 
			"coctail", 
			"coffee_with_milk", 
			"egg", 
			"egg_nog", 
			"feeder_stuff", 
			"fish", 
			"fish_n_chips", 
			"food_for_animals", 
			"fried_fish", 
			"fried_meat", 
			"joulien", 
			"meat", 
			"meat_soup", 
			"milk", 
			"milk_shake", 
			"overdue_meat", 
			"overdue_milk", 
			"pancakes", 
			"pie_1", 
			"pie_2", 
			"pie_3", 
			"preserves", 
			"ragout", 
			"sushi", 
			"taco"};
		for(int i = 0; i < noveganFood.Length; i++){
			if(foodName == noveganFood[i]){
				result = false;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Swaps the two entries in the model by identity, then rebuilds the grid so the icons follow
	/// the new order.
	/// </summary>
	void swapInventoryItems(UI_PC_InventoryItem cursorItem_in, UI_PC_InventoryItem targetItem_in)
	{
		Character.getInstance().model.swapInventoryItems(cursorItem_in.model.getDataValue("identity"), targetItem_in.model.getDataValue("identity"));
		
		clear();
		layoutItems();
		
		NotificationCenter.getI.postNotification("hideCraftSlotHelpers", this);
	}
	
	void onInventoryItemSelected(object sender_in)
	{

		// Set before unselectAllItems so that the newly chosen icon keeps its highlight while all
		// the others lose theirs.
		selectedItem = sender_in as UI_PC_InventoryItem;

		unselectAllItems();
		
		currentItemConfig = selectedItem.currentItemConfig;
		
		refreshSelectedItem();
		
		trashButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Also hides the trash button; callers that keep a selection show it again afterward.
	/// </summary>
	void unselectAllItems()
	{
		foreach (GameObject item in inventoryItems)
		{
			UI_PC_InventoryItem itemScript = item.GetComponent<UI_PC_InventoryItem>();
			if ( (itemScript != selectedItem) && (itemScript != null))
			{
				itemScript.setSelected(false);
			}
		}
		
		trashButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Empties the pool list first so clear destroys every icon, then edits the model and rebuilds
	/// everything with layoutItems. A trashed weapon yields one material picked with equal chance
	/// from the fixed list.
	/// </summary>
	void putItemToTrash()
	{
		clearItemsList();
		clear();

		
		if (currentItemConfig["type"] == "weapon")
		{
			string[] matsFromWeapons = new string[]
			{"wood","glandules","nails","mechanism","scotch","copper_wires"};
			
			System.Random rand = new System.Random();
			
			// Next(0, Length) picks an index from 0 to 5, which covers every entry.
			string matsType = matsFromWeapons[rand.Next(0, matsFromWeapons.Length)];
			
			Character.getInstance().model.addInventoryItem(matsType,1);
		}
		
		
		// Removal goes by the config's name, so it relies on currentItemConfig from an earlier
		// selection.
		Character.getInstance().model.removeInventoryItem(currentItemConfig["name"]);
		
		layoutItems();
		GetComponent<EventSounds>().ReceiveEvent("trash");
		trashButton.gameObject.SetActive(false);
		selectedItem = null;
		refreshSelectedItem();
	}
	
	/// <summary>
	/// Both helper markers are hidden first, and showItemInfo may show one again for the current
	/// selection.
	/// </summary>
	void refreshSelectedItem()
	{
		NotificationCenter.getI.postNotification("hideWeaponPlus", this);
		NotificationCenter.getI.postNotification("hideEatPlus", this);

		if (selectedItem != null)
		{
			showItemInfo();
			
			trashButton.gameObject.SetActive(true);
		}
		else
		{
			itemInfo.SetActive(false);
			trashButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fills the shared info panel from currentItemConfig. Param, skills, description, bonus and
	/// half_damage are all hidden first, and each type handler turns on only what it uses, so a
	/// material or special_using item shows just its name.
	/// </summary>
	void showItemInfo()
	{
		itemInfo.SetActive(true);
		
		descriptionItemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: " + currentItemConfig["display_name"].ToString());
		descriptionItemName.Commit();

		string descriptionText = currentItemConfig["description"].ToString();

		descriptionItemParam.gameObject.SetActive(false);
		descriptionItemSkills.gameObject.SetActive(false);
		descriptionDescription.gameObject.SetActive(false);
		itemInfo.transform.FindChild("bonus").gameObject.SetActive(false);
		itemInfo.transform.FindChild("half_damage").gameObject.SetActive(false);

		switch (currentItemConfig["type"].ToString())
		{
			case "weapon":
				showWeaponInfo(descriptionText);
				showWeaponHelpers();
				break;
				
			case "food":
				showFoodInfo(descriptionText);
				showFoodMedHelpers();
				break;
				
			case "medical":
				showMedicalInfo(descriptionText);
				showFoodMedHelpers();
				break;
				
			case "others":
				showOtherInfo(descriptionText);
				break;
		}

		Debug.Log(currentItemConfig["name"]);
		// Maniac and photo items also post showEatPlus, whatever their type.
		if(currentItemConfig["name"].Contains("maniac") || currentItemConfig["name"].Contains("piece_of_photo"))
			showFoodMedHelpers();
	}
	
	/// <summary>
	/// The damage range comes from WeaponsChecker, and skill_condition picks the styling. When it
	/// holds, skills show teal, damage cream and a +bonus badge appears; otherwise both lines are
	/// red and the half_damage marker appears. Skills equal to "0" are left out, so dex 3, str 0,
	/// spd 2 shows "dex(3) spd(2)".
	/// </summary>
	void showWeaponInfo(string descriptionText)
	{
		Dictionary<string, string> weaponInfo = WeaponsChecker.getI.getDamageForWeapon(currentItemConfig["name"]);
		
		descriptionItemParam.gameObject.SetActive(true);
		descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Damage") + ": " + float.Parse(weaponInfo["base_damage_min"]) + " - " + float.Parse(weaponInfo["base_damage_max"]);

		descriptionItemSkills.gameObject.SetActive(true);
		descriptionItemSkills.text = string.Empty;
		descriptionItemSkills.text += (currentItemConfig["dex"].ToString() != "0") ? "dex(" + currentItemConfig["dex"] + ") " : string.Empty;
		descriptionItemSkills.text += (currentItemConfig["str"].ToString() != "0") ? "str(" + currentItemConfig["str"] + ") " : string.Empty;
		descriptionItemSkills.text += (currentItemConfig["spd"].ToString() != "0") ? "spd(" + currentItemConfig["spd"] + ")" : string.Empty;
		
		if (System.Convert.ToBoolean(weaponInfo["skill_condition"]))
		{
			descriptionItemSkills.color =  new Color(43f/255, 138f/255, 155f/255);
			descriptionItemParam.color = new Color(235f/255, 227f/255, 191f/255);
		}
		else
		{
			descriptionItemSkills.color = new Color(0.773f, 0.212f, 0.212f);
			descriptionItemParam.color = descriptionItemSkills.color;
		}
		
		descriptionItemSkills.Commit();
		descriptionItemParam.Commit();
		
		if (!System.Convert.ToBoolean(weaponInfo["skill_condition"]))
		{
			// The badges are shown only when the panel is named item_info.
			if (itemInfo.name == "item_info")
			{
				itemInfo.transform.FindChild("half_damage").gameObject.SetActive(true);
			}
		}
		else
		{
			if (itemInfo.name == "item_info")
			{
				itemInfo.transform.FindChild("bonus").gameObject.SetActive(true);
				
				tk2dTextMesh bonus = itemInfo.transform.FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();
				bonus.text = "+" + weaponInfo["bonus"];
				bonus.Commit();
			}
		}

		if(descriptionText != string.Empty)
		{
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
			descriptionDescription.Commit();
		}
	}
	
	/// <summary>
	/// Shows the config energy value on the hunger line. A description containing "bad" is shown in
	/// red, with 50 placed before the localized text and any XXX in it replaced by 8; other
	/// descriptions are green.
	/// </summary>
	void showFoodInfo(string descriptionText)
	{
		descriptionItemParam.gameObject.SetActive(true);
		descriptionItemParam.color = new Color(120f/255, 195f/255, 120f/255);
		descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + currentItemConfig["energy"];

		descriptionItemParam.Commit();
		
		if (descriptionText != string.Empty)
		{
			if(descriptionText.Contains("bad")){
				descriptionDescription.color = new Color (197f/255, 54f/255, 54f/255);
				descriptionDescription.text = 50 + LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText).Replace("XXX", "8");}
				else{
					descriptionDescription.color = new Color (120f/255, 195f/255, 120f/255);
					descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
				}
			descriptionDescription.Commit();
			descriptionDescription.gameObject.SetActive(true);
		}
		else
		{
			descriptionDescription.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same layout as food but with the config health value, and the description is always green.
	/// </summary>
	void showMedicalInfo(string descriptionText)
	{
		descriptionItemParam.gameObject.SetActive(true);
		descriptionItemParam.color = new Color(120f/255, 195f/255, 120f/255);
		descriptionItemParam.text = LanguageManager.Instance.GetTextValue("Health") + ": " + currentItemConfig["health"];
		
		descriptionItemParam.Commit();

		if (descriptionText != string.Empty)
		{
			descriptionDescription.gameObject.SetActive(true);
			descriptionDescription.color = new Color(120f/255, 195f/255, 120f/255);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
		}		
	}
	
	/// <summary>
	/// An others item shows only its description, and only when that description is non-empty.
	/// </summary>
	void showOtherInfo(string descriptionText)
	{
		if (descriptionText != string.Empty)
		{
			descriptionDescription.gameObject.SetActive(true);
			descriptionDescription.color = new Color(120f/255, 195f/255, 120f/255);
			descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
			descriptionDescription.Commit();
		}	
	}
	
	void showWeaponHelpers()
	{
		NotificationCenter.getI.postNotification("showWeaponPlus", this);
	}
	
	void showFoodMedHelpers()
	{
		NotificationCenter.getI.postNotification("showEatPlus", this);
	}

	/// <summary>
	/// Drops the selection and rebuilds the grid; selectedItem is dereferenced without a check, so
	/// it must be set.
	/// </summary>
	void putWeapon(object sender_in){
		itemInfo.SetActive(false);
		selectedItem.setSelected(false);
		selectedItem = null;
		
		clear();
		layoutItems();
	}

	
	/// <summary>
	/// useItemHandler already rebuilds the grid for food and medical; the clear and layout that
	/// follow run again for every type.
	/// </summary>
	void eat(object sender_in)
	{
		useItemHandler(selectedItem.gameObject);
		
		selectedItem = null;
		refreshSelectedItem();
		
		clear();
		layoutItems();
	}

	/// <summary>
	/// Assigns the item to a fighting slot by identity, then rebuilds the grid.
	/// </summary>
	void addItemToFightingItem(UI_PC_InventoryItem inventoryItem_in, UI_PC_FightingItem fightingItem_in)
	{
		
		fightingItem_in.setItemInInventory(inventoryItem_in.model.getDataValue("identity"));
		
		clear();
		layoutItems();

	}
	
	void onCloseButtonClicked()
	{
        NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		NotificationCenter.getI.postNotification("hideInventory", this);
	}

}
