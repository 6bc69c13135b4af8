/*
 * Turns a click on a tk2d UI item into a NotificationCenter post whose name is set by the
 * notifyMessage field. Start fills a lookup array indexed by the enum's integer value and
 * subscribes to OnClick, and pressedHandler reads the entry for notifyMessage and posts it with
 * this component as the sender.
 */
using UnityEngine;

public class NotificationButton : MonoBehaviour {	
	protected string[] messages;
	public NotifyMessage notifyMessage;
	
	void Start () {
		// Slots are indexed by the enum's integer value, so ShowInventory, value 2, maps to
		// showInventory.
		messages = new string[10];
		messages[(int)NotifyMessage.ShowSystemMenu] = "showSystemMenu";
		messages[(int)NotifyMessage.HideSystemMenu] = "hideSystemMenu";
		messages[(int)NotifyMessage.ShowInventory] = "showInventory";
		messages[(int)NotifyMessage.HideInventory] = "hideInventory";
		messages[(int)NotifyMessage.ShowPersInfo] = "showCharacterInfo";
		messages[(int)NotifyMessage.HidePersInfo] = "hideCharacterInfo";
		messages[(int)NotifyMessage.UseInventoryItem] = "userInventoryItem";		
		messages[(int)NotifyMessage.ShowCraft] = "showCraft";
		messages[(int)NotifyMessage.HideCraft] = "hideCraft";	
		messages[(int)NotifyMessage.CraftItems] = "craftItems";
		GetComponent<tk2dUIItem>().OnClick += pressedHandler;
	}
	
	private void pressedHandler() {
		int messageIndex = (int)notifyMessage;
		NotificationCenter.getI.postNotification(messages[messageIndex],this);
	}
	
	public enum NotifyMessage {
		ShowSystemMenu,
		HideSystemMenu,
		ShowInventory,
		HideInventory,
		ShowPersInfo,
		HidePersInfo,
		UseInventoryItem,
		ShowCraft,
		HideCraft,
		CraftItems,
		ToMainMenu
	}
}
