/*
 * Makes a vibrating phone that starts the next quest on this floor. An unused phone vibrates the
 * device every frame while its click zone is active, and plays its vibrate sound and animation
 * while awake. Clicking stores "used", starts the next quest and hides the phone; a used phone is
 * hidden as soon as it is configured.
 */
using Daedalic.Dbtool.Client;
using UnityEngine;

public class QuestHolderPhone : BaseInteractiveComponent
{
	public override void configurate(DbObject dbObject_in, bool isKnownRoom)
	{
		base.configurate(dbObject_in, isKnownRoom);
		// Vibration sound and animation start off; sleep(false) turns them on.
		base.GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");
		base.transform.FindChild("anim").gameObject.SetActive(false);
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
				base.gameObject.SetActive(false);
			}
		}
	}

	protected override void createHoverHighlights()
	{
		base.createHoverHighlights();
		// Moves the phone 2 units toward the camera after the highlights are created.
		base.transform.position += new Vector3(0f, 0f, -2f);
	}

	public override void action()
	{
		// Unlike the other interactives, action does not check isActive or isChecked.
		base.action();
		base.GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");
		this.state = "used";
		QuestsManager.getI.startNextQuest(this.floorNum);
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (base.clickZone.isActive && this.state == "not_used")
		{
			// Called every frame, so the device keeps vibrating as long as the condition holds.
			Handheld.Vibrate();
		}
	}

	public override void sleep(bool isSleep_in)
	{
		base.sleep(isSleep_in);
		if (isSleep_in)
		{
			base.GetComponent<EventSounds>().ReceiveEvent("phone_vibro_off");
			base.transform.FindChild("anim").gameObject.SetActive(false);
		}
		else if (this.state == "not_used")
		{
			base.GetComponent<EventSounds>().ReceiveEvent("phone_vibro_on");
			base.transform.FindChild("anim").gameObject.SetActive(true);
		}
	}
}
