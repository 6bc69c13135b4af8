/*
 * Describes one floor of the level: its room waypoints and its lock and electricity state. Rooms
 * are children named room_<name>, and the floor's data lives in the "floors" table under the
 * record named floor_<index>. checkElectrecity shows a numbered no-electricity overlay while the
 * floor's shield is not enabled.
 */
using UnityEngine;

using System;

public class Floor : MonoBehaviour
{
    [HideInInspector]
    public int index;
	public GameObject leftWaypoint;
	public GameObject rightWaypoint;
	public GameObject centerWaypoint;
	public bool floorIsLocked = false;
	public bool isFirstFloor = false;
	public bool isSuperSecretFloor = false;
	public GameObject noElectricity = null;
	public static UnityEngine.Object noElectricityPrefab = null;

	public void configurateRoom(string roomName_in, bool isLocked_in)
    {
        transform.FindChild("room_" + roomName_in).GetComponent<AreaClick>().isLocked = isLocked_in;
    }


	/// <summary>
	/// First and super-secret floors have one waypoint child shared by all rooms; an unknown room
	/// name gives null.
	/// </summary>
	public GameObject getWaypointByRoomName(string roomName){
		if(isFirstFloor || isSuperSecretFloor)
			return transform.FindChild("waypoint").gameObject;
		GameObject waypoint = null;
		switch(roomName){
		case "room_left":
			waypoint = leftWaypoint;
			break;
		case "room_right":
			waypoint = rightWaypoint;
			break;
		case "room_center":
			waypoint = centerWaypoint;
			break;
		}
		return waypoint;
	}


	/// <summary>
	/// The listed floors keep no known-room flags. The change stays in memory until DbManager
	/// flushes.
	/// </summary>
	public void knownRoom(string roomName){
		if (name == "floor_-2" || name == "floor_-3" 
			|| name == "floor_-5" || name == "floor_-6" || name == "floor_-7")
			return;
		DbObject floor = DbManager.instance.getDataFromTable("floors", "name", "floor_" + index);
		floor.setDataValue(roomName + "_known", "True");
		DbManager.instance.save(floor);
	}

	public void checkElectrecity(UnityEngine.Object noElectricityPrefab_in = null)
	{
		// Every floor keeps the first non-null prefab passed in.
		if (noElectricityPrefab == null)
			noElectricityPrefab = noElectricityPrefab_in;
		if(this.name == "Home" || this.isFirstFloor) return;

		DbManager.instance.addEqualCriteria("name", "floor_" + index);
		// Assumes a floors record named floor_<index> exists.
		DbObject floor = (DbObject)DbManager.instance.fetch("floors")[0];
		if(floor.getDataValue("shield_enabled") != "True"){
			if(noElectricity == null){
				noElectricity = Instantiate(noElectricityPrefab) as GameObject;
				noElectricity.transform.parent = this.transform;
				noElectricity.transform.localPosition = Vector3.zero;
				// AreaObjects looks the overlay up by this name.
				noElectricity.name = "no_electricity";
				noElectricity.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>().text = index.ToString();
				noElectricity.transform.FindChild("floor_num").GetComponent<tk2dTextMesh>().Commit();
			}
		}else{

			if(noElectricity != null)
				Destroy(noElectricity.gameObject);
		}
	}
}
