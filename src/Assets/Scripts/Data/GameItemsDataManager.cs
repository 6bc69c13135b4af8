/*
 * Singleton lookups into the game_items table: one row by identity, or the list of rows whose
 * given field equals a value, the criterion being added right before the fetch it narrows.
 */
using System.Collections;

public class GameItemsDataManager {
	static GameItemsDataManager mgr = new GameItemsDataManager();

	public static GameItemsDataManager getI {
		get { return mgr; }
	}

	public DbObject getDataForItemWithName(string identity) {
		return DbManager.instance.getDataFromTable("game_items", "identity", identity);
	}

	public ArrayList getListOfDataWithParam(string field, string value) {
		DbManager.instance.addEqualCriteria(field, value);
		return DbManager.instance.fetch("game_items");
	}
}
