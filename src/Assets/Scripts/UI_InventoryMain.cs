/*
 * Switches the inventory screen between five panels (character info, items, craft, journal and
 * dictaphone), each with its own tab button. currentCategory selects the panel. refresh hides
 * every panel, dims every tab icon, shows the chosen one, then sets the level-up icon and the
 * new-journal badge. The screen listens for showInventory, which resets it to the items panel, and
 * for hideInventory. The close button and Escape both post hideInventory rather than deactivating
 * anything themselves.
 */
using UnityEngine;
using System.Collections;

public class UI_InventoryMain : MonoBehaviour {
	
	public tk2dUIItem closeButton;
	
	public UI_PC_CharacterSpecifications characterInfo;
	public UI_PC_Inventory inventory;
	public UI_PC_Craft craft;
	public UI_PC_Journal journal;
	public UI_Dictaphone dictaphone;

	public tk2dUIItem characterInfoBtn;
	public tk2dUIItem inventoryBtn;
	public tk2dUIItem journalBtn;
	public tk2dUIItem dictaphoneBtn;
	public tk2dUIItem craftBtn;
	public tk2dUIItem closeBtn;
	
	[HideInInspector]
	public int currentCategory;
	
	/***
	 * Инициализация 
	 ***/
	 
	void Awake () {
		NotificationCenter.getI.addCallback("showInventory", show);
		NotificationCenter.getI.addCallback("hideInventory", hide);

		characterInfoBtn.OnUp += onInfoCategoryClicked;
		inventoryBtn.OnUp += onInventoryCategoryClicked;
		journalBtn.OnUp += onJournalCategoryClicked;
		dictaphoneBtn.OnUp += onDictaphoneCategoryClicked;
		craftBtn.OnUp += onCraftCategoryClicked;
		closeBtn.OnUp += onCloseBtnClicked;
	}
	
	void OnEnable () {
		// Enabling the screen stops whatever the character is saying.
		Character.getInstance().talker.stop();
	}
	
	/***
	 * Показать инвентарь
	 ***/
	void show (object sender = null) {
	    // The weapon changer is hidden on every open; hide brings it back only when the character
	    // is near an enemy.
	    NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
			
		// выбираем открытую папку
		currentCategory = 1;
		refresh();
	}
	
	/***
	 * УБрать инвентарь
	 ***/
	void hide (object sender = null) {
		
		// открываем кнопки боя, если был раньше выбран на экране аттаки
		if (Character.getInstance().isNearEnemy)
			NotificationCenter.getI.postNotification ("showWeaponsChanger", this);
	}
	
	/***
	 * Инвенторный листинг 
	 ***/
	 
	void onInfoCategoryClicked () {
		currentCategory = 0;
		refresh();
	}
	
	
	void onInventoryCategoryClicked () {
		currentCategory = 1;
		refresh();
	}
	
	void onJournalCategoryClicked () {
		currentCategory = 3;
		refresh();
	}
	
	void onDictaphoneCategoryClicked () {
		currentCategory = 4;
		refresh();
	}
	
	void onCraftCategoryClicked () {
		currentCategory = 2;
		refresh();
		
		// Both layout notifications are posted after refresh has activated the craft panel.
		NotificationCenter.getI.postNotification("layoutCraftRecipes", this);
		NotificationCenter.getI.postNotification("layoutCraftRecipesScroll", this); 
	}
	
	void refresh () {
		// скрываем все, после рисуем, смотря по категории
		characterInfo.gameObject.SetActive(false);		
		// Inactive tabs are dimmed to 0.3 alpha; the switch below restores full alpha on the
		// selected tab.
		characterInfoBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);
		craft.gameObject.SetActive(false);
		craftBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);
		inventory.gameObject.SetActive(false);
		inventoryBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);

		journal.gameObject.SetActive(false);
		journalBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);
		
		dictaphone.gameObject.SetActive(false);
		dictaphoneBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,0.3f);
	
		switch (currentCategory) {
			case 0 : 
				characterInfo.gameObject.SetActive(true);			
				characterInfoBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
            break;
            
			case 1 : 
				inventory.gameObject.SetActive(true);			
				inventoryBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
            break;
			case 2:
			    craft.gameObject.SetActive(true);
			    craftBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            break;

            case 3 : 
                journal.gameObject.SetActive(true);	
				journalBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
            break;
            
			case 4 : 
                dictaphone.gameObject.SetActive(true);	
				dictaphoneBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
            break;
		}
		
		// Compared as a string: any value other than exactly 0, such as 2, shows levelup_active.
		string spritename = Character.getInstance().model.getSpecs().getDataValue("free_skill_points") != "0" ? "levelup_active" : "levelup_passive";
		characterInfoBtn.transform.FindChild("icon").GetComponent<tk2dSprite>().SetSprite(spritename);
		
		// новые записи в журнале
		checkNewJournalItems();
	}
	
	
	void checkNewJournalItems () {
		// Rows are fetched under an is_new = True criterion; the badge shows when at least one
		// comes back.
		DbManager.instance.addEqualCriteria("is_new", "True");
		System.Collections.ArrayList journal = DbManager.instance.fetch("journal");
		
		journalBtn.transform.FindChild("new_messages").gameObject.SetActive(!(journal.Count == 0));
	}
	
	void onCloseBtnClicked () {
		// Closing goes through the notification, so GameUI_PC also closes its current panel and
		// clears the modal state.
		NotificationCenter.getI.postNotification ("hideInventory", this);
	}
	
	// закрывает инвентарь по кнопке escape
	void OnGUI () {
		if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape){
			// Each Escape key-down event schedules the close 0.1 seconds later instead of closing
			// at once.
			Invoke ("onCloseBtnClicked", 0.1f);
		}
	}
	
}
