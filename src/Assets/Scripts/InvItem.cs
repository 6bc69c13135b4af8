/*
 * Connects an inventory slot to its database item and reports clicks. Start subscribes to the
 * slot's click, and each click posts "inventoryItemSelected" with this GameObject as sender.
 * setSelected toggles the highlight child, and use is the virtual hook subclasses override.
 */
using System;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class InvItem : MonoBehaviour
{
	public DbObject model
	{
		get
		{
			return this._model;
		}
	}

	private void Start()
	{
		base.GetComponent<tk2dUIItem>().OnClick += new Action(this.pressHandler);
	}

	public void setModel(DbObject inObj)
	{
		this._model = inObj;
	}

	public void setSelected(bool value)
	{
		base.transform.FindChild("SelectedBack").gameObject.SetActive(value);
	}

	private void pressHandler()
	{
		NotificationCenter.getI.postNotification("inventoryItemSelected", base.gameObject);
	}

	/// <summary>
	/// Returns true unless a subclass overrides it.
	/// </summary>
	public virtual bool use()
	{
		return true;
	}

	private DbObject _model;
}
