/*
 * Confirmation menu for a trading machine: it takes the needed item from machine, which must be
 * set first, pays on yes and closes by posting uiHideTradingMachineSureMenu.
 */
using UnityEngine;

public class UI_PC_TradingMachineSureMenu : UI_PC_ElevatorSureMenu {

	public TradingMachine machine;

	void Awake()
	{
		// Fills the inherited fields from this menu's own children.
		itemImage = transform.FindChild("item_image").GetComponent<tk2dSprite>();
		itemName = transform.FindChild("item_name").GetComponent<tk2dTextMesh>();
		yesBtn = transform.FindChild("yes").GetComponent<tk2dUIItem>();
		noBtn = transform.FindChild("no").GetComponent<tk2dUIItem>();
	}

	protected override void SetItemID()
	{
		needItem = machine.needItemName;
	}

	protected override void SureAction()
	{
		machine.Pay();
		Close();
	}

	protected override void Close()
	{
		NotificationCenter.getI.postNotification("uiHideTradingMachineSureMenu", this);
	}
}
