using UnityEngine;

public class InvWeaponItem : InvItem
{
	public virtual bool use()
	{
		return false;
	}
}
