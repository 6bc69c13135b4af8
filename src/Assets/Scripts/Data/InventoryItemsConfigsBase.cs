/*
 * Builds an item's config from its game_items row: a new dictionary copied from the row's data, so
 * the added name (the identity) and display_name (from the field dysplay_name) leave the row's own
 * data untouched.
 */
using System.Collections.Generic;

public class InventoryItemsConfigsBase {
	static InventoryItemsConfigsBase mgr = new InventoryItemsConfigsBase();

	public static InventoryItemsConfigsBase getI {
		get { return mgr; }
	}

	public Dictionary<string, string> getConfigForItem(string identity) {
		DbObject item = GameItemsDataManager.getI.getDataForItemWithName(identity);
		Dictionary<string, string> config = new Dictionary<string, string>(item.data);
		config["name"] = identity;
		config["display_name"] = item.getDataValue("dysplay_name");
		return config;
	}
}
