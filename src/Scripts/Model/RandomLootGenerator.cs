/*
 * Chooses the loot for an opened container. Containers listed in "unique_containers" first give
 * their fixed item. Then a dictaphone tape may be offered, followed by an empty-container roll
 * whose chance grows with every non-empty result. Finally, up to three items are drawn, each from
 * a category picked by self-adjusting weights and then as a weighted item of that category for the
 * floor. Tuning values are read once from the first "random_generation_loot" row, and the weights,
 * the empty multiplier and the recent-item list carry over between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomLootGenerator {
	private System.Random rnd = new System.Random();

	/// <summary>
	/// Multiplier on the empty chance E. It resets to 1 on an empty result and rises by e after
	/// every container that passes the empty roll.
	/// </summary>
	private float kE = 1f;
	private const string EMPTY_PHRASE_IDENTITY = "EMPTY_PHRASE";
	static RandomLootGenerator mgr = new RandomLootGenerator();
	
	private Hashtable _uniqueContainersData;

	private string[] categories = 
					{	"food",
						"medical", 
						"weapon",
						"material",
						"others",
						"storyline",
						"special_using"
					}; 

	private ArrayList uniqueLootList = new ArrayList(); 

	private float[] percentsForAddedLoot = {100f,75,50,25,10}; 

	private ArrayList lastAddedLoot = new ArrayList(); 

	private float E;
	
	private float e;
	
	private float[] categoriesKoeff;
	private float[] categoriesPercents;
	
	private float startUniqueCategoryPercents;
	private float currentUniqueCategoryPercents;
	private float uniqueCategoryPercentsCompensation;

	private bool isDataSynchronized;

	private Hashtable uniqueContainersData
	{
		get
		{
			if(_uniqueContainersData == null) 
			{
				loadData();
			}
			return _uniqueContainersData;
		}
	}
	
	
	private void synchronizeData()
	{
		// Runs once per instance. InvariantCulture keeps "." as the decimal separator regardless
		// of the device locale.
		if(isDataSynchronized)
		{
			return;
		}
		isDataSynchronized = true;
		DbObject genDbLoot = (DbObject)DbManager.instance.fetch("random_generation_loot")[0];
		startUniqueCategoryPercents = float.Parse(genDbLoot.getDataValue("unique_percent"), System.Globalization.CultureInfo.InvariantCulture);
		uniqueCategoryPercentsCompensation = float.Parse(genDbLoot.getDataValue("unique_compensation"), System.Globalization.CultureInfo.InvariantCulture);
		
		E = float.Parse(genDbLoot.getDataValue("empty_percent"), System.Globalization.CultureInfo.InvariantCulture);
		E = E * SavesManager.getI.currentDifficultyKoeff;
		e =  float.Parse(genDbLoot.getDataValue("empty_compensation"), System.Globalization.CultureInfo.InvariantCulture);
		e = e * SavesManager.getI.currentDifficultyKoeff;
		
		categoriesPercents =
		new float[]
		{
			float.Parse(genDbLoot.getDataValue("food_percent"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("medical_percent"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("weapon_percent"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("material_percent"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("others_percent"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("storyline_percent"), System.Globalization.CultureInfo.InvariantCulture)
		};
		
		categoriesKoeff =
		new float[]
		{
			float.Parse(genDbLoot.getDataValue("food_koeff"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("medical_koeff"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("weapon_koeff"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("material_koeff"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("others_koeff"), System.Globalization.CultureInfo.InvariantCulture),
			float.Parse(genDbLoot.getDataValue("storyline_koeff"), System.Globalization.CultureInfo.InvariantCulture)
		};
	}
	
	public RandomLootGenerator()
	{
		mgr = this;
	}

	public static RandomLootGenerator getI
	{
		get
		{
			if (mgr == null)
			{
				 mgr = new RandomLootGenerator();
			}
			return mgr;
		}
	}
	
	public ArrayList getLootForObject(string objName, int floorNum)
	{
		synchronizeData();
	
		ArrayList resultItemsList = new ArrayList();
		
		Hashtable containerData = checkContainerIsUnique(objName);
		if(containerData != null)
		{
			// The unique loot list itself becomes the result, so anything added below follows the
			// fixed item.
			resultItemsList = (ArrayList)containerData["loot"];
			if(!(bool)containerData["can_more"])
			{
				return resultItemsList;
			}
		}
		
		string dictaphoneTape = checkForDictaphoneTapes();
		if(dictaphoneTape != string.Empty)
		{
			resultItemsList.Add(dictaphoneTape);
			return resultItemsList;
		}
		
		

		// Next(1,101) gives 1 to 100, so a threshold of 10 empties on rolls 1 to 9. Example: with
		// E 10 and e 0.5, successive non-empty containers test against 10, 15, 20 and so on. The
		// empty phrase is spoken only when no unique item was found.
		if(SettingsManager.getI.passivePerk != "PASSIVE_PERK_6" && rnd.Next(1,101) < E*kE)
		{
			if(resultItemsList.Count == 0)
			{
				Character.getInstance().talker.talk(EMPTY_PHRASE_IDENTITY,4f,true);
			}
			kE = 1;
			return resultItemsList;
		}
		
		kE += e;

		for(int i = randomNumOfLootItems(); i > 0; i--)
		{
			int rndCategory = randomCategory();
			
			string lootName;
			// Category 6 is only chosen while uniqueLootList has entries, and the oldest queued
			// entry is taken.
			if(rndCategory == 6)
			{
				lootName = getUniqueLoot();
			}
			else
			{
				lootName = getRandomLootName(rndCategory,floorNum,objName);
				
				if(lootName.Contains("piece_of_photo"))
				{
					checkForManiacCraftRecipe(lootName);
				}
			}

			if(lootName != string.Empty)
			{	
				resultItemsList.Add(lootName);
			}
		}

		
		return resultItemsList;
		
	}

	private void checkForManiacCraftRecipe(string lootName)
	{
		// Each check passes when that piece is the one just found or is already in
		// character_inventory. Only when all four pass is the maniac_photo recipe marked known.
		if(lootName != "piece_of_photo_1" && DbManager.instance.getDataFromTable("character_inventory","identity","piece_of_photo_1") == null)
		{
			return;
		}

		if(lootName != "piece_of_photo_2" && DbManager.instance.getDataFromTable("character_inventory","identity","piece_of_photo_2") == null)
		{
			return;
		}

		if(lootName != "piece_of_photo_3" && DbManager.instance.getDataFromTable("character_inventory","identity","piece_of_photo_3") == null)
		{
			return;
		}

		if(lootName != "piece_of_photo_4" && DbManager.instance.getDataFromTable("character_inventory","identity","piece_of_photo_4") == null)
		{
			return;
		}

		DbObject dbCraft = DbManager.instance.getDataFromTable("craft","result_identity","maniac_photo");
		dbCraft.setDataValue("is_known","True");
		DbManager.instance.save(dbCraft);

	}

	private int randomNumOfLootItems()
	{
		int result = 1;
		// Next(0,101) gives 0 to 100, so a second item comes 15 times in 101, and a third, only
		// after a second, 2 times in 101.
		bool two = rnd.Next(0,101) < 15;
		if(two)
		{
			result ++;
			
			bool three = rnd.Next(0,101) < 2;
			if(three)
			{
				result ++;
			}
		}
		
		return result;
	}
	
	private string getRandomLootName(int numOfCategory, int floorNum,string objName)
	{
		string result = string.Empty;
		
		// Index 5 is storyline: the next unknown journal item, possibly an empty string that the
		// caller skips.
		if(numOfCategory == 5)
		{
			result = JournalManager.getI.getNextJournalItem();
			return result;
		}
		
		string categoryName = RandomGenerationAssistant.getI.categoryNameByFloorID(floorNum);
		DbObject tempDbItem = RandomGenerationAssistant.getI.getRandomItemFromCategory(categories[numOfCategory],categoryName);
		result = tempDbItem.getDataValue("name");
		
		// A size mismatch, or a rejected repeat below, draws again recursively.
		if(!RandomGenerationAssistant.getI.checkItemSizeForContainer(result,objName))
		{
			return getRandomLootName(numOfCategory,floorNum,objName);
		}
		
		// In a full list the newest entry has index 4 and uses percentsForAddedLoot[0] = 100,
		// while the oldest, at index 0, uses 10. In a list of two, the newest has index 1 and uses
		// 25.
		if(lastAddedLoot.Contains(result) && rnd.Next(0,101) < percentsForAddedLoot[4 - lastAddedLoot.IndexOf(result)])
		{
			return getRandomLootName(numOfCategory,floorNum,objName);
		}
		
		lastAddedLoot.Add(result);
		// Keeps at most five recent names by dropping the oldest once a sixth is added.
		if(lastAddedLoot.Count == 6)
		{
			lastAddedLoot.RemoveAt(0);
		}
		
		return result;
	}
	
	
	private Hashtable checkContainerIsUnique(string objName)
	{
		Hashtable result = null;
		if(uniqueContainersData[objName] != null)
		{
			DbObject containerData = (DbObject)uniqueContainersData[objName];
			result = new Hashtable();
			result.Add("loot",new ArrayList());
			result.Add("can_more",System.Convert.ToBoolean( containerData.getDataValue("can_more") ) );


			string lootName = string.Empty;
			// A can_empty of "False" always gives the configured loot. "any_storyline" is replaced
			// by the next unknown journal item, and EXPERIMENT_NOTE_1 is dropped if the journal
			// already has it. Otherwise Next(1,10) gives 1 to 9, so the loot appears on 6 to 9
			// (four times in nine), or always with PASSIVE_PERK_6. A miss speaks the empty phrase
			// and resets kE.
			if(containerData.getDataValue("can_empty") == false.ToString()) //false
			{
				lootName = containerData.getDataValue("loot");
				if(lootName == "any_storyline")
				{
					lootName = JournalManager.getI.getNextJournalItem();
				}

				if(lootName == "EXPERIMENT_NOTE_1" && Character.getInstance().model.checkJournalContainsItem("EXPERIMENT_NOTE_1") != -1)
				{
					lootName = string.Empty;
				}
			}
			else if(rnd.Next(1,10) > 5 || SettingsManager.getI.passivePerk == "PASSIVE_PERK_6")
			{
				lootName = containerData.getDataValue("loot");
			}
			else
			{
				Character.getInstance().talker.talk(EMPTY_PHRASE_IDENTITY,4f,true);
				kE = 1;
			}
			if(lootName != string.Empty)
			{
				// Journal-stored items other than EXPERIMENT_NOTE_1 are swapped for a random
				// unknown journal entry.
				if(GameItemsDataManager.getI.getDataForItemWithName(lootName).getDataValue("storage") == "journal" && lootName != "EXPERIMENT_NOTE_1")
				{
					lootName = JournalManager.getI.getNextJournalItem();
				}
				((ArrayList)result["loot"]).Add(lootName);
			}


		}
		
		return result;
	}
	
	private int randomCategory()
	{
		// Without any weapon in the inventory, every item comes from category 2, weapon.
		if(!checkCharacterInventoryForWeapons())
		{
			return 2;
		}

		int randCategory = rnd.Next(0,101);
		int resultCategory = 0;
		
		// The unique share takes the top of the 0 to 100 roll, and the other percents are scaled
		// by (1 - share/100) to fill the rest. If the roll passes every running sum, category 0
		// remains.
		if(checkIsUniqueCategory(randCategory))
		{
			resultCategory = categories.Length-1;
			return resultCategory;
		}
		
		float currentPercents = 0;
		for(int i = 0; i < categoriesPercents.Length; i++)
		{
			currentPercents += categoriesPercents[i] * (1-currentUniqueCategoryPercents/100);
			if(randCategory <= currentPercents)
			{
				resultCategory = i;
				break;
			}
		}
		
		// The chosen category's percent is multiplied by its own koeff, and every other category
		// gains the chosen one's old percent times its own koeff. Example: food 30 with koeff 0.5
		// is picked and medical is 20 with koeff 0.2. Food becomes 15 and medical becomes 26.
		float tempKoeff = categoriesPercents[resultCategory];
		categoriesPercents[resultCategory] = categoriesPercents[resultCategory]*categoriesKoeff[resultCategory];
		for(int i = 0; i < categoriesPercents.Length; i++)
		{
			if(i != resultCategory)
			{
				categoriesPercents[i] += tempKoeff*categoriesKoeff[i];
			}
		}
		
		
		return resultCategory;
	}

	private bool checkCharacterInventoryForWeapons()
	{
		ArrayList charInventory = Character.getInstance().model.getInventory();
		bool containWep = false;
		foreach(DbObject item in charInventory)
		{
			Dictionary<string, string> config = InventoryItemsConfigsBase.getI.getConfigForItem(item.getDataValue("identity"));

			if(config["type"] == "weapon")
			{
				containWep = true;
				break;
			}
		}
		return containWep;
	}

	private bool checkIsUniqueCategory(float randomCategoryPercent)
	{
		bool result = false;

		if(uniqueLootList.Count != 0)
		{
			// The unique share starts at its configured value while the queue is non-empty and
			// rises by the compensation after each miss. It stays unchanged after a hit and resets
			// to zero when the queue is empty.
			if(currentUniqueCategoryPercents == 0f)
			{
				currentUniqueCategoryPercents = startUniqueCategoryPercents;
			}
			if(randomCategoryPercent > 100f - currentUniqueCategoryPercents)
			{
				result = true;
			}
			else
			{
				currentUniqueCategoryPercents += uniqueCategoryPercentsCompensation;
			}
		}
		else
		{
			currentUniqueCategoryPercents = 0f;
		}
		return result;
	}
	
	private string getUniqueLoot()
	{
		string result = uniqueLootList[0].ToString();
		uniqueLootList.RemoveAt(0);
		
		return result;
	}
	
	private string checkForDictaphoneTapes()
	{
		string result = string.Empty;

		// "Home" counts as floor 99. Otherwise a six-character prefix such as "floor_" is skipped
		// and the rest is parsed as the floor number.
		int floorNum = Character.getInstance().model.floor_name == "Home" ? 99 : System.Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6));

		// Example: floor 75 gives (100-75)/10 = 2, so ROOF_ENDING_NOTE_1 and _2 are checked, and
		// floors 91 and above check none. The first unknown note ends the search and gives
		// audio_tape_2 on a roll below 30.
		int endingCounter = (100 - floorNum)/10;

		for(int i = 1; i < endingCounter+1; i++)
		{
			DbObject dbTape = DbManager.instance.getDataFromTable("dictaphone", "name", "ROOF_ENDING_NOTE_" + i);
			if(dbTape.getDataValue("isKnown") == false.ToString())
			{
				if(rnd.Next(0,101) < 30 )
				{
					result = "audio_tape_2";
				}
				break;
			}
		}

		return result;
	}

	private void loadData()
	{
		ArrayList uniqueContainers = DbManager.instance.fetch("unique_containers"); 
		_uniqueContainersData = new Hashtable();
		foreach(DbObject tempDbItem in uniqueContainers)
		{
			// Hashtable.Add throws if two rows share the same name.
			uniqueContainersData.Add(tempDbItem.getDataValue("name"),tempDbItem);
		}
	}
}
