/*
 * Shows tutorial hints for the first rooms. If the tutorial setting is off, it destroys the hints
 * and itself. Otherwise the center hint shows first. A click on room_center, or saved center_known
 * on floor_99, removes it, shows the side hints and may show the hunger tutorial. A click on
 * either side room, or a saved side flag, removes all hints.
 */
using System;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class Teacher : MonoBehaviour
{
	private void Start()
	{
		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") != "True")
		{
			UnityEngine.Object.Destroy(this.teachCenter);
			UnityEngine.Object.Destroy(this.teachRight);
			UnityEngine.Object.Destroy(this.teachLeft);
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		this.teachLeft.SetActive(false);
		this.teachRight.SetActive(false);
		NotificationCenter.getI.addCallback("areaClicked", new NotificationCenter.callback(this.roomClicked));
		// Set just before the fetch so that index 0 is the floor_99 row.
		DbManager.instance.addEqualCriteria("name", "floor_99");
		DbObject floor = DbManager.instance.fetch("floors")[0] as DbObject;
		if (floor.getDataValue("center_known") == "True")
		{
			// Saved flags replay the click handlers, so progress survives a reload.
			this.roomCenterClicked();
		}
		if (floor.getDataValue("left_known") == "True" || floor.getDataValue("right_known") == "True")
		{
			this.roomSideClicked();
		}
	}

	private void roomClicked(object sender_in)
	{
		// The sender must be a GameObject; its name selects the room.
		string name = (sender_in as GameObject).name;
		if (name != null)
		{
			if (!(name == "room_center"))
			{
				if (!(name == "room_left"))
				{
					if (name == "room_right")
					{
						// Each kind of room click is handled at most once.
						if (!this.roomSideIsClicked)
						{
							this.roomSideClicked();
						}
					}
				}
				else if (!this.roomSideIsClicked)
				{
					this.roomSideClicked();
				}
			}
			else if (!this.roomCenterIsClicked)
			{
				this.roomCenterClicked();
			}
		}
	}

	private void roomCenterClicked()
	{
		if ((DbManager.instance.fetch("settings")[0] as DbObject).getDataValue("tutorial") == "True" && SettingsManager.getI.letMeShowTutorial(1))
		{
			NotificationCenter.getI.postNotification("uiShowTutorialHunger", this);
		}
		this.roomCenterIsClicked = true;
		UnityEngine.Object.Destroy(this.teachCenter);
		// Null checks cover the case where a side click has already destroyed these.
		if (this.teachLeft != null)
		{
			this.teachLeft.SetActive(true);
		}
		if (this.teachRight != null)
		{
			this.teachRight.SetActive(true);
		}
	}

	private void roomSideClicked()
	{
		this.roomSideIsClicked = true;
		if (!this.roomCenterIsClicked)
		{
			// If the center was never clicked, its hint is still there and is removed too.
			UnityEngine.Object.Destroy(this.teachCenter);
		}
		UnityEngine.Object.Destroy(this.teachLeft);
		UnityEngine.Object.Destroy(this.teachRight);
	}

	public GameObject teachCenter;

	public GameObject teachLeft;

	public GameObject teachRight;

	private bool roomCenterIsClicked;

	private bool roomSideIsClicked;
}
