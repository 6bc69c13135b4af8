/*
 * Battle weapon picker: it lists the weapons the character holds plus bare hands, lets the left
 * and right buttons cycle through them, and writes the choice to the character model. Awake
 * registers the show and hide notification callbacks, wires the buttons, and starts hidden. On
 * showWeaponsChanger, configurate rebuilds weaponsList from the inventory before the model's
 * current weapon is looked up in it. Every change updates the icon and damage text and posts
 * weaponChangedByChanger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponsChanger : MonoBehaviour {
    private ArrayList weaponsList;
    private tk2dUIItem rightButton;
    private tk2dUIItem leftButton;
    private tk2dUIItem zonesButton;
    private tk2dTextMesh weaponDamageTxt;

    private int currentWeapon;

    private tk2dSprite weaponIcon;
    public string currentWeaponName = "hands";

    private void Awake() {
        weaponsList = new ArrayList();
        // Hands is the only entry until configurate runs on show.
        weaponsList.Add("hands");
        NotificationCenter.getI.addCallback("showWeaponsChanger", show);
        NotificationCenter.getI.addCallback("hideWeaponsChanger", hide);

        rightButton = transform.FindChild("right").GetComponent<tk2dUIItem>();
        rightButton.OnDown += changeWeaponRight;

        leftButton = transform.FindChild("left").GetComponent<tk2dUIItem>();
        leftButton.OnDown += changeWeaponLeft;

        weaponIcon = transform.FindChild("weapon_icon").FindChild("item_icon").GetComponent<tk2dSprite>();
        weaponDamageTxt = transform.FindChild("weapon_damage").GetComponent<tk2dTextMesh>();

        zonesButton = transform.FindChild("zones").GetComponent<tk2dUIItem>();
        zonesButton.OnDown += showZones;
        // Starts hidden until a showWeaponsChanger notification calls show.
        hide(null);
    }

    private void show(object sender_in) {
        configurate();

        currentWeaponName = Character.getInstance().model.current_weapon;
        // IndexOf gives -1 when the model's weapon isn't in the list, and showWeapon then falls
        // back to index 0.
        currentWeapon = weaponsList.IndexOf(currentWeaponName);
        showWeapon();

        gameObject.SetActive(true);

        // The arrows appear only when there is something besides hands to switch to.
        rightButton.gameObject.SetActive(weaponsList.Count == 1 ? false : true);
        leftButton.gameObject.SetActive(weaponsList.Count == 1 ? false : true);
    }
    private void configurate() {
        // Weapons are listed in inventory order, and hands is always appended last.
        weaponsList = new ArrayList();

        ArrayList inventory = Character.getInstance().model.getInventory();
        ArrayList dataWeapons = GameItemsDataManager.getI.getListOfDataWithParam("type", "weapon");

        int i = 0;
        int j = 0;
        for (i = 0; i < inventory.Count; i++) {
            DbObject inventoryObject = inventory[i] as DbObject;

            string itemName = inventoryObject.getDataValue("identity");

            for (j = 0; j < dataWeapons.Count; j++) {
                // An inventory item is kept when its identity equals the identity of any
                // weapon-type data row.
                if (itemName == (dataWeapons[j] as DbObject).getDataValue("identity")) {
                    weaponsList.Add(itemName);
                }
            }
        }
        weaponsList.Add("hands");
    }

    private void hide(object sender_in) {
        gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        leftButton.gameObject.SetActive(false);
    }

    private void changeWeaponRight() {
        // Wraps from the last entry to the first, so with three entries index 2 goes to 0.
        if (currentWeapon < weaponsList.Count - 1) {
            currentWeapon++;
        } else {
            currentWeapon = 0;
        }

        Character.getInstance().model.current_weapon = weaponsList[currentWeapon].ToString();

        showWeapon();

        NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
    }
    private void changeWeaponLeft() {
        // Wraps from the first entry to the last, so with three entries index 0 goes to 2.
        if (currentWeapon != 0) {
            currentWeapon--;
        } else {
            currentWeapon = weaponsList.Count - 1;
        }

        Character.getInstance().model.current_weapon = weaponsList[currentWeapon].ToString();

        showWeapon();

        NotificationCenter.getI.postNotification("weaponChangedByChanger", this);
    }

    private void showWeapon() {
        // Any out-of-range index, such as -1 from IndexOf, resets to the first entry.
        if (currentWeapon < weaponsList.Count && currentWeapon >= 0) {

        } else {
            currentWeapon = 0;
        }
        currentWeaponName = weaponsList[currentWeapon].ToString();

        weaponIcon.SetSprite(currentWeaponName);
        changeWeaponDamageText();
    }
    private void changeWeaponDamageText() {
        // The weapon name, hands included, is the key for its damage config.
        Dictionary<string, string> dmg = InventoryItemsConfigsBase.getI.getConfigForItem(currentWeaponName);

        weaponDamageTxt.text = dmg["damage_min"] + " - " + dmg["damage_max"];
        weaponDamageTxt.Commit();
    }

    private void showZones() {
        // The zones panel is shown by whatever listens for this notification.
        NotificationCenter.getI.postNotification("showZonesAttackUI", this);
    }
}
