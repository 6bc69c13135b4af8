/*
 * Runs the in-game HUD as a set of notification handlers. Start registers show/hide callbacks with
 * NotificationCenter for room-object icons and each modal panel, loads the icon prefab and moves
 * two HUD pieces onto scene anchors. Modal panels live under a shared Modal child and go through
 * setModalStatus. While one is open, the system menu, inventory, craft and character-info show
 * handlers return without acting. Icons are instantiated per RoomObject, stored in the object's
 * existIcon and laid out in a row by reorderIcons.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    private Object objectIconPrefab;
    private NotificationCenter notificationCenter;
    
    private bool _isModal = false;

    private void Start()
    {
        notificationCenter = NotificationCenter.getI;

        //Icons notification.
        notificationCenter.addCallback("showIconForItem", addIcon);
        notificationCenter.addCallback("hideIconForItem", removeIcon);
        notificationCenter.addCallback("refreshIconForItem", refreshIcon);

        //System Menu notification.
        notificationCenter.addCallback("showSystemMenu", showSystemMenu);
        notificationCenter.addCallback("hideSystemMenu", hideSystemMenu);

        //Inventory Menu notification.
        notificationCenter.addCallback("showInventory", showInventory);
        notificationCenter.addCallback("hideInventory", hideInventory);

        //Character Info Menu notification.
        notificationCenter.addCallback("showCharacterInfo", showPersInfo);
        notificationCenter.addCallback("hideCharacterInfo", hidePersInfo);

        //Craft Menu notification.
        notificationCenter.addCallback("showCraft", showCraft);
        notificationCenter.addCallback("hideCraft", hideCraft);

        // Zones Attack UI.
        notificationCenter.addCallback("showZonesAttackUI", showAttackZonesUI);
        notificationCenter.addCallback("hideZonesAttackUI", hideAttackZonesUI);

        // addIcon instantiates the prefab loaded here.
        loadPrefabs();

        correctUI();
    }

    /// <summary>
    /// Moves CharacterInfo and PauseButton to the x and y of the scene objects char_info_anchor and
    /// pause_button_anchor. Each keeps its own z, so draw order is unchanged.
    /// </summary>
    private void correctUI()
    {
        Transform charInfoUI = transform.FindChild("CharacterInfo").transform;
        charInfoUI.position = new Vector3(GameObject.Find("char_info_anchor").transform.position.x, GameObject.Find("char_info_anchor").transform.position.y, charInfoUI.position.z);

        Transform pauseButtonUI = transform.FindChild("PauseButton").transform;
        pauseButtonUI.position = new Vector3(GameObject.Find("pause_button_anchor").transform.position.x, GameObject.Find("pause_button_anchor").transform.position.y, pauseButtonUI.position.z);
    }

    private void loadPrefabs()
    {
        objectIconPrefab = Resources.Load("UI/object_icon");        
    }

    /// <summary>
    /// The flag blocks the guarded show handlers, and the Modal child is toggled with it.
    /// Deactivating Modal hides every panel under it at once.
    /// </summary>
    private void setModalStatus(bool value)
    {
        _isModal = value;
        transform.FindChild("Modal").gameObject.SetActive(value);
    }

    /// <summary>
    /// Expects the sender to be a GameObject with a RoomObject. The new icon uses the object's
    /// iconName sprite, is parented under Icons and is linked both ways with the object.
    /// </summary>
    private void addIcon(System.Object iconOwner)
    {
        GameObject item = iconOwner as GameObject;

        GameObject iconInstance = Instantiate(objectIconPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        iconInstance.transform.FindChild("img").GetComponent<tk2dSprite>().SetSprite(item.GetComponent<RoomObject>().iconName);
        iconInstance.transform.parent = this.transform.FindChild("Icons");
        iconInstance.GetComponent<ObjectIcon>().linkedItem = item;
        item.GetComponent<RoomObject>().existIcon = iconInstance;

        // reorderIcons places the new child, then refreshIcon sets its sprite again from iconName.
        reorderIcons();
        refreshIcon(item);
    }

    private void removeIcon(System.Object iconOwner)
    {
        GameObject item = iconOwner as GameObject;

        // The icon is detached from Icons before Destroy because Destroy only takes effect at the
        // end of the frame. Otherwise reorderIcons would still count the icon being removed.
        if (item.GetComponent<RoomObject>().existIcon) {
            item.GetComponent<RoomObject>().existIcon.transform.parent = null;
            GameObject.Destroy(item.GetComponent<RoomObject>().existIcon);
        }

        int all = this.transform.FindChild("Icons").childCount;
        
        reorderIcons();
    }

    private void refreshIcon(System.Object iconOwner)
    {
        GameObject item = iconOwner as GameObject;

        // Does nothing for an object that has no icon.
        if (item.GetComponent<RoomObject>().existIcon) {
            GameObject icon = item.GetComponent<RoomObject>().existIcon;
            icon.transform.FindChild("img").GetComponent<tk2dSprite>().SetSprite(item.GetComponent<RoomObject>().iconName);
        }
    }

    /// <summary>
    /// Lays icons out leftward by child order with x = -15 - 86*(i+1). The first icon sits at -101,
    /// the second at -187, and each further one 86 units more to the left, all at y 15 and z -1.
    /// </summary>
    private void reorderIcons()
    {
        int all = this.transform.FindChild("Icons").childCount;

        for (int i = 0; i < all; i++) {
            this.transform.FindChild("Icons").GetChild(i).localPosition = new Vector3(-15 - 86 * (i + 1), 15, -1);
            this.transform.FindChild("Icons").GetChild(i).GetComponent<ObjectIcon>().show();
        }
    }

    private void showSystemMenu(System.Object pauseButton)
    {
        if (_isModal) {
            return;
        }
        
        setModalStatus(true);
        transform.FindChild("Modal").FindChild("SystemMenu").gameObject.SetActive(true);
    }
    
    private void hideSystemMenu(System.Object resumeButton)
    {
        transform.FindChild("Modal").FindChild("SystemMenu").gameObject.SetActive(false);
        setModalStatus(false);
    }
    
    private void showInventory(System.Object bagButton)
    {
        if (_isModal) {
            return;
        }
        
        setModalStatus(true);
        transform.FindChild("Modal").FindChild("Inventory").gameObject.SetActive(true);
    }

    private void hideInventory(System.Object closeButton)
    {
        transform.FindChild("Modal").FindChild("Inventory").gameObject.SetActive(false);
        setModalStatus(false);
    }

    private void showCraft(System.Object houseTable)
    {
        // Besides the modal check, craft opens only when the character's y position is at least
        // 235.
        if (_isModal || Character.getInstance().transform.position.y < 235) {
            return;
        }
        
        setModalStatus(true);
        transform.FindChild("Modal").FindChild("Craft").gameObject.SetActive(true);
    }

    private void hideCraft(System.Object closeButton)
    {
        transform.FindChild("Modal").FindChild("Craft").gameObject.SetActive(false);        
        setModalStatus(false);
    }

    private void showPersInfo(System.Object characterInfo)
    {
        if (_isModal) {
            return;
        }
        
        setModalStatus(true);
        transform.FindChild("Modal").FindChild("PersInfo").gameObject.SetActive(true);
        // updateStats runs after the panel is activated.
        transform.FindChild("Modal").FindChild("PersInfo").GetComponent<CharacterAllInfoUI>().updateStats();        
    }

    private void hidePersInfo(System.Object persInfoCloseButton)
    {
        transform.FindChild("Modal").FindChild("PersInfo").gameObject.SetActive(false);
        setModalStatus(false);
    }

    /// <summary>
    /// Unlike the other show handlers, this one does not check _isModal. After activating the
    /// panel, it posts zonesAttackWantConfigurate with the AttackZones component as sender.
    /// </summary>
    private void showAttackZonesUI(System.Object enemy)
    {
        setModalStatus(true);
        transform.FindChild("Modal").FindChild("attack_zones").gameObject.SetActive(true);
        NotificationCenter.getI.postNotification("zonesAttackWantConfigurate", transform.FindChild("Modal").FindChild("attack_zones").GetComponent<AttackZones>());
    }

    private void hideAttackZonesUI(System.Object attackUI)
    {
        setModalStatus(false);
        transform.FindChild("Modal").FindChild("attack_zones").gameObject.SetActive(false);
    }   
}
