/*
 * Runs a trade offer. On wake it draws two random inventory items from the game database: one that
 * is only displayed and one the player must hand over. Each enable resets the panel to its ask
 * button and fills both icons and localized names. Yes and no buttons appear only when the
 * inventory holds the needed item; otherwise a single decline button appears. Accepting unlocks an
 * achievement, removes the needed item, and posts "questCompleted" then "closeQuest". Every other
 * button only posts "closeQuest".
 */
using UnityEngine;
using System.Collections;

public class SpecialQuest_ChangeMan : Quest
{
    public DbObject haveItem;
    public DbObject needItem;

    public tk2dSprite needIcon;
    public tk2dTextMesh needText;
    
    public tk2dSprite haveIcon;
    public tk2dTextMesh haveText;

    public tk2dUIItem yesBtn;
    public tk2dUIItem noBtn;
    public tk2dUIItem haveNotBtn;
    public tk2dUIItem closeBtn;
    public tk2dUIItem askBtn;
    public GameObject dialogObj;
    System.Random rnd = new System.Random();
    // Use this for initialization
    void Awake()
    {
        // The two draws are independent, so both fields can hold the same item.
        haveItem = generateRandomItem();
        needItem = generateRandomItem();

        closeBtn.OnUp += close;
        askBtn.OnUp += show;
    }
    //------------
    void show()
    {
        dialogObj.SetActive(true);
        askBtn.gameObject.SetActive(false);
    }
    //------------
    void OnEnable()
    {
        askBtn.gameObject.SetActive(true);
        dialogObj.SetActive(false);
        needIcon.SetSprite(needItem.getDataValue("identity"));
        needText.text = LanguageManager.Instance.GetTextValue("InventoryItemName: "+needItem.getDataValue("dysplay_name"));
        needText.Commit();
        haveIcon.SetSprite(haveItem.getDataValue("identity"));
        haveText.text = LanguageManager.Instance.GetTextValue("InventoryItemName: "+haveItem.getDataValue("dysplay_name"));
        haveText.Commit();

        if (Character.getInstance().model.checkInventoryContainsItem(needItem.getDataValue("identity")) >= 0)
        {
            haveNotBtn.gameObject.SetActive(false);
            noBtn.gameObject.SetActive(true);
            // Handlers added here are removed in OnDisable, so each enable leaves just one
            // subscription on each button.
            noBtn.OnUp += close;
            yesBtn.gameObject.SetActive(true);
            yesBtn.OnUp += accept;
        }
        else
        {
            yesBtn.gameObject.SetActive(false);
            noBtn.gameObject.SetActive(false);
            haveNotBtn.gameObject.SetActive(true);
            haveNotBtn.OnUp += close;
        }

    }
    //------------
    void OnDisable()
    {
        noBtn.OnUp -= close;
        yesBtn.OnUp -= accept;
        haveNotBtn.OnUp -= close;
    }
    //------------
    DbObject generateRandomItem()
    {
        // Fetches the inventory items and draws again, recursively, while the drawn type is
        // upgrades, special, others or empty. It returns only once an item of another type is
        // drawn.
        DbManager.instance.addEqualCriteria("storage", "Inventory");
        System.Collections.ArrayList items = DbManager.instance.fetch("game_items");
        DbObject item = items[rnd.Next(0, items.Count)] as DbObject;
        if (item.getDataValue("type") == "upgrades" || item.getDataValue("type") == string.Empty || item.getDataValue("type") == "special"
            || item.getDataValue("type") == "others" )
        {
            item = generateRandomItem();
        }
        return item;
    }

    //---
    void close()
    {
        NotificationCenter.getI.postNotification("closeQuest", this);
    }

    //----
    void accept()
    {
        AchievementsManager.getI.achievementUnlocked("achievement_15");
        Character.getInstance().model.removeInventoryItem(needItem.getDataValue("identity"));
        Character.getInstance().addLostItemInfo(needItem.getDataValue("identity"));

        NotificationCenter.getI.postNotification("questCompleted", this);
        NotificationCenter.getI.postNotification("closeQuest", this);
    }
}
