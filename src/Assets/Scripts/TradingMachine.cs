/*
 * Makes a vending machine that turns a coin into a random item. action asks for confirmation only
 * if a coin is held, and otherwise says the coins phrase. Pay picks an item from a list chosen by
 * the sprite name (medic, food or tech), then removes a coin and drops the item.
 */
using System;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class TradingMachine : BaseInteractiveComponent
{
	protected override void Awake()
	{
		base.Awake();
		// Set after base.Awake so it is not replaced there.
		this.needItemName = "coin";
	}

	public override void action()
	{
		base.action();
		if (!this.isChecked)
		{
			return;
		}
		if (!this.isActive)
		{
			return;
		}
		base.clickZone.cursorState = "hand";
		if (Character.getInstance().model.checkInventoryContainsItem("coin") == -1)
		{
			Character.getInstance().talker.talk("COINS_PHRASE", 4f, true, -1f, -1f);
		}
		else
		{
			NotificationCenter.getI.postNotification("uiShowTradingMachineSureMenu", this);
		}
	}

	public void Pay()
	{
		string itemName = string.Empty;
		// The three checks are not exclusive; a sprite name matching several uses the last
		// matching list, and one matching none leaves itemName empty.
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("medic"))
		{
			string[] items = new string[]
			{
				"small_med",
				"bandage",
				"anesthetic",
				"antibiotics"
			};
			System.Random random = new System.Random();
			itemName = items[random.Next(0, items.Length)];
		}
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("food"))
		{
			string[] items = new string[]
			{
				"water",
				"chocolate",
				"cola",
				"nut",
				"milk",
				"overdue_milk"
			};
			System.Random random = new System.Random();
			itemName = items[random.Next(0, items.Length)];
		}
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("tech"))
		{
			string[] items = new string[]
			{
				"glue",
				"scotch",
				"rag",
				"mechanism"
			};
			System.Random random = new System.Random();
			itemName = items[random.Next(0, items.Length)];
		}
		// The coin is removed whatever the item pick gave.
		Character.getInstance().model.removeInventoryItem("coin");
		Character.getInstance().addLostItemInfo("coin");
		base.GetComponent<DropGenerator>().getDrop(itemName);
	}
}
