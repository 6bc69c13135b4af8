/*
 * Drives a lift door on a floor. A coroutine polls every 0.2 s whether the character can use it,
 * and sets the cursor, click-zone state and collider to match. A click passes VIP, broken, power
 * and enemy checks, then opens the door, locks movement and posts "showLiftMenu" after 0.5 s.
 * "closeLiftMenu" reverses this: the door closes if the character stayed on this floor, or the
 * floor's hall trigger is exited if the character left. refresh pulls enabled state from
 * LiftsManager and is also called by the shield panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class Lift : MonoBehaviour
{
	/// <summary>
	/// 100 is a sentinel meaning no floor is assigned; refresh then does nothing.
	/// </summary>
	public int floorNum = 100;

	public bool isVip;

	public GameObject hoverImage;

	public GameObject brokenImage;

	public SkeletonAnimation graphix;

	public UI_PC_ClickZone clickZone;

	/// <summary>
	/// True when the lift is disabled only for lack of power; such a lift stays clickable so the
	/// player hears why.
	/// </summary>
	private bool byElectricity;

	public bool isLockedByEnemy;

	private bool isEnabled = true;

	private bool isActive;

	private bool isOpened;

	private BoxCollider collider;

	private Character _character;

	private bool isStartedSlowUpdate;

	private Character character
	{
		get
		{
			if (this._character == null)
			{
				this._character = Character.getInstance();
			}
			return this._character;
		}
	}

	private void Start()
	{
		base.gameObject.GetComponent<tk2dUIItem>().OnDown += new Action(this.onClicked);
		NotificationCenter.getI.addCallback("closeLiftMenu", new NotificationCenter.callback(this.liftMenuClosed));
		this.refresh();
		// Started by string name so OnEnable can stop and restart it.
		base.StartCoroutine("slowUpdate");
		this.isStartedSlowUpdate = true;
	}

	/// <summary>
	/// Unity stops coroutines when the object is deactivated, so polling restarts on re-enable, but
	/// only after Start has run once.
	/// </summary>
	private void OnEnable()
	{
		if (!this.isStartedSlowUpdate)
		{
			return;
		}
		base.StopCoroutine("slowUpdate");
		base.StartCoroutine("slowUpdate");
	}

	private IEnumerator slowUpdate()
	{
		// The first delay gives other objects time to set up before the character is read.
		yield return new WaitForSeconds(0.2f);
		for (;;)
		{
			this.updateByCoroutine();
			yield return new WaitForSeconds(0.2f);
		}
	}

	private void updateByCoroutine()
	{
		if (this.character != null && this.character.fightingManager != null && (this.character.fightingManager.fightingIsBegin || this.character.IsReadyForAttack || this.character.isNearEnemy))
		{
			this.clickZone.cursorState = "arrow";
		}
		else
		{
			this.clickZone.cursorState = "hand";
		}
		// Usable only on the character's own floor, from room_center (any room on Home), while the
		// character is not walking and while the door is not already open.
		this.isActive = (base.transform.parent.name == this.character.model.floor_name && (this.character.model.room_name == "room_center" || this.character.model.floor_name == "Home") && !this.character.pathfinder.isMoving && !this.isOpened);
		if (!this.isEnabled && !this.byElectricity)
		{
			this.isActive = false;
		}
		this.clickZone.isActive = this.isActive;
		if (this.collider == null)
		{
			this.collider = base.GetComponent<BoxCollider>();
		}
		// The collider is written only when it differs.
		if (this.collider.enabled != this.isActive)
		{
			this.collider.enabled = this.isActive;
		}
	}

	private void onClicked()
	{
		// Re-polls so a click between ticks acts on current state.
		this.updateByCoroutine();
		if (!this.isActive)
		{
			return;
		}
		if (this.character.fightingManager.fightingIsBegin || this.character.IsReadyForAttack)
		{
			return;
		}
		this.refresh();
		// -1 means the VIP card is absent; only VIP lifts need it.
		if (this.character.model.checkInventoryContainsItem("vip_card") == -1 && this.isVip)
		{
			this.character.talker.talk("VIP_CARD_PHRASE", 4f, true, -1f, -1f);
			return;
		}
		if (!this.isEnabled)
		{
			if (this.byElectricity)
			{
				Character.getInstance().talker.talk("ELECTRICITY_PROBLEM_PHRASE", 4f, true, -1f, -1f);
			}
			else
			{
				Character.getInstance().talker.talk("elevator_is_broken", 4f, true, -1f, -1f);
			}
			return;
		}
		if (this.isLockedByEnemy)
		{
			this.character.talker.talk("MONSTER_STOPPER_PHRASE", 4f, true, -1f, -1f);
			return;
		}
		this.isOpened = true;
		// Stays locked until liftMenuClosed; a menu that never closes leaves the character unable
		// to move.
		Character.getInstance().isLockedForMoving = true;
		this.graphix.AnimationName = "open";
		this.graphix.Reset();
		base.Invoke("showLiftMenu", 0.5f);
		base.GetComponent<EventSounds>().ReceiveEvent("lift_open");
	}

	private void showLiftMenu()
	{
		NotificationCenter.getI.postNotification("showLiftMenu", this);
	}

	private void liftMenuClosed(object sender_in)
	{
		Character.getInstance().isLockedForMoving = false;
		this.isOpened = false;
		if (this.character.model.floor_name == base.transform.parent.name)
		{
			this.graphix.AnimationName = "close";
			this.graphix.Reset();
			base.GetComponent<EventSounds>().ReceiveEvent("lift_close");
		}
		else if (base.transform.parent.FindChild("hall_trigger") != null)
		{
			base.transform.parent.FindChild("hall_trigger").GetComponent<RoomTrigger>().triggerExitHandler();
		}
	}

	private void close()
	{
		NotificationCenter.getI.postNotification("liftIteration", this);
		NotificationCenter.getI.postNotification("closeLiftMenu", this);
	}

	public void refresh()
	{
		if (this.floorNum == 100)
		{
			return;
		}
		Hashtable liftState = LiftsManager.getI.checkLiftIsEnabled(this.floorNum);
		if ((bool)liftState["is_enabled"])
		{
			this.isEnabled = true;
		}
		else
		{
			this.byElectricity = (bool)liftState["by_electricity"];
			this.isEnabled = false;
			if (!this.byElectricity)
			{
				// A broken (not power-cut) lift stops taking clicks entirely and shows its broken
				// image.
				base.gameObject.GetComponent<tk2dUIItem>().OnDown -= new Action(this.onClicked);
				this.clickZone.cursorState = "arrow";
				if (!this.brokenImage.gameObject.activeInHierarchy)
				{
					this.brokenImage.gameObject.SetActive(true);
				}
			}
			else if (this.brokenImage != null)
			{
				// Power-cut lifts never show the broken image; it is destroyed, which is why the
				// other branch checks activeInHierarchy only.
				UnityEngine.Object.Destroy(this.brokenImage.gameObject);
			}
		}
	}
}
