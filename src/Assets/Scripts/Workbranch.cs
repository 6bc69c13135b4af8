/*
 * Makes a workbench whose click zone carries the "craft" action and whose click opens the
 * inventory with itself as sender, without calling base.action.
 */
using UnityEngine;

public class Workbranch : BaseInteractiveComponent
{
	protected override void createClickZone()
	{
		base.createClickZone();
		// Set after base.createClickZone, which creates the click zone.
		base.clickZone.GetComponent<UI_PC_ClickZone>().specialActionState = "craft";
	}

	public override void action()
	{
		NotificationCenter.getI.postNotification("showInventory", this);
	}
}
