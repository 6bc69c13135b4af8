/*
 * Fish with two saved states: "not_used" loops the fish animation and allows one catch, while
 * "used" plays no_fish once and stays inactive. Other states leave the defaults.
 */
using UnityEngine;
using Daedalic.Dbtool.Client;
using Spine;

public class Fish : BaseInteractiveComponent {
	private SkeletonAnimation anim;

	public override void configurate(DbObject DbObject_in, bool isKnownRoom) {
		anim = transform.FindChild("anim").GetComponent<SkeletonAnimation>();

		base.configurate(DbObject_in, isKnownRoom);

		switch (state) {
		case "used":
			isActive = false;

			anim.loop = false;
			anim.AnimationName = "no_fish";
			GetComponent<BoxCollider>().enabled = false;
			break;

		case "not_used":
			isActive = true;
			anim.AnimationName = "fish";
			anim.loop = true;
			break;
		}

	}

	public override void action() {

		// Removing the collider first means no second click can reach this object, even when the
		// checks below return early.
		Destroy(GetComponent<BoxCollider>());

		base.action();

		if (!isActive)
			return;

		if (!isChecked)
			return;

		GetComponent<DropGenerator>().getDrop("NOTHING");
		isActive = false;
		state = "used";

		// checkState sees "used" and calls nonActive, which raises nonActive_evnt.
		checkState();

		GetComponent<tk2dSprite>().color = new Color(0.3f, 0.3f, 0.3f, 0f);
	}

	public override void checkState() {
		base.checkState();
		switch (state) {
		case "used":
			isActive = false;
			nonActive();

			anim.loop = false;
			anim.AnimationName = "no_fish";
			break;

		case "not_used":
			isActive = true;
			break;
		}
	}
}
