/// <summary>
/// Character data.
/// </summary>

using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mandragora.Base;
using Daedalic.Dbtool.Client;

/// <summary>
/// Keeps the hero's stats, inventory, journal and specs in database rows. Each stat property parses
/// a string field of the character row loaded by configurate, and each setter writes that field and
/// saves the row at once. The only cached data is that row and the inventory and journal lists.
/// </summary>
public class CharacterData : MonoBehaviour {

    /// <summary>
    /// Raised by the floor_name setter only when the new name differs from the stored one, and
    /// before the new value is stored.
    /// </summary>
    public event SimpleAction onChangeFloor;
    private SimpleAction onRemoveItem;
    
    // PUBLIC

    public int moveSpeed = 2;

    // END PUBLIC

    // GETTERS AND SETTERS

    public SimpleAction onRemoveInventoryItem {
        get {
            return onRemoveItem;
        }
        // Removing before adding means assigning the same handler twice leaves it subscribed only
        // once. Assigning adds to the handlers already present rather than replacing them.
        set {
            onRemoveItem -= value;
            onRemoveItem += value;
        }
    }

    public float damage {
        get {
            // float.Parse follows the current culture and throws if the stored field is not a
            // number; the other numeric getters parse the same way.
            return float.Parse(
                _charDbData.getDataValue("damage")
            );
        }
        set {
            _charDbData.setDataValue(
                "damage",
                value
            );
            DbManager.instance.save(_charDbData);
        }
    }

    public float health {
        get {
            return float.Parse(
                _charDbData.getDataValue("health")
            );
        }
        set {
            // While the hero's HP lock is on, any decrease is dropped without saving, but
            // increases still go through.
            if (Character.getInstance().IsLockHP &&
				value < float.Parse(_charDbData.getDataValue("health"))) {
				return;
			}

			if (value > maxHealth) {
				value = maxHealth;
			}

			// Rounds to one decimal: 7.46 becomes 74.6, Convert.ToInt32 rounds that to 75, giving
			// 7.5. Values are capped from above only.
			value = Convert.ToInt32(value * 10) / 10.0f;

            _charDbData.setDataValue("health", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public float maxHealth {
        get {
            return float.Parse(
                _charDbData.getDataValue("max_health")
            );
        }
        set {
            _charDbData.setDataValue(
                "max_health",
                value
            );
            DbManager.instance.save(_charDbData);
        }
    }

    public float food {
        get {
            return float.Parse(
                _charDbData.getDataValue("food")
            );
        }
        set {
            // Food is capped at maxFood but, unlike health, is not rounded.
            if (value > maxFood) {
                value = maxFood;
            }

            _charDbData.setDataValue("food", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public float maxFood {
        get {
            return float.Parse(
                _charDbData.getDataValue("max_food")
            );
        }
        set {
            _charDbData.setDataValue("max_food", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public float hungeFactor {
        get {
            return float.Parse(
                _charDbData.getDataValue("hunge_factor")
            );
        }
        set {
            _charDbData.setDataValue("hunge_factor", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public float attackFactor {
        get {
            return float.Parse(
                _charDbData.getDataValue("attack_factor")
            );
        }
        set {
            _charDbData.setDataValue("attack_factor", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public float hungeToHealthFactor {
        get {
            return float.Parse(
                _charDbData.getDataValue("hunge_to_health_factor")
            );
        }
        set {
            _charDbData.setDataValue("hunge_to_health_factor", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public string floor_name {
        get {
            return _charDbData.getDataValue("floor_name");
        }
        set {
            // The comparison reads the stored value before it is overwritten, so handlers still
            // see the old floor name when they run.
            if (_charDbData.getDataValue("floor_name") != value && onChangeFloor != null) {
                onChangeFloor();
            }
            _charDbData.setDataValue("floor_name", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public string room_name {
        get {
            return _charDbData.getDataValue("room_name");
        }
        set {
            _charDbData.setDataValue("room_name", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public string current_weapon {
        get {
            return _charDbData.getDataValue("current_weapon");
        }
        set {
            _charDbData.setDataValue("current_weapon", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public string fightingItemFirst {
        get {
            return _charDbData.getDataValue("fighting_item_1");
        }
        set {
            _charDbData.setDataValue("fighting_item_1", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public string fightingItemSecond {
        get {
            return _charDbData.getDataValue("fighting_item_2");
        }
        set {
            _charDbData.setDataValue("fighting_item_2", value);
            DbManager.instance.save(_charDbData);
        }
    }

    public bool isPoison {
        get {
            return Convert.ToBoolean(_charDbData.getDataValue("is_poison"));
        }
        set {
            _charDbData.setDataValue("is_poison", value);
            DbManager.instance.save(_charDbData);
        }
    }

    // END GETTERS AND SETTERS

    // PRIVATE

    DbObject _charDbData;
    /// <summary>
    /// Inventory rows from the character_inventory table; index-based methods rely on this list
    /// matching the table as of its last fetch.
    /// </summary>
    ArrayList _inventory;
    ArrayList _recipes;
    /// <summary>
    /// Filled only by getJournalItems, which checkJournalContainsItem calls before indexing into
    /// it.
    /// </summary>
    ArrayList _journalItems;
    /// <summary>
    /// Last spec row written by setAnySpec; reads go through specs, which fetches afresh.
    /// </summary>
    DbObject _specs;

    // END PRIVATE

    public CharacterData configurate() {
        // Must run before any other member, because every property and inventory method uses the
        // fields set here. Only the first row of the character table is used, and returning this
        // allows chaining.
        ArrayList characterDbData = DbManager.instance.fetch("character");
        _charDbData = characterDbData[0] as DbObject;
        _inventory = DbManager.instance.fetch("character_inventory");

        return this;
    }

    public void addInventoryItem(string identity, int count_in = 1) {
        // An existing stack gets count_in added to its count; otherwise a new row with that count
        // is inserted.
        int index = checkInventoryContainsItem(identity);
        DbObject dbInventoryItem;
        if (index >= 0) {
            dbInventoryItem = _inventory[index] as DbObject;
            dbInventoryItem.setDataValue("count", Convert.ToInt32(dbInventoryItem.getDataValue("count")) + count_in);
            DbManager.instance.save(dbInventoryItem);
        } else {
            dbInventoryItem = new DbObject("character_inventory");
            dbInventoryItem.setDataValue("identity", identity);
            dbInventoryItem.setDataValue("count", count_in);
            _inventory.Add(dbInventoryItem);

            DbManager.instance.insert(dbInventoryItem, false);
        }

        // Refetching replaces the list with the table's rows, so later index lookups work on what
        // the table now holds rather than on the locally added object.
        _inventory =  DbManager.instance.fetch("character_inventory");
    }

    /// <summary>
    /// Returns the index of the first cached row whose identity equals the given string, or -1; it
    /// scans the cached list without refetching.
    /// </summary>
    public int checkInventoryContainsItem(string identity) {
        int result = -1;

        for (int i = 0; i < _inventory.Count; i++) {
            DbObject item = _inventory[i] as DbObject;
            if (item.getDataValue("identity")  == identity) {
                result = i;
                break;
            }
        }

        return result;
    }

    public int checkJournalContainsItem(string identity) {
        int result = -1;

        // The loop condition calls getJournalItems on each pass, which refetches the journal and
        // replaces _journalItems before it is indexed.
        for (int i = 0; i < getJournalItems().Count; i++) {
            DbObject item = _journalItems[i] as DbObject;
            if (item.getDataValue("identity")  == identity) {
                result = i;
                break;
            }
        }

        return result;
    }

    public void removeInventoryItem(string identity) {
        int index = checkInventoryContainsItem(identity);
        if (index >= 0) {
            DbObject item = (DbObject) _inventory[index];

            // A stack of more than one loses a single unit, while a last unit deletes the row and
            // refreshes the cache so indices follow the table. The handler fires in both cases,
            // but not when the item is absent.
            if (Convert.ToInt32(item.getDataValue("count")) > 1) {
                item.setDataValue("count", Convert.ToInt32(item.getDataValue("count")) - 1);
                DbManager.instance.save(item);
            } else {
                DbManager.instance.delete(item);
                _inventory = DbManager.instance.fetch("character_inventory");
            }

            if (onRemoveInventoryItem != null)
            {
                onRemoveInventoryItem();
            }
        }
    }

    public void swapInventoryItems(string identityFirst_in, string identitySecond_in) {
        int indexFirst = checkInventoryContainsItem(identityFirst_in);
        int indexSecond = checkInventoryContainsItem(identitySecond_in);
        if (indexFirst >= 0 && indexSecond >= 0) {
            DbObject itemFirst = (DbObject) _inventory[indexFirst];
            DbObject itemSecond = (DbObject) _inventory[indexSecond];

            // Swapping whole data dictionaries moves identity, count and every other field, so
            // each row object takes the other's content before both are saved.
            Dictionary<string, string> tempData = itemFirst.data;
            itemFirst.data = itemSecond.data;
            itemSecond.data = tempData;

            DbManager.instance.save(itemFirst);
            DbManager.instance.save(itemSecond);
        }
    }

    public ArrayList getInventory() {
        // Each call refetches, replacing the cached list that the index-based methods use.
        _inventory = DbManager.instance.fetch("character_inventory");

        return _inventory;
    }

    public ArrayList getRecipes() {
        return DbManager.instance.fetch("craft");
    }

    public ArrayList getJournalItems() {
        _journalItems = DbManager.instance.fetch("journal");
        return _journalItems;
    }

    public void addJournalItem(string identity) {
        DbObject dbJournalItem = new DbObject("journal");
        dbJournalItem.setDataValue("identity", identity);
        dbJournalItem.setDataValue("is_new", true);
        // The item is added to a freshly fetched list, which is then replaced by the refetch after
        // the insert. New entries are flagged as new.
        getJournalItems().Add(dbJournalItem);
        DbManager.instance.insert(dbJournalItem, false);
        _journalItems =  DbManager.instance.fetch("journal");
    }

    public void useWeapon(Dictionary<string, string> itemConfig_in) {
        // Throws KeyNotFoundException if the config has no "name" key; the setter saves the weapon
        // name at once.
        current_weapon = itemConfig_in["name"];
    }

    public DbObject getSpecs() {
        ArrayList tempSpecs = DbManager.instance.fetch("character_specs");

        // Only the first spec row is used; the specs property performs the same fetch.
        return tempSpecs[0] as DbObject;
    }

    public DbObject specs {
        get {
            ArrayList tempSpecs = DbManager.instance.fetch("character_specs");

            return tempSpecs[0] as DbObject;
        }
    }

    public void setAnySpec(string specName_in, string value_in) {
        // Fetches the current spec row rather than reusing _specs, then changes one field and
        // saves.
        _specs = specs;
        _specs.setDataValue(specName_in, value_in);
        DbManager.instance.save(_specs);
    }
}
