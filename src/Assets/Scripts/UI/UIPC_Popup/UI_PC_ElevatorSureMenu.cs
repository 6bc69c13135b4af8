/*
 * Confirms repairing an electricity shield with the item it needs. On enable it reads that item
 * from the shield and shows its icon and localized name, and a yes press hands the item to the
 * shield's repair before posting the hide notification.
 */
using UnityEngine;

public class UI_PC_ElevatorSureMenu : MonoBehaviour {

    public string needItem;
    public InteractiveElectricityShield shield;

    public tk2dSprite itemImage;
    public tk2dTextMesh itemName;

    public tk2dUIItem yesBtn;
    public tk2dUIItem noBtn;

    void Start()
    {
        Initialize();
    }

    protected virtual void Initialize() 
    {
        this.noBtn.OnUp += Close;
        this.yesBtn.OnUp += SureAction;
    }

    void OnEnable(){
        Refresh();
    }
	
	protected virtual void Refresh(){
        SetItemID();

		itemImage.SetSprite(needItem);
		itemName.text = "- " + LanguageManager.Instance.GetTextValue("InventoryItemName: "+needItem);
		itemName.Commit();
	}

    /// <summary>
    /// Subclasses can override this to show an item other than the shield's.
    /// </summary>
    protected virtual void SetItemID()
    {
        needItem = this.shield.needItemName;
    }

	protected virtual void SureAction()
	{
        shield.repair(needItem);
        Close();
	}

    protected virtual void Close() 
    {
        NotificationCenter.getI.postNotification("uiHideElevatorSureMenu", this);
    }

	void OnGUI(){
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape){
			this.Invoke("Close",0.1f);
		}
	}
}
