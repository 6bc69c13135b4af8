/*
 * Handles a breakdown panel that can be repaired and that gates lifts on several floors.
 * configurate reads the saved state: a state containing "not_used" shows the crashed animation and
 * makes the panel repairable, and a bare "not_used" gets a random needed item appended. action
 * reads that item back from the state and opens one of two elevator menus, depending on whether
 * the character carries it. repair clears the panel, stores "used" and calls setFloorsLocked.
 * setFloorsLocked writes shield_enabled for a run of floors, refreshes their lifts and
 * electricity, then checks whether the achievement for all repaired panels is earned.
 */
using Daedalic.Dbtool.Client;
using System.Collections;
using UnityEngine;

public class InteractiveElectricityShield : BaseInteractiveComponent
{
	/// <summary>
	/// Child "crashed_anim", shown only while the panel still needs repair.
	/// </summary>
	private SkeletonAnimation crashedAnimation;

	public override void configurate(DbObject dbObject_in, bool isKnownRoom)
	{
		base.configurate(dbObject_in, isKnownRoom);
		this.crashedAnimation = base.transform.FindChild("crashed_anim").GetComponent<SkeletonAnimation>();
		// Contains matches both "not_used" and "not_used_<item>", so a panel that already has its
		// item chosen stays repairable.
		if (this.state.Contains("not_used"))
		{
			base.clickZone.cursorState = "tool";
			base.clickZone.specialActionState = "repair";
			this.isActive = true;
			this.crashedAnimation.gameObject.SetActive(true);
			// Only the bare state draws an item; once the suffix is present the same item is
			// required every time.
			if (this.state == "not_used")
			{
				this.randomNeed();
			}
		}
		else
		{
			this.crashedAnimation.gameObject.SetActive(false);
			this.isActive = false;
			this.nonActive();
		}
	}

	private void randomNeed()
	{
		// Candidate parts; one is picked with equal chance.
		string[] repairItems = new string[]
		{
			"wires",
			"scotch",
			"copper_wires",
			"mechanism",
			"generator"
		};
		System.Random random = new System.Random();
		// For example, "not_used" becomes "not_used_wires".
		this.state = this.state + "_" + repairItems[random.Next(0, repairItems.Length)];
	}

	public override void action()
	{
		base.action();
		if (!this.isActive)
		{
			return;
		}
		if (!this.isChecked)
		{
			return;
		}
		// "not_used_" is nine characters, so Substring(9) leaves only the item, e.g.
		// "not_used_scotch" gives "scotch".
		this.needItemName = this.state.Substring(9);
		// A negative index from checkInventoryContainsItem means the item is not held.
		if (Character.getInstance().model.checkInventoryContainsItem(this.state.Substring(9)) >= 0)
		{
			base.clickZone.cursorState = "tool";
			NotificationCenter.getI.postNotification("uiShowElevatorSureMenu", this);
		}
		else
		{
			base.clickZone.cursorState = "tool";
			NotificationCenter.getI.postNotification("uiShowElevatorDialog", this);
		}
	}

	public void repair(string itemName = "")
	{
		this.crashedAnimation.gameObject.SetActive(false);
		base.clickZone.cursorState = "arrow";
		// An empty name skips the inventory change and still completes the repair.
		if (itemName != string.Empty)
		{
			Character.getInstance().model.removeInventoryItem(itemName);
			Character.getInstance().addLostItemInfo(itemName);
		}
		this.isActive = false;
		this.nonActive();
		// "used" no longer contains "not_used", so later configurate calls take the inactive
		// branch.
		this.state = "used";
		this.setFloorsLocked(false);
		if (base.GetComponent<EventSounds>() != null)
		{
			base.GetComponent<EventSounds>().ReceiveEvent("el_shield_off");
		}
	}

	private void showElevatorDialog()
	{
	}

	private void setFloorsLocked(bool isLocked)
	{
		// The third ancestor's name is taken as "floor_<n>"; the six-character prefix is cut off,
		// e.g. "floor_7" gives 7.
		int floorNum = System.Convert.ToInt32(base.transform.parent.parent.parent.name.Substring(6));
		// Covers this floor and up to four below it, stopping before floor 1. Floor 7 updates 7,
		// 6, 5, 4 and 3; floor 3 updates 3 and 2; floor 1 or lower updates nothing.
		for (int i = 0; i < 5; i++)
		{
			if (floorNum - i <= 1)
			{
				break;
			}
			Transform floor = GameObject.Find("Level").transform.FindChild("floor_" + (floorNum - i));
			// The criterion is set just before the fetch so that index 0 is this floor's row.
			DbManager.instance.addEqualCriteria("name", floor.name);
			DbObject dbObject = DbManager.instance.fetch("floors")[0] as DbObject;
			dbObject.setDataValue("shield_enabled", !isLocked);
			DbManager.instance.save(dbObject);
			floor.FindChild("lift").GetComponent<Lift>().refresh();
			// The lift and the floor re-read the saved flag only after save, so the order of these
			// steps matters.
			floor.GetComponent<Floor>().checkElectrecity(null);
		}
		this.checkIfAllRepaired();
	}

	private void checkIfAllRepaired()
	{
		// Home and floor_1 are skipped; any other floor whose shield_enabled reads "False" blocks
		// the achievement.
		bool allRepaired = true;
		System.Collections.ArrayList floors = DbManager.instance.fetch("floors");
		for (int i = 0; i < floors.Count; i++)
		{
			if ((floors[i] as DbObject).getDataValue("name") == "Home")
			{
				continue;
			}
			if ((floors[i] as DbObject).getDataValue("name") == "floor_1")
			{
				continue;
			}
			if ((floors[i] as DbObject).getDataValue("shield_enabled") == "False")
			{
				allRepaired = false;
				break;
			}
		}
		if (allRepaired)
		{
			AchievementsManager.getI.achievementUnlocked("achievement_2");
		}
	}

	public override void sleep(bool isSleep_in)
	{
		base.sleep(isSleep_in);
		// Sound goes off on sleep, and back on at wake only while the panel is unrepaired.
		if (isSleep_in)
		{
			base.GetComponent<EventSounds>().ReceiveEvent("el_shield_off");
		}
		else if (this.state != "used")
		{
			base.GetComponent<EventSounds>().ReceiveEvent("el_shield_on");
		}
	}
}
