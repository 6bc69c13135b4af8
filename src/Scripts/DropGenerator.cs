/*
 * Spawns loot pickups from an object the player searches and credits each item to the character.
 * getDrop takes either a random list for this object's name and floor or a single named item. It
 * creates one LootItem instance per entry under the UI and adds the item to the journal or the
 * inventory, depending on the item's storage field. The dictaphone tape drops only while an
 * unknown dictaphone record remains, and it goes into neither store. Afterwards the character may
 * comment on an empty or successful search.
 */
using UnityEngine;
using System;
using System.Collections;

public class DropGenerator : MonoBehaviour
{    
    private int floorNum=0;    
    private string dropListName=String.Empty;    
    System.Random rnd=new System.Random();
    /// <summary>
    /// Prefab shared by all generators, loaded from Resources on the first drop.
    /// </summary>
    public static UnityEngine.Object lootItemPref=null;
    public void setConfig(int floorNum_in){
        floorNum=floorNum_in;
    }
    /// <summary>
    /// An empty name drops nothing; the default "NOTHING" means the random loot list is used.
    /// </summary>
    public void getDrop(string specialDropName="NOTHING"){
        if(specialDropName==String.Empty)
            return;
        if(dropListName=="empty")
            return;
        ArrayList itemsList;
        if(specialDropName=="NOTHING")
            itemsList=RandomLootGenerator.getI.getLootForObject(this.name,floorNum);
        else
        {
            itemsList=new ArrayList();
            itemsList.Add(specialDropName);
        }
        if(lootItemPref==null)            
            lootItemPref=Resources.Load("LootItem");
        // Passed to take and raised by 0.5 for each spawned item, so three items get 0, 0.5 and
        // 1.0.
        float posCounter = 0.0f;
        int dropCounter = 0;
        tk2dSprite sprite=this.GetComponent<tk2dSprite>();
        foreach (string itemName in itemsList)
        {
            if (itemName==String.Empty)
                continue;
            // The tape drops only if addNewDictaphoneRecord could mark a record as known;
            // otherwise it is skipped and not counted.
            if(itemName == "audio_tape_2" && !addNewDictaphoneRecord()) continue;
            DbObject itemData=GameItemsDataManager.getI.getDataForItemWithName(itemName);
            GameObject lootItem = Instantiate(lootItemPref, this.transform.position, Quaternion.identity) as GameObject;
            UnityEngine.Debug.Log(itemName);
            lootItem.GetComponent<tk2dSprite>().SetSprite(itemData.getDataValue("sprite"));
            lootItem.transform.parent=GameObject.Find("UI").transform;
            lootItem.transform.localPosition=new Vector3(lootItem.transform.localPosition.x,lootItem.transform.localPosition.y,0);
            LootItem item=lootItem.GetComponent<LootItem>();
            item.isTape = itemName == "audio_tape_2";
            item.take(posCounter);
            if(sprite!=null){
                // Shifts the pickup by half the source sprite's scaled width and height.
                lootItem.transform.position = lootItem.transform.position + new Vector3(sprite.CurrentSprite.GetBounds().size.x/2*sprite.scale.x, sprite.CurrentSprite.GetBounds().size.y / 2 * sprite.scale.y,0);
            }
            lootItem.transform.position -=Vector3.forward;
            posCounter += 0.5f;
            if(itemName != "audio_tape_2") {
                if(itemData.getDataValue("storage") == "journal") {
                    Character.getInstance().model.addJournalItem(itemName);
                    item.itemName = LanguageManager.Instance.GetTextValue("JournalName: " + itemData.getDataValue("dysplay_name"));
                }
                else {
                    Character.getInstance().model.addInventoryItem(itemName, 1);
                    item.itemName = LanguageManager.Instance.GetTextValue("InventoryItemName: " + itemData.getDataValue("dysplay_name"));
                }
            }

            dropCounter++;
        }
        if (dropCounter == 0)
        {
            Character.getInstance().talker.talk("EMPTY_PHRASE");
        }
        else if (rnd.Next(0, 101) < 5)
		{
		 	string loot_talk = "LOOT_PHRASE_1";

			// Next(5) returns 0 to 4, so one of the cases always replaces the default.
			switch (rnd.Next(5))
			{
				case 0: loot_talk = "LOOT_PHRASE_1"; break;
				case 1: loot_talk = "LOOT_PHRASE_2"; break;
				case 2: loot_talk = "LOOT_PHRASE_3"; break;
				case 3: loot_talk = "LOOT_PHRASE_4"; break;
				case 4: loot_talk = "LOOT_PHRASE_5"; break;
			}

			Character.getInstance().talker.talk(loot_talk);
		}
    }

	/// <summary>
	/// Marks the first dictaphone record whose isKnown is "False" as known, in memory only; returns
	/// false when none are left.
	/// </summary>
	bool addNewDictaphoneRecord()
	{
		DbManager.instance.addEqualCriteria ("isKnown", "False");
		ArrayList records = DbManager.instance.fetch ("dictaphone");
		if (records.Count == 0)
			return false;

		DbObject record = records [0] as DbObject;
		record.setDataValue ("isKnown", "True");
		DbManager.instance.save (record);

		return true;
	}
}
