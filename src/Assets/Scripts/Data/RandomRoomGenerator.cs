/*
 * Builds a random room for a mode: a background picked at random among the mode's room_backgrounds
 * rows, then objects from its room_generation places. Places whose slot is enemy take every enemy
 * given. Other places that share a slot share one roll, so each such slot yields at most one
 * object. Unique objects are added to the caller's list, which then keeps them out of any later
 * room built with the same list.
 */
using System.Collections;

public class RandomRoomGenerator_ObjectData {
	public string name;
	public string x;
	public string y;

	public RandomRoomGenerator_ObjectData(string name_in, string x_in, string y_in) {
		name = name_in;
		x = x_in;
		y = y_in;
	}
}

public class RandomRoomGenerator {
	static RandomRoomGenerator mgr = new RandomRoomGenerator();

	public static RandomRoomGenerator getI {
		get { return mgr; }
	}

	private System.Random rnd = new System.Random();

	/// <summary>
	/// 0 is left, 1 is right, any other value is center.
	/// </summary>
	public string checkRoomMode(int roomMode) {
		switch (roomMode) {
		case 0: return "left";
		case 1: return "right";
		}
		return "center";
	}

	//bg: a background of the room mode; objects: the enemies and one object (or none) per place of the room, by the places' chances
	public Hashtable generateRoom(int roomMode, ArrayList enemiesList, ArrayList uniqueVarsList, int floorNum) {
		string room = checkRoomMode(roomMode);
		Hashtable result = new Hashtable();
		ArrayList objects = new ArrayList();

		DbManager.instance.addEqualCriteria("room", room);
		ArrayList backgrounds = DbManager.instance.fetch("room_backgrounds");
		result.Add("bg", (backgrounds[rnd.Next(0, backgrounds.Count)] as DbObject).getDataValue("name"));

		DbManager.instance.addEqualCriteria("room", room);
		ArrayList places = DbManager.instance.fetch("room_generation");
		Hashtable rolls = new Hashtable();
		foreach (DbObject place in places) {
			string slot = place.getDataValue("slot");
			if (slot == "enemy") {
				// Every enemy of the list is put at this place's coordinates, so each enemy place
				// gets the whole list.
				foreach (string enemyName in enemiesList) {
					objects.Add(new RandomRoomGenerator_ObjectData(enemyName, place.getDataValue("x"), place.getDataValue("y")));
				}
				continue;
			}

			// One roll from 0 to 99 per slot; each place takes its chance from what is left.
			// Chances 30 then 50 with roll 45: the first place misses (45 >= 30) and leaves 15,
			// the second takes it (15 < 50) and leaves -35, so later places of that slot get
			// nothing.
			float roll = rolls.ContainsKey(slot) ? (float)rolls[slot] : rnd.Next(0, 100);
			float chance = float.Parse(place.getDataValue("chance"));
			rolls[slot] = roll - chance;
			if (roll < 0 || roll >= chance) {
				continue;
			}

			string name = place.getDataValue("name");
			// The slot's roll is already spent, so a place skipped here leaves its slot empty.
			if (uniqueVarsList.Contains(name)) {
				continue;
			}
			DbObject objectData = ObjectStorageDataManager.getI.getDataForItemWithName(name);
			if (objectData != null && objectData.getDataValue("unique") == "True") {
				uniqueVarsList.Add(name);
			}
			objects.Add(new RandomRoomGenerator_ObjectData(name, place.getDataValue("x"), place.getDataValue("y")));
		}

		result.Add("objects", objects);
		return result;
	}
}
