/*
 * When the player holds audio_tape_2, runs the base action, consumes the tape, records it as lost
 * and loads the finish scene one second later; otherwise nothing happens.
 */
using UnityEngine;

public class DemoEndComponent : BaseInteractiveComponent {

	public override void action() {
		string neededItem = "audio_tape_2";

		if (Character.getInstance().model.checkInventoryContainsItem(neededItem) >= 0) {
			base.action();

			Character.getInstance().model.removeInventoryItem(neededItem);
			Character.getInstance().addLostItemInfo(neededItem);

			Invoke("loadEndOfDemo", 1f);
		}
	}

	private void loadEndOfDemo() {
		Application.LoadLevel("finish");
	}
}
