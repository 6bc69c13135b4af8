/*
 * Searchable container whose saved state is "used" or "not_used". A used container is inactive,
 * with its collider disabled and its sprite switched to a _used variant when one exists. action,
 * once checked and active, drops loot, saves "used" and calls checkState, which also calls
 * nonActive.
 */
using UnityEngine;
using System.Collections;
using Daedalic.Dbtool.Client;

public class InteractiveContainer : BaseInteractiveComponent {
	private tk2dSprite spriteComp;

	public override void configurate(DbObject DbObject_in, bool isKnownRoom) {
		base.configurate(DbObject_in, isKnownRoom);

		spriteComp = GetComponent<tk2dSprite>();

		switch (state) {
		case "used":
			isActive = false;
			GetComponent<BoxCollider>().enabled = false;

			string usedSpriteName = spriteComp.CurrentSprite.name;
			// An id of 0 is taken to mean no _used variant, so the current sprite stays. For
			// example crate switches to crate_used, while a sprite already named crate_used looks
			// for crate_used_used and stays as it is.
			if (spriteComp.GetSpriteIdByName(usedSpriteName + "_used") == 0) {
				spriteComp.SetSprite(usedSpriteName);
			} else {
				spriteComp.SetSprite(usedSpriteName + "_used");
			}
			break;

		case "not_used":
			isActive = true;

			// Same paper removal as in the base sleep, done here at load time.
			if (this.name == "paper" && DbManager.instance.fetch("journal").Count >= 51) {
				DbManager.instance.addEqualCriteria("name", "paper");
				DbManager.instance.addEqualCriteria("floor_index", floorNum.ToString());
				DbManager.instance.addEqualCriteria("room", transform.parent.parent.name.Substring(5));
				ArrayList tmp = DbManager.instance.fetch("room_objects");
				if (tmp.Count > 0) {
					DbManager.instance.delete((DbObject)tmp[0]);
				}

				Destroy(gameObject);
			}

			break;
		}
	}

	public override void action() {
		base.action();

		if (!isActive)
			return;

		if (!isChecked)
			return;

		GetComponent<DropGenerator>().getDrop("NOTHING");
		isActive = false;
		state = "used";

		checkState();
	}

	public override void checkState() {
		base.checkState();

		switch (state) {
		case "used":
			isActive = false;
			GetComponent<BoxCollider>().enabled = false;

			// checkState may run before configurate has cached the sprite.
			if (spriteComp == null)
				spriteComp = GetComponent<tk2dSprite>();

			string usedSpriteName = spriteComp.CurrentSprite.name;
			if (spriteComp.GetSpriteIdByName(usedSpriteName + "_used") == 0) {
				spriteComp.SetSprite(usedSpriteName);
			} else {
				spriteComp.SetSprite(usedSpriteName + "_used");
			}
			nonActive();
			break;

		case "not_used":
			isActive = true;
			break;
		}
	}
}
