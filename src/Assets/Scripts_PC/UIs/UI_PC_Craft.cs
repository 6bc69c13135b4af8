/*
 * Runs the four-slot crafting panel. A recipe click clears the slots and fills them from the
 * recipe's identity_1 to identity_4, counting each ingredient against inventory amounts. The craft
 * button then matches the prepared ingredients against every "craft" recipe, pays the cost from
 * inventory and gives the result. Fruit and vegetable items can stand in for generic "any_fruit"
 * and "any_veg" entries. The state shared between these steps is _prePreparedItems, which holds
 * the identities actually placed from the recipe. It is reset on every clear and every successful
 * craft.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Craft menu manager.
/// </summary>
public class UI_PC_Craft : MonoBehaviour {
	public tk2dUIItem craftButton;
	public tk2dUIItem clearButton;
	public tk2dSprite needHome;
	public tk2dTextMesh needHomeTxt;
	
	/// <summary>
	/// Filled only by manual slot filling through addItemToCraftSlot; matching in craftItems reads
	/// _prePreparedItems instead.
	/// </summary>
	public ArrayList _preparedItems = new ArrayList();
	public ArrayList _prePreparedItems = new ArrayList();

	static System.Collections.Generic.Dictionary<string, int> mf;
	
	void Awake() {
		// OnDown fires on press, so crafting happens without waiting for release.
		craftButton.OnDown += craftItems;
		
		needHome.gameObject.SetActive(false);
		
		resetCraftResult();
		NotificationCenter.getI.addCallback("resetCraftResult", resetCraftResult);
		NotificationCenter.getI.addCallback("clearCraftSlots", clearCraftSlots);
		NotificationCenter.getI.addCallback("craftRecipeClicked", craftRecipeClicked);
	}

	/// <summary>
	/// clearCraftSlots runs through a notification, which resets _prePreparedItems and every slot
	/// before the recipe's four ingredients are placed in order.
	/// </summary>
	void craftRecipeClicked(object recipes_in) {
		DbObject recipe = (recipes_in as UI_PC_Recipes).selectedRecipe;
		
		_prePreparedItems = new ArrayList();
		NotificationCenter.getI.postNotification("clearCraftSlots", this);
		for(int i = 0; i < 4; ++i) {
			this.addItemToCraftSlotFromRecipe(recipe.getDataValue("identity_" + (i+1)));
		}
		needHomeTxt.gameObject.SetActive(recipe.getDataValue("need_home") == "True");
	}

	/// <summary>
	/// Recipes are tried in fetch order, and the first recipe that matches and passes the VIP check
	/// wins. The need-home case stops the whole search at once, even if a later recipe would also
	/// match.
	/// </summary>
	void craftItems() {
		string itemToCraft = string.Empty;
		ArrayList recipes = DbManager.instance.fetch("craft");
		int cnt = recipes.Count;
		DbObject usedRecipe = null;
		for(int i = 0; i < cnt; ++i) {
			DbObject recipe = (DbObject)recipes[i];
			
			ArrayList identitiesFromPrepared = new ArrayList();
			// A copy is rebuilt for each recipe because matching removes entries from it.
			for(int j = 0; j < _prePreparedItems.Count; ++j) {
				string itemIdentity = _prePreparedItems[j].ToString();
				// Any identity containing "f1" or "v1" becomes its group name, so it can only
				// satisfy "any_fruit" or "any_veg" entries and never its own exact name.
				if(itemIdentity.Contains("f1")) {
					itemIdentity = "any_fruit";
				}
				if(itemIdentity.Contains("v1")) {
					itemIdentity = "any_veg";
				}
				identitiesFromPrepared.Add(itemIdentity);
			}

			bool match = false;
			// Each recipe identity must use up one distinct prepared item. For example, prepared
			// [f1_apple, meat] against recipe identities any_fruit and meat matches, while
			// [f1_apple, f1_pear] against one any_fruit leaves an item over and fails.
			for(int j = 1; j < 5; ++j) {
				string key = "identity_" + j;
				string identity = recipe.getDataValue(key);
				// The first empty identity ends the recipe; a recipe whose identity_1 is empty
				// leaves match false.
				if(identity == string.Empty) {
					break;
				}
				
				if(identitiesFromPrepared.Contains(identity) == true) {
					identitiesFromPrepared.Remove(identity);
					match = true;
				} else {
					match = false;
					break;
				}
			}
			// Extra ingredients beyond what the recipe lists reject the match.
			match = match && identitiesFromPrepared.Count == 0;

			if(match == true) {
				if(recipe.getDataValue("need_home") == "True" && Character.getInstance().model.floor_name != "Home") {
					needHomePopup();
					GetComponent<EventSounds>().ReceiveEvent("craft_fail");
					
					return;
				}
				
				DbObject homeProgress = DbManager.instance.fetch("home_progress")[0] as DbObject;
				// A recipe that matches but fails this check does not end the search; the loop
				// goes on to later recipes.
				if(VipUpgradesManager.getI.isCanCraftThisRecipe(recipe.getDataValue("result_identity"), homeProgress)) {
					itemToCraft = recipe.getDataValue("result_identity");
					
					usedRecipe = recipe;

					break;
				}
			}
		}
		
		if(itemToCraft != string.Empty) {
			
			if(usedRecipe.getDataValue("category") == "upgrades") {
				GetComponent<EventSounds>().ReceiveEvent("craft_succesful");
				VipUpgradesManager.getI.crafted(itemToCraft);
				NotificationCenter.getI.postNotification("refreshHome", this);
			} else {
				GetComponent<EventSounds>().ReceiveEvent("craft_succesful");
				Character.getInstance().model.addInventoryItem(itemToCraft, 1);
				
				if(usedRecipe.getDataValue("category") == "weapons") {
					AchievementsManager.getI.achievementUnlocked("achievement_5");
				}
				
				// The food achievement requires the kitchen progress value to equal exactly "4".
				if (usedRecipe.getDataValue("category") == "food" && (DbManager.instance.fetch("home_progress")[0] as DbObject).getDataValue("kitchen") == "4") {
					AchievementsManager.getI.achievementUnlocked("achievement_23");
				}
				
				// A persistent counter is raised on each "normal_med" craft and saved;
				// achievement_24 unlocks from the third craft on.
				if (itemToCraft == "normal_med") {
					DbObject achievement_vars = DbManager.instance.getDataFromTable("achievement_vars", "name", "laborant_count");
					int value = System.Convert.ToInt32(achievement_vars.getDataValue("value"));
					value++;
					if (value >= 3) {
						AchievementsManager.getI.achievementUnlocked("achievement_24");
					}
					achievement_vars.setDataValue("value", value.ToString());
					DbManager.instance.save(achievement_vars);
				}
			}
			
			// One unit is removed for each prepared entry, so a duplicated ingredient is removed
			// twice.
			for(int i = 0; i < _prePreparedItems.Count; ++i) {
				Character.getInstance().model.removeInventoryItem(_prePreparedItems[i].ToString());
			}
			
			_prePreparedItems = new ArrayList();
			
			clearCraftSlots();
			// Upgrades are applied through VipUpgradesManager and not added to inventory, so no
			// result icon is shown for them.
			if (usedRecipe.getDataValue("category") != "upgrades") {
				animateCraftResult(itemToCraft);
			}
			checkForManiacItems(itemToCraft);
			
			NotificationCenter.getI.postNotification("layoutCraftRecipes", this);
		} else {
			GetComponent<EventSounds>().ReceiveEvent("craft_fail");
		}
	}

	void checkForManiacItems(string itemName) {
		if (itemName.Contains("maniac_photo")) {
			// Sets up the showcase before the delayed Invoke opens it one second later.
			GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>().nameContent = "MANIAC_ENDING_NOTE_5";
			GameObject.Find("UI").transform.FindChild("Modal").FindChild("journal_showcase").GetComponent<UI_PC_JournalShowcase>().isShowByJournal = false;
			Invoke("showJournalShowcase", 1f);
		}
	}

	void showJournalShowcase() {
		NotificationCenter.getI.postNotification("hideInventory", this);
		NotificationCenter.getI.postNotification("uiShowJournalShowcase", this);
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
	}

	/// <summary>
	/// The default parameter lets this serve as a notification callback and as a direct call.
	/// </summary>
	void clearCraftSlots(object sender_in = null) {	
		_prePreparedItems = new ArrayList();
		
		for(int i = 0; i < 4; ++i) {
			transform.FindChild("ingredient_" + (i+1)).GetComponent<CraftSlot>().clear();
		}
	}
	
	public void clearUnavailableSlots() {
		for(int i = 0; i < 4; ++i) {
			CraftSlot craftSlot = transform.FindChild("ingredient_" + (i+1)).GetComponent<CraftSlot>();
			if(craftSlot.isUnavailable == true) {
				craftSlot.clear();
			}
		}
	}

	/// <summary>
	/// The craft button stays hidden for one second while the result icon shows, which prevents a
	/// second craft during the animation.
	/// </summary>
	void animateCraftResult(string craftedIdentity_in) {
		transform.FindChild("result").FindChild("result_icon").gameObject.SetActive(true);
		transform.FindChild("result").FindChild("result_icon").gameObject.GetComponent<tk2dSprite>().SetSprite(craftedIdentity_in);
		craftButton.gameObject.SetActive(false);
		Invoke("resetCraftResultAfterCraft", 1f);
		
		Transform itemsContainer = transform.parent.FindChild("InventoryList").FindChild("ScrollableArea").FindChild("Content").FindChild("ITEMS").transform;
		foreach(Transform transform in itemsContainer) {
			UI_PC_InventoryItem invBtn = transform.GetComponent<UI_PC_InventoryItem>();
			if(invBtn != null && invBtn.model.getDataValue("identity") != null && invBtn.model.getDataValue("identity") == craftedIdentity_in) {
				break;
			}
		}
	}
	
	void resetCraftResultAfterCraft() {
		craftButton.gameObject.SetActive(true);
		
		resetCraftResult();
	}

	void resetCraftResult(object sender_in = null) {
		transform.FindChild("result").FindChild("result_icon").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A slot that already holds an item is emptied first, so _preparedItems never keeps the
	/// replaced identity.
	/// </summary>
	public void addItemToCraftSlot(object craftSlotButton_in, string itemIdentity_in = "") {
		CraftSlot craftSlot = (CraftSlot)craftSlotButton_in;
		
		if(craftSlot.selectedIdentity != string.Empty) {
			removeItemFromCraftSlot(craftSlotButton_in);
		}
		
		if(itemIdentity_in != string.Empty) {
			craftSlot.setSelectedIdentity(itemIdentity_in);
			_preparedItems.Add(itemIdentity_in);
			craftSlot.transform.FindChild("plus").gameObject.SetActive(false);
		}
		NotificationCenter.getI.postNotification("inventoryClear", this);
		NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
	}
	
	/// <summary>
	/// Takes the first empty slot that is not marked unavailable.
	/// </summary>
	public void addItemToCraftSlotFromRecipe(string itemIdentity_in) {
		if(itemIdentity_in == string.Empty) {
			return;
		}
		
		CraftSlot craftSlot = null;
		for(int i = 0; i < 4; ++i) {
			CraftSlot tmpCS = transform.FindChild("ingredient_" + (i+1)).GetComponent<CraftSlot>();
			if(tmpCS.selectedIdentity == string.Empty && tmpCS.isUnavailable == false) {
				craftSlot = tmpCS;
				break;
			}
		}
		
		string oriIdentity = itemIdentity_in;

		// A group name resolves to the first concrete fruit or vegetable that still has an unused
		// unit; when none is found, the group name itself is checked against inventory.
		if(itemIdentity_in == "any_veg" || itemIdentity_in == "any_fruit") {
			string identity = checkInventoryForGroup(itemIdentity_in);
			if(identity != string.Empty) {
				itemIdentity_in = identity;
			}
		}
		
		int itemIdx = Character.getInstance().model.checkInventoryContainsItem(itemIdentity_in);
		// The slot is filled only while fewer copies are prepared than the inventory count. For
		// example, with count 2 and one already prepared, a second copy succeeds and a third is
		// marked unavailable.
		if(itemIdx != -1 && checkNumOfPreparedItemsWithName(itemIdentity_in) < System.Convert.ToInt32(((DbObject)Character.getInstance().model.getInventory()[itemIdx]).getDataValue("count"))) {
			_prePreparedItems.Add(itemIdentity_in);
			craftSlot.setSelectedIdentity(itemIdentity_in);
		} else {
			craftSlot.setAsNotAvailableIdentity(itemIdentity_in);
			if(oriIdentity != itemIdentity_in) {
				craftSlot.setAsNotAvailableIdentity(oriIdentity);
			}
		}
	}
	
	/// <summary>
	/// Counts copies already placed so that duplicates cannot claim more units than the inventory
	/// holds.
	/// </summary>
	int checkNumOfPreparedItemsWithName(string name_in) {//check for items that are duped
		int ret = 0;
		for(int i = 0; i < _prePreparedItems.Count; ++i) {
			if(_prePreparedItems[i].ToString() == name_in) {
				ret++;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Any group other than the two listed gives an empty list and returns an empty string.
	/// </summary>
	string checkInventoryForGroup(string groupName) {
		string identity = string.Empty;
		string[] items = new string[0];
		switch (groupName)
		{
		case "any_veg":
			items = new string[] { "v1_bolgar_pepper", "v1_brussels_cabbage", "v1_corn", "v1_garlic", "v1_onion", "v1_pepper" };
			break;
		case "any_fruit":
			items = new string[] { "f1_apple", "f1_banana", "f1_cherry", "f1_melon", "f1_orange", "f1_qiwi", "f1_strawberry", "f1_watermelon", "f1_pear" };
			break;
		}

		// List order sets preference. With one apple held and one already prepared, the search
		// skips f1_apple and tries f1_banana next.
		for (int i = 0; i < items.Length; i++) {
			int itemIdx = Character.getInstance().model.checkInventoryContainsItem(items[i]);
			if(itemIdx != -1 && checkNumOfPreparedItemsWithName(items[i]) < System.Convert.ToInt32(((DbObject)Character.getInstance().model.getInventory()[itemIdx]).getDataValue("count"))) 
			{
				identity = items[i];
				break;
			}
		}

		return identity;
	}

	void removeItemFromCraftSlot(object craftSlotButton_in) {
		CraftSlot craftSlot = (CraftSlot)craftSlotButton_in;
		if(craftSlot.selectedIdentity != string.Empty) {
			_preparedItems.Remove(craftSlot.selectedIdentity);
			craftSlot.setSelectedIdentity(string.Empty);
			craftSlot.transform.FindChild("plus").gameObject.SetActive(true);
		}
		NotificationCenter.getI.postNotification("inventoryClear", this);
		NotificationCenter.getI.postNotification("inventoryLayoutItems", this);
	}

	void needHomePopup() {
		// The text turns red while the popup pulses; needHomeAnim or OnDisable sets it back to
		// white.
		needHomeTxt.color = new Color(1f, 0, 0);
		needHomeTxt.Commit();
		
		needHome.gameObject.SetActive(true);
		needHome.transform.localScale = new Vector3(1, 1, 1);
		// Restarting by name makes a repeat failure begin the pulse again from scale 1.
		StopCoroutine("needHomeAnim");
		StartCoroutine("needHomeAnim");
	}
	
	IEnumerator needHomeAnim() {
		while(true) {
			// Grows 0.03 per frame until the scale reaches 1.2 (seven steps from 1.0), then
			// shrinks 0.01 per frame and snaps back to exactly 1.
			needHome.transform.localScale += new Vector3(0.03f, 0.03f);
			yield return Time.deltaTime;
			if(needHome.transform.localScale.x >= 1.2f) {
				break;
			}
		}
		while(true) {
			needHome.transform.localScale -= new Vector3(0.01f, 0.01f);
			yield return Time.deltaTime;
			if(needHome.transform.localScale.x <= 1.0f) {
				needHome.transform.localScale = new Vector3(1, 1, 1);
				break;
			}
		}
		needHomeTxt.color = new Color(1f, 1f, 1f);
		needHomeTxt.Commit();
		needHome.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Disabling mid-pulse stops the coroutine before it can run its reset, so the same reset is
	/// done here.
	/// </summary>
	void OnDisable() {
		StopCoroutine("needHomeAnim");
		needHomeTxt.color = new Color(1f, 1f, 1f);
		needHomeTxt.Commit();
		needHome.gameObject.SetActive(false);
	}
}
