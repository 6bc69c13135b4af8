/*
 * Drives an object that starts a quest when clicked and drops a reward when that quest reports
 * completion. configurate restores a used look (a "_used" sprite shifted 20 units left) and
 * registers for "questCompleted". action posts "showQuest". checkIsThisQuest accepts the
 * completion only if the sender's name equals this object's name. It then drops loot chosen by
 * quest type, marks the object used and unregisters.
 */
using Daedalic.Dbtool.Client;
using UnityEngine;

public class QuestBeginer : BaseInteractiveComponent
{
	public override void configurate(DbObject DbObject_in, bool isKnownRoom)
	{
		base.configurate(DbObject_in, isKnownRoom);
		string currentState = this.state;
		if (currentState != null)
		{
			if (!(currentState == "used"))
			{
				if (currentState == "not_used")
				{
					this.isActive = true;
				}
			}
			else
			{
				this.isActive = false;
				base.GetComponent<tk2dSprite>().SetSprite(base.GetComponent<tk2dSprite>().CurrentSprite.name + "_used");
				// In configurate the 20-unit shift applies to every used quest giver; in
				// checkState only to "dead_man".
				base.transform.localPosition = new Vector3(base.transform.localPosition.x - 20f, 0f, base.transform.localPosition.z);
			}
		}
		// Registered on each configurate call; removed only after a matching completion.
		NotificationCenter.getI.addCallback("questCompleted", new NotificationCenter.callback(this.checkIsThisQuest));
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
		NotificationCenter.getI.postNotification("showQuest", this);
		base.clickZone.cursorState = "hand";
	}

	public void questCompleted(object sender_in)
	{
		// A PC dialog quest drops nothing here.
		if (sender_in is SpecialQuest_PCDialog)
		{
		}
		else if (sender_in is SpecialQuest_ChangeMan)
		{
			// The drop is the identity of the item the quest held.
			base.GetComponent<DropGenerator>().getDrop(((SpecialQuest_ChangeMan)sender_in).haveItem.getDataValue("identity"));
		}
		else if (sender_in is SpecialQuest_DeadMan)
		{
			base.GetComponent<DropGenerator>().getDrop(((SpecialQuest_DeadMan)sender_in).randomLoot());
		}
		else
		{
			// Other quest types request the "NOTHING" drop.
			base.GetComponent<DropGenerator>().getDrop("NOTHING");
		}
		this.isActive = false;
		this.state = "used";
		this.checkState();
		base.clickZone.cursorState = "arrow";
	}

	private void checkIsThisQuest(object sender_in)
	{
		// The sender is matched by object name, so two quest givers with the same name would both
		// react.
		if (((MonoBehaviour)sender_in).name == base.name)
		{
			this.questCompleted(sender_in);
			NotificationCenter.getI.removeCallback("questCompleted", new NotificationCenter.callback(this.checkIsThisQuest));
		}
	}

	public override void checkState()
	{
		base.checkState();
		string currentState = this.state;
		if (currentState != null)
		{
			if (!(currentState == "used"))
			{
				if (currentState == "not_used")
				{
					this.isActive = true;
				}
			}
			else
			{
				this.isActive = false;
				base.GetComponent<tk2dSprite>().SetSprite(base.GetComponent<tk2dSprite>().CurrentSprite.name + "_used");
				this.nonActive();
				if (base.name == "dead_man")
				{
					base.transform.localPosition = new Vector3(base.transform.localPosition.x - 20f, 0f, base.transform.localPosition.z);
				}
			}
		}
	}
}
