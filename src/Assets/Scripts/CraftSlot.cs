/*
 * Drives one ingredient slot of the craft screen: it shows an item icon, flags an unavailable item
 * with a warning sprite and shows an info panel while the mouse is held on it. Callers fill the
 * slot with setSelectedIdentity or setAsNotAvailableIdentity, which load the item's config from
 * InventoryItemsConfigsBase. A click is broadcast as "craftSlotClicked" through NotificationCenter
 * with the slot as sender. The panel text comes from that config, split by its "type" into weapon,
 * food, medical or other layouts, and is localised through LanguageManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CraftSlot : MonoBehaviour
{

    /// <summary>
    /// Item identity shown in the slot; string.Empty means the slot is empty. It is exposed
    /// read-only through selectedIdentity.
    /// </summary>
    private string _selectedIdentity;
    /// <summary>
    /// Set by setAsNotAvailableIdentity and reset by clear. It lets an unavailable item show its
    /// info panel even though no identity is selected.
    /// </summary>
    public bool isUnavailable = false;
    private tk2dSprite icon;
    private GameObject itemInfo;

    private tk2dTextMesh itemName;
    private tk2dTextMesh itemDescription;
    private tk2dTextMesh descriptionItemSkills;
    private tk2dTextMesh descriptionDescription;

    /// <summary>
    /// Config of the item last passed to either setter. showItemInfo reads it, so one of them must
    /// have run before the panel can open.
    /// </summary>
    private Dictionary<string, string> currentItemConfig;

    public string selectedIdentity
    {
        get
        { return _selectedIdentity; }

    }

    private tk2dSprite warning;

    /// <summary>
    /// Caches the child sprites and the text meshes inside item_info/info_content. Every later
    /// method assumes these children exist.
    /// </summary>
    void Awake()
    {
        _selectedIdentity = string.Empty;
        icon = transform.FindChild("ingredient_icon").GetComponent<tk2dSprite>();

        this.warning = transform.FindChild("warning").GetComponent<tk2dSprite>();

        itemInfo = transform.FindChild("item_info").gameObject;
        itemDescription = itemInfo.transform.FindChild("info_content").FindChild("item_param").GetComponent<tk2dTextMesh>();
        descriptionItemSkills = itemInfo.transform.FindChild("info_content").FindChild("item_skills").GetComponent<tk2dTextMesh>();
        itemName = itemInfo.transform.FindChild("info_content").FindChild("name_txt").GetComponent<tk2dTextMesh>();
        descriptionDescription = itemInfo.transform.FindChild("info_content").FindChild("item_description").GetComponent<tk2dTextMesh>();
    }

    private void checkDescription()
    {
        string resultDescription = currentItemConfig["description"].ToString();

        transform.FindChild("item_info").gameObject.SetActive(false);
        itemInfo = transform.FindChild("item_info").gameObject;
        itemDescription = itemInfo.transform.FindChild("info_content").FindChild("item_param").GetComponent<tk2dTextMesh>();
        descriptionItemSkills = itemInfo.transform.FindChild("info_content").FindChild("item_skills").GetComponent<tk2dTextMesh>();
        itemName = itemInfo.transform.FindChild("info_content").FindChild("name_txt").GetComponent<tk2dTextMesh>();

        if (itemInfo.name == "item_info")
            itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a disabled slot ignores clicks, and
    /// re-enabling does not add the handler a second time.
    /// </summary>
    void OnEnable()
    {
        GetComponent<tk2dUIItem>().OnClick += clickHandler;
    }

    void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= clickHandler;
    }

    void clickHandler()
    {
        NotificationCenter.getI.postNotification("craftSlotClicked", this);
    }

    /// <summary>
    /// An empty identity only hides the icon. It keeps currentItemConfig, the warning sprite and
    /// isUnavailable as they were.
    /// </summary>
    public void setSelectedIdentity(string identity_in)
    {
        _selectedIdentity = identity_in;
        if (_selectedIdentity != string.Empty)
        {       
            currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(selectedIdentity);
            icon.SetSprite(_selectedIdentity);
            warning.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the slot unavailable without changing _selectedIdentity, and shows the icon together
    /// with the warning sprite.
    /// </summary>
    public void setAsNotAvailableIdentity(string identity_in)
    {       
        currentItemConfig = InventoryItemsConfigsBase.getI.getConfigForItem(identity_in);

        isUnavailable = true;
        icon.gameObject.SetActive(true);
        icon.SetSprite(identity_in);
        icon.gameObject.SetActive(true);
        warning.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the slot to empty. currentItemConfig is left in place but is not read again until a
    /// setter runs, because OnMouseDown returns early for an empty, available slot.
    /// </summary>
    public void clear()
    {
        warning.gameObject.SetActive(false);
        isUnavailable = false;
        _selectedIdentity = string.Empty;
        icon.gameObject.SetActive(false);
    }

    void OnMouseDown()
    {
        // An empty slot has nothing to show unless it holds an unavailable item.
        if (_selectedIdentity == string.Empty && !isUnavailable)
            return;

        // Skipping an already visible panel keeps a repeated press from rebuilding it.
        if (!itemInfo.activeInHierarchy)
            showItemInfo();
    }

    /// <summary>
    /// The panel stays visible only while the button is held.
    /// </summary>
    void OnMouseUp()
    {
        hideItemInfo();
    }

    private static Dictionary<string, int> ln;

    /// <summary>
    /// Activates the panel and sets the localised name, then hides the param and skill lines and
    /// the half_damage and bonus markers. Each type branch turns on only what it uses, and a type
    /// outside the switch leaves those lines hidden.
    /// </summary>
    void showItemInfo()
    {
        itemInfo.SetActive(true);

        // Localisation keys are built by prefixing the config value: a display_name of X is looked
        // up as "InventoryItemName: X".
        itemName.text = LanguageManager.Instance.GetTextValue("InventoryItemName: " + currentItemConfig["display_name"].ToString());
        itemName.Commit();

        string resultDescription = currentItemConfig["description"].ToString();
        itemDescription.gameObject.SetActive(false);
        descriptionItemSkills.gameObject.SetActive(false);

        if (itemInfo.name == "item_info") {
            itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(false);
            itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(false);
        }

        switch (currentItemConfig["type"].ToString())
        {
            case "weapon":
                showWeaponInfo(resultDescription);
                break;
            case "food":
                showFoodInfo(resultDescription);
                break;
            case "medical":
                showMedicalInfo(resultDescription);
                break;
            case "others":
                showOtherInfo(resultDescription);
                break;
        }
    }

    /// <summary>
    /// Weapon layout: the damage range from WeaponsChecker, then the non-zero dex/str/spd
    /// requirements, then the description.
    /// </summary>
    void showWeaponInfo(string descriptionText)
    {
        var weaponData = WeaponsChecker.getI.getDamageForWeapon(currentItemConfig["name"]);
        itemDescription.gameObject.SetActive(true);
        itemDescription.text = LanguageManager.Instance.GetTextValue("Damage") +
            ": " + float.Parse(weaponData["base_damage_min"]) +
            " - " + float.Parse(weaponData["base_damage_max"]);

        descriptionItemSkills.gameObject.SetActive(true);
        descriptionItemSkills.text = LanguageManager.Instance.GetTextValue("Skills") + ": ";
        // Each skill is appended only when its value is not the string "0". For dex "2", str "0"
        // and spd "1", the line reads "<Skills>: dex(2) spd(1)".
        descriptionItemSkills.text += currentItemConfig["dex"] != "0" ? "dex(" + currentItemConfig["dex"] + ") " : string.Empty;
        descriptionItemSkills.text += currentItemConfig["str"] != "0" ? "str(" + currentItemConfig["str"] + ") " : string.Empty;
        descriptionItemSkills.text += currentItemConfig["spd"] != "0" ? "spd(" + currentItemConfig["spd"] + ")" : string.Empty;

        if (descriptionText != string.Empty)
        {
            descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
            descriptionDescription.Commit();
        }

        // skill_condition picks the colours. When it is true, each line gets its own colour and
        // the bonus marker is shown. When it is false, both lines share one colour and half_damage
        // is shown.
        if (Convert.ToBoolean(weaponData["skill_condition"]) == true)
        {
            descriptionItemSkills.color = new Color(0.168627457f, 0.5411765f, 0.607843161f);
            itemDescription.color = new Color(0.921568632f, 0.8901961f, 0.749019623f);
        }
        else
        {
            descriptionItemSkills.color = new Color(0.773f, 0.212f, 0.212f);
            itemDescription.color = descriptionItemSkills.color;
        }

        // Committing after all text and colour changes rebuilds each mesh once with the final
        // values.
        descriptionItemSkills.Commit();
        itemDescription.Commit();

        if (Convert.ToBoolean(weaponData["skill_condition"]) == false)
        {
            if (itemInfo.name == "item_info")
                itemInfo.transform.FindChild("info_content").FindChild("half_damage").gameObject.SetActive(true);
        }
        else
        {
            if (itemInfo.name == "item_info")
            {
                itemInfo.transform.FindChild("info_content").FindChild("bonus").gameObject.SetActive(true);
                tk2dTextMesh bonusText = itemInfo.transform.FindChild("info_content").FindChild("bonus").FindChild("TextMesh0").GetComponent<tk2dTextMesh>();
                // The bonus value is shown exactly as stored, after a plus sign.
                bonusText.text = "+" + weaponData["bonus"];
                bonusText.Commit();
            }
        }
    }

    void showFoodInfo(string descriptionText)
    {
        // Food layout: the config's energy value is shown under the localised "Hunger" label.
        itemDescription.gameObject.SetActive(true);

        itemDescription.text = LanguageManager.Instance.GetTextValue("Hunger") + ": " +
            currentItemConfig["energy"].ToString();

        itemDescription.Commit();

        if (descriptionText != string.Empty)
        {
            // A description containing "bad" is drawn in a separate colour, and its localised text
            // has XXX replaced by 10 and gets 50 put in front of it.
            if (descriptionText.Contains("bad")) {
                descriptionDescription.color = new Color(0.772549033f, 0.211764708f, 0.211764708f);
                descriptionDescription.text = 50 + LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText).Replace("XXX", "10");
            } else {
                descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
            }

            descriptionDescription.Commit();
        }
    }

    void showMedicalInfo(string descriptionText)
    {
        // Medical layout: the config's health value under the localised "Health" label, plus the
        // description in a fixed colour.
        itemDescription.gameObject.SetActive(true);
        itemDescription.text = LanguageManager.Instance.GetTextValue("Health") + ": " + currentItemConfig["health"].ToString();
        itemDescription.Commit();

        if (descriptionText != string.Empty)
        {
            descriptionDescription.color = new Color(0.470588237f, 0.7647059f, 0.470588237f);
            descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
            descriptionDescription.Commit();
        }
    }

    void showOtherInfo(string descriptionText)
    {
        // Other items get no parameter line, only the description when there is one.
        if (descriptionText != string.Empty)
        {
            descriptionDescription.color = new Color(0.470588237f, 0.7647059f, 0.470588237f);
            descriptionDescription.text = LanguageManager.Instance.GetTextValue("InventoryItemDescription: " + descriptionText);
            descriptionDescription.Commit();
        }
    }

    void hideItemInfo()
    {
        itemInfo.SetActive(false);
    }
}
