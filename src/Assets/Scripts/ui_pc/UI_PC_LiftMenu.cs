/*
 * A lift menu that lists the floors the hero can reach, lets up and down pick one, and on "go"
 * moves the hero there at once. OnEnable rebuilds the list every time the menu opens, and select
 * keeps the index in range. ride updates the hero's waypoint, position and model, then posts
 * "liftIteration". Closing only posts "closeLiftMenu".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_PC_LiftMenu : MonoBehaviour {//put on Modal/lift_menu
	/// <summary>
	/// Home is 100 so that it sorts above every numbered floor.
	/// </summary>
	const int HOME = 100;

	List<int> floors;
	int selected;

	void Awake() {
		transform.FindChild("up").GetComponent<tk2dUIItem>().OnClick += () => select(selected - 1);
		transform.FindChild("down").GetComponent<tk2dUIItem>().OnClick += () => select(selected + 1);
		transform.FindChild("go").GetComponent<tk2dUIItem>().OnClick += ride;
		transform.FindChild("close").GetComponent<tk2dUIItem>().OnClick += close;
	}

	void OnEnable() {
		floors = new List<int>();
		foreach (DbObject floor in DbManager.instance.fetch("floors")) {
			int floorNumber = floorNum(floor.getDataValue("name"));
			// Floor 1 is never listed; every other floor is listed only where its lift is enabled.
			if (floorNumber == HOME || (floorNumber != 1 && (bool)LiftsManager.getI.checkLiftIsEnabled(floorNumber)["is_enabled"])) {
				floors.Add(floorNumber);
			}
		}
		// With the sort and the reverse, {3, 100, 2} becomes {100, 3, 2}: index 0 is the top, so
		// "up" lowers the index.
		floors.Sort();
		floors.Reverse();
		// A current floor that is not listed (floor 1) gives -1, which select clamps to 0, Home.
		select(floors.IndexOf(floorNum(Character.getInstance().model.floor_name)));
	}

	int floorNum(string floorName) {
		// "floor_12".Substring(6) gives "12".
		return floorName == "Home" ? HOME : Convert.ToInt32(floorName.Substring(6));
	}

	void select(int index) {
		selected = Mathf.Clamp(index, 0, floors.Count - 1);
		tk2dTextMesh floorTxt = transform.FindChild("floor_txt").GetComponent<tk2dTextMesh>();
		floorTxt.text = floors[selected].ToString();
		floorTxt.Commit();
	}

	void ride() {
		int targetNum = floors[selected];
		Character hero = Character.getInstance();
		// Picking the current floor only closes the menu.
		if (targetNum != floorNum(hero.model.floor_name)) {
			string floorName = targetNum == HOME ? "Home" : "floor_" + targetNum;
			GameObject waypoint = targetNum == HOME
				? GameObject.Find("Home").transform.FindChild("waypoint").gameObject
				: GameObject.Find("Level").transform.FindChild(floorName).GetComponent<Floor>().getWaypointByRoomName("room_center");
			hero.setCurrentWayPoint(waypoint);
			hero.pathfinder.targetWayPoint = waypoint;
			hero.transform.position = waypoint.transform.position;
			hero.model.floor_name = floorName;
			hero.model.room_name = targetNum == HOME ? string.Empty : "room_center";
			NotificationCenter.getI.postNotification("liftIteration", this);
		}
		close();
	}

	void close() {
		NotificationCenter.getI.postNotification("closeLiftMenu", this);
	}
}
