/*
 * Bird whose saved state drives it. "unknown" keeps the animation paused until, one second after
 * the player wakes, show saves "not_used" and plays it. "not_used" makes it clickable, and any
 * other state hides and deactivates it. Clicking an active, checked bird unlocks achievement_9,
 * drops loot, saves "used" and hides it.
 */
using System;
using UnityEngine;

using Spine;

public class Bird : BaseInteractiveComponent {
	private SkeletonAnimation anim;

	public override void configurate(DbObject dbObject_in, bool isKnownRoom) {
		base.configurate(dbObject_in, isKnownRoom);
		
		transform.localPosition += new Vector3(0f, 0f, -0.01f);

		anim = GetComponent<SkeletonAnimation>();

		if (state.Contains("unknown")) {
			clickZone.cursorState = "arrow";
			isActive = true;

			anim.AnimationName = "animation";
			anim.enabled = false;
		} else if (state.Contains("not_used")) {
			clickZone.cursorState = "hand";
			isActive = true;

			anim.AnimationName = "dead_bird";
		} else {
			isActive = false;
			nonActive();
			renderer.enabled = false;
			anim.AnimationName = "dead_bird";
		}
	}

	protected override void createHoverHighlights() {
		base.createHoverHighlights();

		// Overrides the enlarged base collider with a fixed center and size.
		this.GetComponent<BoxCollider>().center = new Vector3(-28f, 9f, -2.2f);
		this.GetComponent<BoxCollider>().size = new Vector3(30f, 25f, 1f);
	}

	public override void sleep(bool isSleep_in) {
		base.sleep(isSleep_in);

		if (!isSleep_in) {
			if (state.Contains("unknown")) {
				Invoke("show", 1f);
			}
		} else {
			// Going to sleep cancels a pending show, so the bird never appears during sleep.
			CancelInvoke("show");
		}
	}

	private void show() {
		state = "not_used";
		anim.enabled = true;
		clickZone.cursorState = "hand";
		GetComponent<EventSounds>().ReceiveEvent("bird_in_window");
	}

	public override void action() {
		if (!isActive)
			return;

		if (!isChecked)
			return;

		AchievementsManager.getI.achievementUnlocked("achievement_9");

		clickZone.cursorState = "arrow";
		GetComponent<DropGenerator>().getDrop("NOTHING");
		isActive = false;
		state = "used";

		renderer.enabled = false;
	}

}
