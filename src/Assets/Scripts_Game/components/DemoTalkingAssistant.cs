/// <summary>
/// Demo talking assistant.
/// </summary>

using UnityEngine;
using System;
using Daedalic.Dbtool.Client;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Makes the hero speak localized phrase keys: a rare idle remark on room entry, a reaction when an
/// enemy appears, and low health or hunger warnings checked every half second.
/// </summary>
public class DemoTalkingAssistant : MonoBehaviour {

    // PRIVATE

    Character hero;
    System.Random rnd = new System.Random();
    /// <summary>
    /// These flags latch each warning so it is said once; they reset only after the value climbs
    /// back above 5.
    /// </summary>
    bool isTalkAboutFood;
    bool isTalkAboutHealth;

    // END PRIVATE


    // Use this for initialization
    void Start () {
        hero = Character.getInstance();
        NotificationCenter.getI.addCallback("enemyInRoom", enemyInRoom);
        NotificationCenter.getI.addCallback("characterComesToRoom", emptyWords);

        // Gives the idle remark a chance at start as well as on each room entry.
        emptyWords(null);
        StartCoroutine("slowUpdate");
    }

    void enemyInRoom(UnityEngine.Object sender_in) {
        ArrayList inventory = hero.model.getInventory();
        bool hasWeapon = false;
        for (int i = 0; i < inventory.Count; i++) {
            // Looks up each inventory item's config, and the first item of type weapon ends the
            // scan. If there is no weapon, the no-weapon phrase is said every time.
            Dictionary<string, string> configData = InventoryItemsConfigsBase.getI.getConfigForItem((inventory[i] as DbObject).getDataValue("identity"));            
            if (configData["type"].ToString() == "weapon") {
                hasWeapon = true;
                break;
            }
        }

        if (!hasWeapon) {
            hero.talker.talk("NO_WEAPON_PHRASE", 5.0f, true);

            return;
        }

        string[] words = {"COMBAT_PHRASE_1", "COMBAT_PHRASE_2", "COMBAT_PHRASE_3",
                        "COMBAT_PHRASE_4", "COMBAT_PHRASE_5", "COMBAT_PHRASE_6"};
        // Next(0, 101) returns 0 to 100, so 20 of 101 values pass, about 19.8 percent.
        if (rnd.Next(0, 101) < 20)
            hero.talker.talk(words[rnd.Next(words.Length)], 4.0f, true);
    }

    IEnumerator slowUpdate() {
        while (true) {
            refresh();
            yield return new WaitForSeconds(0.5f);
        }
    } 
    
    void refresh () {
        if (!isTalkAboutHealth) {
            // Health is checked first and returns after speaking, so a hunger warning due in the
            // same tick waits for the next one. A value of exactly 5 neither triggers a warning
            // nor resets it.
            if (hero.model.health < 5) {
                isTalkAboutHealth = true;
                string[] words = {"HEALTH_PHRASE_1", "HEALTH_PHRASE_2", "HEALTH_PHRASE_3", "HEALTH_PHRASE_4",
                    "HEALTH_PHRASE_5"};

                hero.talker.talk(words[rnd.Next(words.Length)], 4.0f, true);
                return;
            }
        } else {
            if (hero.model.health > 5) {
                isTalkAboutHealth = false;
            }
        }

        if (!isTalkAboutFood) {
            if (hero.model.food < 5) {
                isTalkAboutFood = true;
                string[] words = {"HUNGER_PHRASE_1", "HUNGER_PHRASE_2", "HUNGER_PHRASE_3", "HUNGER_PHRASE_4",
                    "HUNGER_PHRASE_5"};
                hero.talker.talk(words[rnd.Next(words.Length)], 4.0f, true);
            }
        } else {
            if (hero.model.food > 5) {
                isTalkAboutFood = false;
            }
        }
    }
    
    void emptyWords(System.Object sender_in) {
        // Passes only when 0 is drawn, 1 chance in 101, and only while no enemy is near.
        if (!Character.getInstance().isNearEnemy && rnd.Next(0, 101) < 1) {
            string[] words = {"MISC_PHRASE_1", "MISC_PHRASE_2", "MISC_PHRASE_3", "MISC_PHRASE_4", "MISC_PHRASE_5"};
            hero.talker.talk(words[rnd.Next(words.Length)], 4.0f, true);
        }
    }
}
