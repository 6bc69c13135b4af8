/*
 * Lock object that keeps the room named by roomForLock locked until it is opened. Subclasses set
 * roomForLock before configurate, which derives the needed item from the sprite name and applies
 * the saved state. "used" leaves the room open; "not_used" and "invisible" lock it and listen for
 * clicks on it. A click on the room sets "not_used" and runs action, which opens the lock with a
 * prepared ACTIVE_PERK_5, the matching item or master_key, and otherwise locks it again.
 */
using UnityEngine;
using Daedalic.Dbtool.Client;

public class InteractiveDoorLocker : BaseInteractiveComponent {
	protected string roomForLock;

	private string needItemName;

	public override void configurate(DbObject DbObject_in, bool isKnownRoom) {
		base.configurate(DbObject_in, isKnownRoom);

		string locName = GetComponent<tk2dSprite>().CurrentSprite.name;

		// The sprite name must have at least 13 characters; for example door_locker_1_a gives
		// door_locker_1_item.
		needItemName = locName.Substring(0, 13) + "_item";

		AreaClick ac = transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>();

		switch (state) {
		case "used":
			isActive = false;
			GetComponent<tk2dSprite>().SetSprite(locName + "_used");
			ac.changeLocked(false, "DOOR_LOCKED_PHRASE");
			break;

		case "not_used":
			isActive = true;
			setRoomLocked();
			ac.onRoomClicked_evnt += known;
			break;

		case "invisible":
			isActive = false;
			ac.onRoomClicked_evnt += known;
			ac.changeLocked(true, "DOOR_LOCKED_PHRASE");
			break;
		}
	}

	private void setRoomLocked() {
		string lockedPhraser = string.Empty;
		
		// door_locker_1 gets CARDKEY_PHRASE and door_locker_2 gets KEY_PHRASE; any other item gets
		// an empty phrase.
		if (needItemName.Contains("door_locker_2")) {
			lockedPhraser = "KEY_PHRASE";
		}

		if (needItemName.Contains("door_locker_1")) {
			lockedPhraser = "CARDKEY_PHRASE";
		}

		transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(true, lockedPhraser);
	}

	private void known(AreaClick areaClick) {
		state = "not_used";
		action();
	}
	
	protected override void createClickZone() {
		base.createClickZone();
		clickZone.toShowActionIcon = false;
	}

	public override void action() {
		// The perk path opens the lock without using an item and sets the perk state to 100.
		if (SettingsManager.getI.activePerk == "ACTIVE_PERK_5" && PerksManager.getI.getStateOfCurrentActivePerk() == "prepared") {
			PerksManager.getI.setStateForCurrentActivePerk("100");
			NotificationCenter.getI.postNotification("uiUpdatePerks", this);

			base.action();
			
			transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(false, "DOOR_LOCKED_PHRASE");
			state = "used";
			checkState();

			transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().onRoomClicked_evnt -= known;

			return;
		}

		string neededItemForAction = string.Empty;

		// The exact item is preferred; master_key is used only when that item is absent.
		if (Character.getInstance().model.checkInventoryContainsItem(needItemName) >= 0) {
			neededItemForAction = needItemName;
		} else if (Character.getInstance().model.checkInventoryContainsItem("master_key") >= 0) {
			neededItemForAction = "master_key";
		}

		if (neededItemForAction != string.Empty) {
			base.action();

			if (needItemName.Contains("door_locker_2")) {
				AchievementsManager.getI.achievementUnlocked("achievement_18");
			}

			Character.getInstance().model.removeInventoryItem(neededItemForAction);

			transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().changeLocked(false, "DOOR_LOCKED_PHRASE");
			state = "used";
			checkState();

			Character.getInstance().addLostItemInfo(neededItemForAction);


			// Unsubscribing stops later room clicks from calling action on an opened lock.
			transform.parent.parent.parent.FindChild(roomForLock).GetComponent<AreaClick>().onRoomClicked_evnt -= known;
		} else {
			setRoomLocked();
		}
	}

	public override void checkState() {
		base.checkState();

		switch (state) {
		case "used":
			isActive = false;
			NotificationCenter.getI.postNotification("hideIconForItem", gameObject);
			GetComponent<tk2dSprite>().SetSprite(GetComponent<tk2dSprite>().CurrentSprite.name + "_used");

			nonActive();
			break;

		case "not_used":
			isActive = true;
			break;
		}
	}
}
