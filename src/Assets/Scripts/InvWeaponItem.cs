/*
 * Marks a weapon slot, whose use returns false.
 */
using UnityEngine;

public class InvWeaponItem : InvItem
{
	public override bool use()
	{
		return false;
	}
}
