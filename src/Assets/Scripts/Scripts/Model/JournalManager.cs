/*
 * Picks a random storyline entry that the player has not collected yet. It compares the identities
 * in the player's "journal" table with the game items whose type is "storyline". The constructor
 * stores each new object in the static field, so any later construction replaces what getI
 * returns.
 */
using UnityEngine;
using System.Collections;

public class JournalManager {
	static JournalManager mgr = new JournalManager();
	private System.Random rnd = new System.Random();
	
	//referense on instance
	public static JournalManager getI
	{
		get
		{
			if (mgr == null)
			{
				 mgr = new JournalManager();
			}
			return mgr;
		}
	
	}
	
	public JournalManager()
	{
		mgr = this;
	}
	
	/// <summary>
	/// Returns an empty string once every storyline item is already in the journal.
	/// </summary>
	public string getNextJournalItem()
	{
		ArrayList playerJournalItems = DbManager.instance.fetch("journal");
		ArrayList playerJournalItemsNamesList = new ArrayList();
		foreach(DbObject playerJournalItem in playerJournalItems)
		{
			playerJournalItemsNamesList.Add(playerJournalItem.getDataValue("identity"));
		}
		
		ArrayList gameJournalItems = GameItemsDataManager.getI.getListOfDataWithParam("type","storyline");
		ArrayList availableJournalItems = new ArrayList();
		foreach(DbObject gameJournalItem in gameJournalItems)
		{
			string itemID = gameJournalItem.getDataValue("identity");
			if(!playerJournalItemsNamesList.Contains(itemID))
			{
				availableJournalItems.Add(itemID);
			}
		}
		
		return getRandomUnknownJournalItem(availableJournalItems);
	}
	
	private string getRandomUnknownJournalItem(ArrayList availableJournalItemsNamesList)
	{
		string resultStr = string.Empty;
		if(availableJournalItemsNamesList.Count == 0)
		{
			return resultStr;
		}
		// The upper bound of rnd.Next is exclusive, so the index runs from 0 to Count-1.
		resultStr = availableJournalItemsNamesList[rnd.Next(0,availableJournalItemsNamesList.Count)].ToString();
		return resultStr;
	}
}
