/*
 * Makes a TV the player can switch on, tied to a lamp that breaks the first time the room wakes.
 * The saved state "used" restores the TV as already on with the lamp broken. Otherwise, the first
 * wake hides the TV and half a second later crashLamp plays the break and shows the off animation.
 * action turns the TV on, stores "used" and unlocks an achievement.
 */
using Daedalic.Dbtool.Client;
using UnityEngine;

public class InteractiveTv : BaseInteractiveComponent
{
	private SkeletonAnimation tvAnimation;

	/// <summary>
	/// Set by crashLamp, and in configurate for an already used TV, so the lamp breaks at most once
	/// per configured object.
	/// </summary>
	private bool isLampCrashed;

	public override void configurate(DbObject dbObject_in, bool isKnownRoom)
	{
		base.configurate(dbObject_in, isKnownRoom);
		this.tvAnimation = base.transform.FindChild("tv_animation").GetComponent<SkeletonAnimation>();
		// A null state leaves isActive at whatever the base class set.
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
				this.tvAnimation.AnimationName = "tv_on";
				this.nonActive();
				// The animator stays disabled until sleep(false) re-enables it.
				this.tvAnimation.enabled = false;
				this.isLampCrashed = true;
			}
		}
	}

	public override void sleep(bool isSleep_in)
	{
		base.sleep(isSleep_in);
		if (!isSleep_in)
		{
			if (!this.isLampCrashed)
			{
				this.tvAnimation.gameObject.SetActive(false);
				// The delay gives the room wake a moment before the break plays; crashLamp turns
				// the TV back on.
				base.Invoke("crashLamp", 0.5f);
			}
			else
			{
				this.tvAnimation.enabled = true;
				// The "tv_on" sound plays only if the TV was switched on, not in the broken
				// "tv_off" state.
				if (this.tvAnimation.AnimationName == "tv_on")
				{
					base.GetComponent<EventSounds>().ReceiveEvent("tv_on");
				}
				this.tvAnimation.gameObject.SetActive(true);
			}
		}
		else
		{
			this.tvAnimation.enabled = false;
			base.GetComponent<EventSounds>().ReceiveEvent("tv_off");
		}
	}

	private void crashLamp()
	{
		base.GetComponent<EventSounds>().ReceiveEvent("lamp_broken");
		this.tvAnimation.gameObject.SetActive(true);
		this.tvAnimation.AnimationName = "tv_off";
		this.isLampCrashed = true;
		this.tvAnimation.enabled = true;
		// Reset restarts the skeleton so the newly set animation plays from its start.
		this.tvAnimation.Reset();
	}

	public override void action()
	{
		base.action();
		if (!this.isActive)
		{
			return;
		}
		// Both base-class flags must be set before the TV switches on.
		if (!this.isChecked)
		{
			return;
		}
		base.GetComponent<EventSounds>().ReceiveEvent("tv_on");
		this.isActive = false;
		this.tvAnimation.AnimationName = "tv_on";
		this.tvAnimation.Reset();
		this.state = "used";
		AchievementsManager.getI.achievementUnlocked("achievement_30");
	}
}
