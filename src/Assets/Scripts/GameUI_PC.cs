using UnityEngine;

public class GameUI_PC : MonoBehaviour {
	
	NotificationCenter notificationCenter;
	public bool _isModal = false;
	GameObject enemyStatsPrefab;
	GameObject inventoryButton;
	
	/// <summary>
	/// The panel that hideCurrentOpenedMenu deactivates, or null when nothing is open. Several show
	/// handlers overwrite it without closing the previous panel first.
	/// </summary>
	GameObject currentOpenedMenu;
	
	/***
	 * Инициализация 
	 ***/
	void Start () {
		notificationCenter = NotificationCenter.getI;
		
		notificationCenter.addCallback("showSystemMenu", showSystemMenu);
		// Many hide notifications map to the same hideCurrentOpenedMenu, so each of them closes
		// whatever panel is current, not necessarily the one its name refers to.
		notificationCenter.addCallback("hideSystemMenu", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("showBagButton", showInventoryButton);
		notificationCenter.addCallback("hideBagButton", hideInventoryButton);
		
		// showInventory and hideInventory are also registered by UI_InventoryMain, so posting
		// either one reaches both components.
		notificationCenter.addCallback("showInventory", showInventory);
		notificationCenter.addCallback("hideInventory", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("showCharacterInfo", showPersInfo);
		notificationCenter.addCallback("hideCharacterInfo", hidePersInfo);
		
		notificationCenter.addCallback("showZonesAttackUI", showAttackZonesUI);
		notificationCenter.addCallback("hideZonesAttackUI", hideAttackZonesUI);

		notificationCenter.addCallback("enemyInRoom", addEnemiesUI);
		notificationCenter.addCallback("noEnemyInRoom", removeEnemiesUI);
		
		notificationCenter.addCallback("uiShowSleepingManager", showSleepMenu);
        notificationCenter.addCallback("uiHideSleepingManager", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("uiShowSleepScreen", showSleepScreen);
        notificationCenter.addCallback("uiHideSleepScreen", hideCurrentOpenedMenu);
		
		
		notificationCenter.addCallback("showQuest", showQuest);
		notificationCenter.addCallback("closeQuest", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("showQuestPhone", showQuestPhone);
		notificationCenter.addCallback("closeQuestPhone", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("showLiftMenu", showLiftMenu);
		notificationCenter.addCallback("closeLiftMenu", hideCurrentOpenedMenu);
		
		notificationCenter.addCallback("death", showDeathMenu);
		
		notificationCenter.addCallback("uiShowJournalShowcase", showJournalShowcase);
		notificationCenter.addCallback("uiHideJournalShowcase", hideJournalShowcase);
		 
		notificationCenter.addCallback("uiShowElevatorDialog", showElevatorDialog);
		notificationCenter.addCallback("uiHideElevatorDialog", hideCurrentOpenedMenu);

        notificationCenter.addCallback("uiShowElevatorSureMenu", showElevatorSureMenu);
		notificationCenter.addCallback("uiHideElevatorSureMenu", hideCurrentOpenedMenu);

        notificationCenter.addCallback("uiShowTradingMachineSureMenu", ShowSlotMachineSureMenu);
        notificationCenter.addCallback("uiHideTradingMachineSureMenu", hideCurrentOpenedMenu);

        notificationCenter.addCallback("uiShowTutorialHunger", showHungerTutorial);
        notificationCenter.addCallback("uiShowTutorialCraft", showCraftTutorial);
        notificationCenter.addCallback("uiShowTutorialMarkers", showMarkersTutorial);
        notificationCenter.addCallback("uiShowTutorialAttack", showAttackTutorial);
		notificationCenter.addCallback("uiHideTutorial", hideTutorial);
		
		correctUI();
		
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		// GameObject.Find only returns active objects, so Bag must be active when Start runs, or
		// inventoryButton stays null for the bag show and hide handlers.
		inventoryButton = GameObject.Find("Bag");
		
		InitializeSpeed();
		
	}
	
	/***
	 * Коректировка расположения некоторых элементов из-за отображения камеры
	 ***/
	void correctUI () {
		// The anchors are children of the tk2d camera, so their world positions follow its visible
		// corners. Each panel takes the anchor's x and y but keeps its own z, so its depth stays
		// as authored.
		Vector3 topLeft = tk2dCamera.inst.transform.FindChild("top_left").position;
		
		Transform persInfo = transform.FindChild("CharacterInfo").transform;
		persInfo.position = new Vector3(topLeft.x, topLeft.y, persInfo.position.z);
		
		Transform sleepMenu = transform.FindChild("Modal").FindChild("SleepMenu");
		sleepMenu.position  = new Vector3(topLeft.x, topLeft.y, sleepMenu.position.z);
		
		Vector3 topCenter = tk2dCamera.inst.transform.FindChild("top_center").position;
		Vector3 topRight = tk2dCamera.inst.transform.FindChild("top_right").position;
		// The enemies container is pinned to the top-right anchor, and addEnemiesUI stacks entries
		// downward from this point.
		Transform enemies = transform.FindChild("enemies");
		enemies.position  = new Vector3(topRight.x, topRight.y, enemies.position.z);
		
		
	}
	
	/***
	 * Устанавливает статус модальности (статус модальности -- не должно быть видно других элементов)
	 ***/
	void setModalStatus (bool value) {
		_isModal = value;
		// Going modal posts uiTalkingTextHide; going non-modal posts nothing, so hidden talking
		// text is not brought back here.
		if (_isModal) {
			NotificationCenter.getI.postNotification("uiTalkingTextHide", this);
		}
		// Switching the Modal root hides or shows every panel beneath it at once, whatever each
		// child's own active flag is.
		transform.FindChild("Modal").gameObject.SetActive(value);
	}
	
	/*
	 * SYSTEM MENU 
	 */ 
	void showSystemMenu (Object pauseButton) {
		// Closing first clears _isModal, so the system menu replaces any panel that was open.
		hideCurrentOpenedMenu();
		if (_isModal)
			return;
		currentOpenedMenu = transform.FindChild("Modal").FindChild("SystemMenu").gameObject;
		showCurrentMenu();
	}
	
	
	void InitializeSpeed(){
        Transform systemMenu = transform.FindChild("Modal").FindChild("SystemMenu");
        // The null check lets a scene without SystemMenu skip the speed setup instead of throwing.
        if (systemMenu != null) {
            systemMenu.GetComponent<UI_PC_GameplaySystemMenu>().InitializeSpeed();
        }
    }
	
	/*
	 * - INVENTORY
	 */	
	void showInventory (Object bagButton = null) {
		// bagButton defaults to null so that Update and hideJournalShowcase can call this
		// directly. Such direct calls do not post showInventory, so other listeners of that
		// notification are not run.
		hideCurrentOpenedMenu ();
		
		// The craft tutorial opens instead of the inventory only when it has not been shown yet,
		// row 0 of the settings table has tutorial equal to the string True, and
		// letMeShowTutorial(3) returns true.
		if (transform.FindChild("Modal").FindChild("Tutorial").GetComponent<UI_PC_Tutorial>().isCraftNotShowed && (DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" 
			&& SettingsManager.getI.letMeShowTutorial(3)) {
			showCraftTutorial(null);
			return;
		}
		
		currentOpenedMenu = transform.FindChild("Modal").FindChild("Inventory").gameObject;
		showCurrentMenu();
		
	}
	
	/*
	 * - CHARACTER INFO 
	 */	
	void showPersInfo (Object characterInfo) {
		// Refused while any modal panel is open. PersInfo is not stored in currentOpenedMenu, so
		// it closes through hidePersInfo; the shared hide handler only hides it indirectly by
		// deactivating Modal.
		if (_isModal)
			return;	
			
		setModalStatus(true);
		transform.FindChild ("Modal").FindChild("PersInfo").gameObject.SetActive(true);
		// Stats are refreshed after activation, every time the panel opens.
		transform.FindChild ("Modal").FindChild("PersInfo").GetComponent<CharacterAllInfoUI>().updateStats();
	}
	
	void hidePersInfo (Object persInfoCloseButton) {
		transform.FindChild ("Modal").FindChild("PersInfo").gameObject.SetActive(false);
		setModalStatus(false);
	}
	
	void showAttackZonesUI (Object enemy_in) {
		currentOpenedMenu = transform.FindChild ("Modal").FindChild ("attack_zones").gameObject;
		showCurrentMenu();
		
		// The weapon changer stays hidden while the zones are shown, and hideAttackZonesUI shows
		// it again.
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		
		// The sender is cast with as, so a sender that is not a BaseEnemy reaches configurate as
		// null.
		transform.FindChild ("Modal").FindChild ("attack_zones").GetComponent<UI_PC_AttackZones>().configurate(enemy_in as BaseEnemy);
	}
	
	void hideAttackZonesUI (Object attackUI) {
		hideCurrentOpenedMenu();
		NotificationCenter.getI.postNotification("showWeaponsChanger", this);
	}
	
	void addEnemiesUI (object sender_in) {
		if (enemyStatsPrefab == null) {
			// Loaded from Resources once and cached for later rooms.
			enemyStatsPrefab = Resources.Load("UI/ui_pc_enemy_stats") as GameObject;
		}
		
		// Posted before the new entries are built, so any listener reacts before they exist.
		NotificationCenter.getI.postNotification("removeEnemyUI", this);
		
		// sender_in must be an AreaObjects. Each enemy gets one entry 115 units below the previous
		// one; for example, the third (i = 2) sits at local y -230.
		var enemies = (sender_in as AreaObjects).enemies;
		for (int i=0; i<enemies.Count; i++) {
			GameObject enemyUIObj = Instantiate(enemyStatsPrefab) as GameObject;
			enemyUIObj.transform.parent = transform.FindChild("enemies");
			enemyUIObj.transform.localPosition = new Vector3(0, -115*i, 0);
			
			UI_PC_EnemyStats enemyUI = enemyUIObj.GetComponent<UI_PC_EnemyStats>();
			
			enemyUI.configurate(enemies[i] as BaseEnemy);
		}
		
	}
	
	void removeEnemiesUI (object sender_in) {
		
		// Destroy takes effect at the end of the frame, so childCount does not shrink during this
		// loop and every index stays valid.
		if (transform.FindChild("enemies").childCount > 0) {
			Transform enemies = transform.FindChild("enemies");
			for (int i=0; i<enemies.childCount; i++) {
				Destroy (enemies.GetChild (i).gameObject);
			}
		}
	}
	
	
	void showInventoryButton (object sender_in) {
		inventoryButton.SetActive(true);
	}
	
	void hideInventoryButton (object sender_in) {
		inventoryButton.SetActive(false);
		// Hiding the bag button also posts clearCraftSlots.
		NotificationCenter.getI.postNotification("clearCraftSlots", this);
	}
	
	/*
	 * SLEEP MENU
	 */
	
	void showSleepMenu (object sender_in) {
		// The open panel is closed before the food check, so with low food the player is left with
		// no panel, only the phrase. With food 5 the menu stays shut; with food 6 SleepMenu opens.
		hideCurrentOpenedMenu();
		
		// если еда <= 5, показать фразу и закрыть меню
		if(Character.getInstance().model.food <= 5){
			// вывести фразу
			Character.getInstance().talker.talk("SLEEP_HUNGER_PHRASE", 4f, true, -1f, -1f);
			
			return;
		}
			
		currentOpenedMenu = transform.FindChild("Modal").FindChild("SleepMenu").gameObject;
		showCurrentMenu();
	}
	
	void sleep (object sender_in) {
		
	}
	
	/*
	 * SLEEP SCREEN
	 */
	
	void showSleepScreen (object sender_in) {
		// The sleep overlay comes from UI_PreloadOverlay, not from under Modal. It still becomes
		// the current panel, so uiHideSleepScreen deactivates it, and Modal is still switched on.
		currentOpenedMenu = UI_PreloadOverlay.add("sleep").gameObject;
		showCurrentMenu();
	}
	
	/*
	 * QUESTS
	 */
	
	void showQuest (object sender_in) {
		// A direct cast: a sender that is not a QuestBeginer throws InvalidCastException here.
		QuestBeginer questBeginer = (QuestBeginer)sender_in;
		setModalStatus(true);
		// The quest panel must exist under Modal before the lookup below finds it by the beginer's
		// name.
		checkQuestIsAdded(questBeginer);
		currentOpenedMenu = transform.FindChild("Modal").FindChild(questBeginer.name).gameObject;
		showCurrentMenu();
	}
	
	void checkQuestIsAdded (QuestBeginer questBeginer) {
		// Each quest name is instantiated once. The clone is renamed to the beginer's name,
		// because Unity otherwise appends (Clone), so later calls find it here.
		if (transform.FindChild ("Modal").FindChild(questBeginer.name) == null) {
			Object quest = Resources.Load("quests/" + questBeginer.name);
			GameObject questObj = Instantiate(quest) as GameObject;
			questObj.transform.parent = transform.FindChild ("Modal").transform;
			questObj.transform.localPosition = new Vector3(576, 320, -10);
			questObj.name = questBeginer.name;
			
			// The new panel is handed the QuestBeginer that opened it.
			questObj.GetComponent<Quest>().setQuestBeginer(questBeginer);
		}
	}
	
	//QUEST UI 2
	void showQuestPhone(object sender_in){
		
		// Unlike the menus that call hideCurrentOpenedMenu, this one does not close the current
		// panel first.
		setModalStatus(true);
		currentOpenedMenu = transform.FindChild("Modal").FindChild("phone").gameObject;
		showCurrentMenu();
		
		// если надо, открыть смс
		currentOpenedMenu.GetComponent<SpecialQuest_Phone>().showSms(QuestsManager.getI.tempSms);
	}
	
	/*
	 * LIFT
	 */
	
	void showLiftMenu (object sender_in) {
		hideCurrentOpenedMenu();
		// The current panel is closed first, then the weapon changer is hidden before the lift
		// menu opens.
		NotificationCenter.getI.postNotification("hideWeaponsChanger", this);
		
		currentOpenedMenu = transform.FindChild("Modal").FindChild("lift_menu").gameObject;
		showCurrentMenu();
	}
	
	/*
	 * DEATH
	 ***/
	void showDeathMenu (object sender_in) {
		currentOpenedMenu = transform.FindChild("Modal").FindChild("DeathMenu").gameObject;
		showCurrentMenu();
	}
	
	/*
	 * JOURNAL SHOWCASE
	 ***/
	void showJournalShowcase (object sender_in) {
		currentOpenedMenu = transform.FindChild("Modal").FindChild("journal_showcase").gameObject;
		showCurrentMenu();
	}
	void hideJournalShowcase (object sender_in) {
		// This expects the showcase to still be currentOpenedMenu. The reference is cleared
		// afterwards by showInventory's own hideCurrentOpenedMenu call.
		currentOpenedMenu.SetActive(false);
		setModalStatus(false);
		
		// Closing the showcase returns to the inventory, or to the craft tutorial if showInventory
		// diverts there.
		showInventory();
	}
	
	/*
	 * ELEVATOR DIALOG
	 ***/
	void showElevatorDialog (object sender_in) {
		currentOpenedMenu = transform.FindChild("Modal").FindChild("elevator_dialog").gameObject;
		// shield is set before activation. The as cast leaves it null when the sender is not an
		// InteractiveElectricityShield.
		transform.FindChild("Modal").FindChild("elevator_dialog").GetComponent<UI_PC_ElevatorDialog>().shield = sender_in as InteractiveElectricityShield;
		showCurrentMenu();
	}
	
	void showElevatorSureMenu (object sender_in) {
		currentOpenedMenu = transform.FindChild("Modal").FindChild("elevator_sure").gameObject;
		transform.FindChild("Modal").FindChild("elevator_sure").GetComponent<UI_PC_ElevatorSureMenu>().shield = sender_in as InteractiveElectricityShield;
		showCurrentMenu();
	}
	
	void ShowSlotMachineSureMenu (object sender_in) {
		currentOpenedMenu = transform.FindChild("Modal").FindChild("slotMachine_sure").gameObject;
		// Same pattern as the elevator menus: the sender cast to TradingMachine goes into machine
		// before the panel is shown.
		transform.FindChild("Modal").FindChild("slotMachine_sure").GetComponent<UI_PC_TradingMachineSureMenu>().machine = sender_in as TradingMachine;
		showCurrentMenu();
	}
	
	void showAttackTutorial (object sender_in) {
		
		// hideInventory reaches hideCurrentOpenedMenu here and UI_InventoryMain.hide, so the
		// current panel closes even when the attack tutorial was already shown and nothing opens.
		NotificationCenter.getI.postNotification("hideInventory", this);
		
		GameObject tutorial = transform.FindChild("Modal").FindChild("Tutorial").gameObject;
		
		if(!tutorial.GetComponent<UI_PC_Tutorial>().isAttackNotShowed){
			return;
		}
		
		currentOpenedMenu = tutorial;
		showCurrentMenu();
		
		currentOpenedMenu.GetComponent<UI_PC_Tutorial>().showAttackTutorial();
	}
	
	void showHungerTutorial (object sender_in) {
		
		GameObject tutorial = transform.FindChild("Modal").FindChild("Tutorial").gameObject;
		// Returns without touching the current panel when the hunger part was already shown; the
		// markers tutorial below follows the same rule.
		if(!tutorial.GetComponent<UI_PC_Tutorial>().isHungerNotShowed){
			return;
		}
		
		currentOpenedMenu = tutorial;
		showCurrentMenu();
		
		currentOpenedMenu.GetComponent<UI_PC_Tutorial>().showHungerTutorial();
	}
	
	void showCraftTutorial (object sender_in) {
		
		// There is no shown-flag check here. showInventory checks isCraftNotShowed before calling,
		// but the uiShowTutorialCraft notification opens the tutorial unconditionally.
		currentOpenedMenu = transform.FindChild("Modal").FindChild("Tutorial").gameObject;
		showCurrentMenu();
		
		currentOpenedMenu.GetComponent<UI_PC_Tutorial>().showCraftTutorial();
	}
	
	void showMarkersTutorial (object sender_in) {
		
		GameObject tutorial = transform.FindChild("Modal").FindChild("Tutorial").gameObject;
		if(!tutorial.GetComponent<UI_PC_Tutorial>().isMarkersNotShowed){
			return;
		}
		
		currentOpenedMenu = tutorial;
		showCurrentMenu();
		
		currentOpenedMenu.GetComponent<UI_PC_Tutorial>().showMarkersTutorial();
	}
	
	void hideTutorial (object sender_in) {
		hideCurrentOpenedMenu();
	}
	
	
	/*
	 * Закрывает меню, установленное как текущее (currentOpenedMenu)
	 ***/
	void hideCurrentOpenedMenu (object sender_in = null) {
		// Null-safe, and it always clears the modal state even when nothing was open. The optional
		// parameter lets it serve both as a callback and as a direct call.
		if (currentOpenedMenu != null) {
			currentOpenedMenu.SetActive(false);
		}
		
		currentOpenedMenu = null;
		setModalStatus(false);
	}
	
	/*
	 * Открывает меню, установленное как текущее (currentOpenedMenu)
	 ***/
	void showCurrentMenu () {
		// Requires currentOpenedMenu to be non-null; each show handler assigns it just before
		// calling.
		setModalStatus(true);
		currentOpenedMenu.SetActive(true);
	}
	
	void Update () {
		// Escape only opens the system menu. While a panel is up it does nothing here; the
		// inventory handles Escape itself.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!_isModal)
				NotificationCenter.getI.postNotification("showSystemMenu", this);
		}
		
        if (Input.GetKeyDown(KeyCode.I) && !_isModal && !Character.getInstance().fightingManager.fightingIsBegin) {
            showInventory();
        }
	}
	
	void OnApplicationFocus(bool focusStatus) {
		// Losing focus or pausing pauses all MasterAudio sound; regaining focus or resuming
		// unpauses it.
		if (focusStatus)
			MasterAudio.UnpauseEverything();
		else
			MasterAudio.PauseEverything();
	}
	
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus)
			MasterAudio.PauseEverything();
		else
			MasterAudio.UnpauseEverything();
	}
}
