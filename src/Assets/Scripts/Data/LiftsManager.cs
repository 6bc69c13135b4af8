/*
 * Reports a floor's lift state from its floors row, named floor_ plus the number (floor 3 gives
 * floor_3): is_enabled when lift_enabled and shield_enabled are both the exact string True,
 * by_electricity when only lift_enabled is.
 */
using System.Collections;

public class LiftsManager {
	static LiftsManager mgr = new LiftsManager();

	public static LiftsManager getI {
		get { return mgr; }
	}

	public Hashtable checkLiftIsEnabled(int floorNum) {
		DbObject floor = DbManager.instance.getDataFromTable("floors", "name", "floor_" + floorNum);
		bool lift = floor.getDataValue("lift_enabled") == "True";
		bool power = floor.getDataValue("shield_enabled") == "True";

		Hashtable result = new Hashtable();
		result.Add("is_enabled", lift && power);
		result.Add("by_electricity", lift && !power);
		return result;
	}
}
