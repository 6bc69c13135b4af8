using System;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class TradingMachine : BaseInteractiveComponent
{
	protected override void Awake()
	{
		base.Awake();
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
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("medic"))
		{
			string[] array = new string[]
			{
				"small_med",
				"bandage",
				"anesthetic",
				"antibiotics"
			};
			System.Random random = new System.Random();
			int num = random.Next(0, array.Length);
			itemName = array[num];
		}
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("food"))
		{
			string[] array2 = new string[]
			{
				"water",
				"chocolate",
				"cola",
				"nut",
				"milk",
				"overdue_milk"
			};
			System.Random random2 = new System.Random();
			int num2 = random2.Next(0, array2.Length);
			itemName = array2[num2];
		}
		if (base.GetComponent<tk2dSprite>().CurrentSprite.name.Contains("tech"))
		{
			string[] array3 = new string[]
			{
				"glue",
				"scotch",
				"rag",
				"mechanism"
			};
			System.Random random3 = new System.Random();
			int num3 = random3.Next(0, array3.Length);
			itemName = array3[num3];
		}
		Character.getInstance().model.removeInventoryItem("coin");
		Character.getInstance().addLostItemInfo("coin");
		base.GetComponent<DropGeneragor>().getDrop(itemName);
	}
}
