/*
 * Drives one weapon slot of the fighting UI, used both in a slot bar and in the inventory list
 * depending on isInInventory. setItem accepts only weapons or empty, writes the choice to the
 * character model, and refresh shows either the icon and stats or the empty state. Clicks,
 * right-clicks and changes are raised as events for an owner to handle, and the slot redraws
 * whenever an item leaves the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PC_FightingItem : MonoBehaviour {

	public bool isInInventory = false;
	public bool isSelected = false;
	public string currentItem = string.Empty;
	public string itemType = string.Empty;
	
	public tk2dSprite itemIcon;
	public tk2dTextMesh itemName;
	public tk2dTextMesh itemDescription;
	
	// cияние
	public GameObject selected;
	public GameObject notSetImage;

	// +
	public GameObject plus;
	
	void Start(){
		if (Character.getInstance() != null){
			// Redraws this slot whenever the model removes an inventory item; the subscription is
			// skipped when no character exists yet.
			Character.getInstance().model.onRemoveInventoryItem += refresh;
		}
	}
	
	public void clear(){
		this.itemIcon.gameObject.SetActive(false);
		this.itemName.gameObject.SetActive(false);
		this.itemDescription.gameObject.SetActive(false);
		// The selection glow is left alone in inventory slots.
		if (!this.isInInventory){
			this.selected.gameObject.SetActive(false);
		}
		this.notSetImage.gameObject.SetActive(true);
		this.transform.FindChild("bonus").gameObject.SetActive(false);	
	}
	
	public void setItem(string itemName_in){
		Dictionary<string,string> itemData;
		
        if (itemName_in == string.Empty)
        {
			currentItem = string.Empty;
			itemType = string.Empty;
		}else{
            itemData = InventoryItemsConfigsBase.getI.getConfigForItem(itemName_in);
			
			string type = itemData["type"];
			
			// Non-weapon items are ignored entirely: the slot, the model and the display keep
			// their previous state.
			if (type != "weapon"){
				return;
			} else {
				itemType = type;
			}
			currentItem = itemName_in;
		}
		
		// The model slot is chosen by this GameObject's name, so a name containing 1 writes the
		// first fighting item and 2 the second.
		if (this.name.Contains("1")){
			Character.getInstance().model.fightingItemFirst = currentItem;
		}
		
		if (this.name.Contains("2")){
			Character.getInstance().model.fightingItemSecond = currentItem;
		}
		refresh();
	}
	
	public void setItemInInventory(string itemName_in){
		setItem(itemName_in);
		// Raised even when setItem rejected a non-weapon and nothing changed.
		if (onChanged_evnt != null){
			onChanged_evnt(this);
		}
	}
	
	public void refresh()
	{
		if (this.currentItem != string.Empty )
		{
			this.itemIcon.gameObject.SetActive(true);
            this.itemIcon.SetSprite(this.currentItem);
			
			refreshDescription();
			
			this.notSetImage.gameObject.SetActive(false);
			if (!this.isInInventory)
			{
				if (this.isSelected){
					this.selected.gameObject.SetActive(true);
				} else {
					this.selected.gameObject.SetActive(false);
				}
				
			}
		} else {
			clear();
		}
		
	}
	
	void refreshDescription()
	{
        Dictionary<string, string> itemData;

        itemData = InventoryItemsConfigsBase.getI.getConfigForItem(currentItem);

        this.itemName.gameObject.SetActive(true);
        this.itemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: " + itemData["display_name"]);
        this.itemName.Commit();
        
		this.transform.FindChild("half_damage").gameObject.SetActive(false);
		this.transform.FindChild("bonus").gameObject.SetActive(false);
		this.itemDescription.gameObject.SetActive(true);
       
		tk2dTextMesh bonusTextMesh = this.transform.FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();

        switch (itemData["type"])
        {
			case "weapon":
				Dictionary<string,string> weaponStats = WeaponsChecker.getI.getDamageForWeapon(this.currentItem);
				this.itemDescription.text = LanguageManager.Instance.GetTextValue("Damage") +  ": " + float.Parse(weaponStats["damage_min"]) + " - " + float.Parse(weaponStats["damage_max"]);
				this.itemDescription.Commit();
				// A false skill_condition shows the half-damage marker instead of any bonus;
				// otherwise a bonus other than 0 is shown as +bonus.
				if (!System.Convert.ToBoolean(weaponStats["skill_condition"])){
					this.transform.FindChild("half_damage").gameObject.SetActive(true);
				} else {
					if (weaponStats["bonus"] != "0"){
						this.transform.FindChild("bonus").gameObject.SetActive(true);
						bonusTextMesh.text = "+" + weaponStats["bonus"];
						bonusTextMesh.Commit();
					}
				}
			break;
			case "food":
                this.itemDescription.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " + itemData["energy"];
				this.itemDescription.Commit();
			break;
			case "medical":
                this.itemDescription.text = LanguageManager.Instance.GetTextValue("Health") + ": " + itemData["health"];
				this.itemDescription.Commit();
			break;
		}
	}
	
	public void setSelected(bool isSelected_in){
		isSelected = isSelected_in;
		refresh();
	}
	
	void OnMouseDown(){
		
		if (Character.getInstance().fightingManager.fightingIterationIsInProgress){
			return;
		}
		
		// Slot-bar items ignore clicks when empty or already selected; inventory items always
		// raise the click unless a fight iteration is running.
		if (!isInInventory){
			if (this.currentItem == string.Empty || this.isSelected){
				return;
			}
		}
		
		if (onClick_evnt != null){
			onClick_evnt(this);
		}
	}
	
	void OnMouseOver(){
		if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(0)){
			onMouseUp();
		}
	}
	
	void onMouseUp(){
		// Only a right-button release raises an event; a left release reaches here and does
		// nothing.
		if (Input.GetMouseButtonUp(1)){
			if (onRightClick_evnt != null){
				onRightClick_evnt(this);
			}
			return;
		}
	}
	
	void OnEnable(){
		// Inventory slots drop the plus marker and redraw each time they are shown.
		if (isInInventory){
			hidePlus();
		}
	}
	
	public void showPlus(){
		this.plus.SetActive(true);
	}
	
	public void hidePlus(){
		this.plus.SetActive(false);
		this.refresh();
	}
	
	public event System.Action<UI_PC_FightingItem> onClick_evnt;
	public event System.Action<UI_PC_FightingItem> onRightClick_evnt;
	public event System.Action<UI_PC_FightingItem> onChanged_evnt;
}
