/*
 * Holds shared lookups for random generation. It loads the category weight tables on first use and
 * maps a floor to its category name. It also draws a weighted random row from a table for that
 * category and checks whether an item size fits a container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomGenerationAssistant {
	static RandomGenerationAssistant mgr = new RandomGenerationAssistant();
	
	public static RandomGenerationAssistant getI
	{
		get
		{
			if (mgr == null)
			{
				 mgr = new RandomGenerationAssistant();
			}
			return mgr;
		}
	}
	
	private System.Random rnd = new System.Random();

	private Hashtable _data;

	private Hashtable data
	{
		get
		{
			if(_data == null)
			{
				loadData();
			}
			return _data;
		}
	}

	private ArrayList _categoriesDataList;

	public ArrayList categoriesDataList
	{
		get
		{
			if(_categoriesDataList == null)
			{
				loadData();
			}
			return _categoriesDataList;
		}
	}


	public string getRandomGenerationVar(string varName)
	{
		// Returns an empty string when no row has that name.
		DbObject dbData = DbManager.instance.getDataFromTable("random_generation_vars","name",varName);
		if(dbData != null)
		{
			return dbData.getDataValue("value");
		}
		return string.Empty;
	}


	public DbObject getRandomItemFromCategory(string tableName, string categoryName)
	{
		ArrayList categoryItems = (ArrayList)data[tableName];

		// The roll runs from 0.1 to 100.0 in steps of 0.1 and is compared with the running sum of
		// the row weights in the categoryName column. Example: with weights 30, 0 and 50, a roll
		// of 42.5 skips the zero row and stops at the third row, where the sum reaches 80. If the
		// sum never reaches the roll, the last row of the table is returned.
		float rndNum = (float)rnd.Next(1,1001)/10;
		float resultProc = 0;
		DbObject tempDbItem = null;

		for(int j = 0; j < categoryItems.Count; j++)
		{
			tempDbItem = categoryItems[j] as DbObject;

			if(float.Parse(tempDbItem.getDataValue(categoryName)) == 0)
			{
				continue;
			}
			resultProc += float.Parse(tempDbItem.getDataValue(categoryName));

			if(rndNum <= resultProc)
			{
				break;
			}
		}

		// A vip_card already held, or a photo piece that is already held or made redundant by
		// maniac_photo, triggers a fresh draw.
		if(tempDbItem.getDataValue("name") == "vip_card" && Character.getInstance().model.checkInventoryContainsItem("vip_card") != -1)
		{
			tempDbItem = getRandomItemFromCategory(tableName,categoryName);
		}

		if(tempDbItem.getDataValue("name").Contains("piece_of_photo"))
		{
			if(Character.getInstance().model.checkInventoryContainsItem(tempDbItem.getDataValue("name")) != -1 || Character.getInstance().model.checkInventoryContainsItem("maniac_photo") != -1)
			{
				tempDbItem = getRandomItemFromCategory(tableName,categoryName);
			}
		}

		return tempDbItem;
	}
	
	
	public bool checkItemSizeForContainer(string itemName, string containerName)
	{
		bool result = true;
		
		Dictionary<string,string> itemData = InventoryItemsConfigsBase.getI.getConfigForItem(itemName);
		string itemSize = itemData["size"];
		
		DbObject containerDbData = ObjectStorageDataManager.getI.getDataForItemWithName(containerName);
		
		string acceptedItemSize = containerDbData.getDataValue("loot");
		
		// "s" fits any container, "m" fits all containers except "s", and "b" fits only "b"
		// containers. Any other size is accepted.
		switch(itemSize)
		{
		case "s": 
			break;
		case "m":
			if(acceptedItemSize ==  "s")
			{
				result = false;
			}
			break;
		case "b":
			if(acceptedItemSize != "b")
			{
				result = false;
			}
			break;
		}
		
		return result;
	}

	
	public string categoryNameByFloorID(int floorNum)
	{
		string result = string.Empty;
		foreach(DbObject tempDbItem in categoriesDataList)
		{
			// A row matches when floorNum lies between its "to" and "from" values inclusive. If
			// several rows match, the last one wins; if none match, the result is an empty string.
			if(System.Convert.ToInt32(tempDbItem.getDataValue("from")) >= floorNum && System.Convert.ToInt32(tempDbItem.getDataValue("to")) <= floorNum)
			{
				result = tempDbItem.getDataValue("name_of_category");
			}
		}
		return result;
	}
	
	
	private void loadData()
	{

		// _data is assigned before the Add calls, so the data getter they go through does not call
		// loadData again.
		_data = new Hashtable();
		data.Add("items",DbManager.instance.fetch("items_in_categories"));
		data.Add("enemies",DbManager.instance.fetch("enemies_in_categories"));
		data.Add("weapon",DbManager.instance.fetch("weapon_in_categories"));
		data.Add("food",DbManager.instance.fetch("food_in_categories"));
		data.Add("medical",DbManager.instance.fetch("medical_in_categories"));
		data.Add("material",DbManager.instance.fetch("material_in_categories"));
		data.Add("others",DbManager.instance.fetch("others_in_categories"));
		_categoriesDataList = DbManager.instance.fetch("categories");
	}
}
