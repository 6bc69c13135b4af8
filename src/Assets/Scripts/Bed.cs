/*
 * Bed object with a sleep cursor and special action; clicking posts uiShowSleepingManager instead
 * of running the base action.
 */
using UnityEngine;

public class Bed : BaseInteractiveComponent {
	protected override void createClickZone() {
		base.createClickZone();
		clickZone.cursorState = "sleep";
		this.clickZone.GetComponent<UI_PC_ClickZone>().specialActionState = "sleep";
	}

	public override void action() {
		NotificationCenter.getI.postNotification("uiShowSleepingManager", this);
	}
}
