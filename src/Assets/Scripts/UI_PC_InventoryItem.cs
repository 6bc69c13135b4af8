/*
 * Drives one inventory icon: it holds the item's database model, loads the item config from it,
 * and shows a highlight and a stack counter. It also turns clicks into selection or use messages.
 * The owning inventory must call setModel before configurate, which reads the identity from the
 * model. A first click selects the icon and posts inventoryItemSelected with this component, and a
 * second click within one second posts userInventoryItem with the GameObject instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daedalic.Dbtool.Client;

public class UI_PC_InventoryItem : MonoBehaviour
{	
	public tk2dSprite selected;
	public tk2dSprite icon;
	public tk2dTextMesh counter;

	public Hashtable data;
	
	bool isSelected;
	
	GameObject itemInfo;
	tk2dTextMesh descriptionItemName;
	tk2dTextMesh descriptionItemParam;
	tk2dTextMesh descriptionItemSkills;
	tk2dTextMesh descriptionDescription;

	public Dictionary<string, string> currentItemConfig;

	double lastClickTime;
	
	DbObject _model;
	public DbObject model
	{
		get
		{
			return _model;
		} 
	}

	/// <summary>
	/// When false, a single click still highlights the icon but posts no selection message.
	/// </summary>
	public bool isInventoryItem = true;
	
	public event Action<UI_PC_InventoryItem> onUp_evnt;
	public event Action<UI_PC_InventoryItem> onDoubleTap_evnt;
	
	/// <summary>
	/// Runs on every layout, so the click handler is removed before it is added, which keeps
	/// exactly one subscription.
	/// </summary>
	public void configurate()
	{
		var stopwatch = new System.Diagnostics.Stopwatch();
		stopwatch.Start();
		currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(model.getDataValue("identity"));
		stopwatch.Stop();
		
		icon.gameObject.SetActive(true);
		
		setSelected(false);
		
		GetComponent<tk2dUIItem>().OnClick -= onMouseUp;
		GetComponent<tk2dUIItem>().OnClick += onMouseUp;
		
	}
	
	/// <summary>
	/// Picks the big panel only when the config has a description, and fetches the description mesh
	/// only in that case.
	/// </summary>
	void checkDescription()
	{
		string descriptionText = currentItemConfig["description"].ToString();

		transform.FindChild("item_info_big").gameObject.SetActive(false);
		
		transform.FindChild("item_info").gameObject.SetActive(false);
		
		if (descriptionText == string.Empty)
		{
			itemInfo = transform.FindChild("item_info").gameObject;
		}
		else
		{
			itemInfo = transform.FindChild("item_info_big").gameObject;
			descriptionDescription = itemInfo.transform.FindChild("info_content").FindChild("item_description").GetComponent<tk2dTextMesh>();
			descriptionDescription.color = new Color(161f/255, 156f/255, 129f/255);
		}
		
		Transform info = itemInfo.transform.FindChild("info_content");
		
		descriptionItemName = info.FindChild("name_txt").GetComponent<tk2dTextMesh>();
		descriptionItemParam = info.FindChild("item_param").GetComponent<tk2dTextMesh>();
		descriptionItemSkills = info.FindChild("item_skills").GetComponent<tk2dTextMesh>();
		
		if (itemInfo.name == "item_info")
		{
			itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// lastClickTime starts at 0, so the first click always selects. Resetting it to 0 after a
	/// double-click makes a third click select again instead of using the item twice.
	/// </summary>
	void onMouseUp()
	{
		if(getDateTicksInSeconds() - lastClickTime <= 1){
			NotificationCenter.getI.postNotification("userInventoryItem", gameObject); 
			lastClickTime = 0;
		}else{
			lastClickTime = getDateTicksInSeconds();
			isSelected = true;
			setSelected(isSelected);
			if(isInventoryItem)
				NotificationCenter.getI.postNotification("inventoryItemSelected", this);
		}
	}
	/// <summary>
	/// Seconds elapsed since a fixed UTC point; only the difference between two calls matters.
	/// </summary>
	double getDateTicksInSeconds(){
		DateTime epochStart = new DateTime(2000, 1, 1, 8, 0, 0, DateTimeKind.Utc);
		double cur_time = (DateTime.UtcNow - epochStart).TotalSeconds;
		return cur_time;
	}
	public void changeIcon(string iconName_in)
	{
		icon.SetSprite(iconName_in);
	}
	
	public void setSelected(bool isSelected_in)
	{
		isSelected = isSelected_in;
		selected.gameObject.SetActive(isSelected);
	}
	
	public void setModel(DbObject inObj)
	{
		_model = inObj;
	}
	
	/// <summary>
	/// A count of 1 or less hides the counter.
	/// </summary>
	public void changeCounter(int count_in)
	{
		if (count_in > 1)
		{
			counter.gameObject.SetActive(true);
			counter.text = count_in.ToString();
			counter.Commit();
		}
		else
		{
			counter.gameObject.SetActive(false);
		}
	}


}
