/*
 * Builds the level when the scene starts. It spawns the character, creates one floor per row of
 * the "floors" table by cloning the scene's "Floor" template, stacks the floors vertically, and
 * links their waypoints into one graph. It also applies backgrounds, lifts, floor numbers, riddle
 * covers and room objects from the database. Hidden floors are opened when the end_3 cutscene is
 * unlocked, the character is placed at its saved waypoint, and "gameDataReady" is posted.
 * Lifecycle callbacks flush the database.
 */
using UnityEngine;
using System.Collections;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// Prefabs loaded by name, reused across addRoomObject calls and reset at the end of Start.
	/// </summary>
	private Hashtable objectsPrefabsLibrary = new Hashtable();
	Object noElectricityPrefab;
    void Start()
    {
        Object CharacterPrefab = Resources.Load("Character");
        GameObject characterObj = Instantiate(CharacterPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        characterObj.name = "Character";
        characterObj.transform.parent = GameObject.Find("Character_container").transform;
		ArrayList floors = DbManager.instance.fetch("floors");
		int floorsCount = floors.Count;
		GameObject floorBody = GameObject.Find("Floor");
		// Row 0 is skipped. floorIndex = 100 - i, so i=1 builds floor 99 and i=99 builds floor 1.
		// Floors are made top-down, and each one links to floorIndex+1, which the previous pass
		// has already created and named.
		for (int i = 1; i < floorsCount; i++)
		{
			DbObject floorData = (DbObject)floors[i];
			int floorIndex = 100 - i;
			GameObject floorObj = null;
			if (floorIndex == 1)
			{
				// Floor 1 reuses the existing scene object rather than a clone.
				floorObj = GameObject.Find("first_floor");
			}
			else
			{
				floorObj = Instantiate(floorBody, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			}
			if (noElectricityPrefab == null)
			{
				noElectricityPrefab = Resources.Load("Floor/no_electricity");
			}
			// Floors are 217 units apart. i=1 gives y=18, and floor 1 (i=99) gives 235-21483 =
			// -21248.
			floorObj.transform.position = new Vector3(45, 235 - 217 * i, 0);
			floorObj.transform.parent = GameObject.Find("Level").transform;
			floorObj.name = "floor_" + floorIndex;
			floorObj.GetComponent<Floor>().index = floorIndex;
			floorObj.GetComponent<Floor>().checkElectrecity(noElectricityPrefab);
			
			GameObject prevFloorWaypoint = null;
			// Floor 99 links upward to Home. Every other floor links to "point_hall_out_down" of
			// the floor above, found by the name it was given in the previous pass.
			if (floorIndex == 99) 
			{
				prevFloorWaypoint = GameObject.Find("Home").transform.Find("waypoint_out").gameObject;
			} 
			else
			{
				int prevFloorIndex = floorIndex + 1;
				prevFloorWaypoint = GameObject.Find("floor_" + prevFloorIndex).transform.Find("other_waypoints").Find("point_hall_out_down").gameObject;
			}
			if (floorIndex == 1)
			{
				WayPoint firstFloorLastWaypoint = floorObj.transform.Find("waypoint_out").gameObject.GetComponent<WayPoint>();
				// The last slot of connectedPoints is overwritten on both sides, so the prefabs
				// must keep that slot for the inter-floor link.
				firstFloorLastWaypoint.connectedPoints.SetValue(prevFloorWaypoint, firstFloorLastWaypoint.connectedPoints.Length - 1);
				WayPoint levelFloorWaypoint = prevFloorWaypoint.GetComponent<WayPoint>();
				levelFloorWaypoint.connectedPoints.SetValue(floorObj.transform.Find("waypoint_out").gameObject, levelFloorWaypoint.connectedPoints.Length - 1);
			}
			else
			{
				WayPoint currentFloorWaypoint = floorObj.transform.Find("other_waypoints").Find("point_hall_top").GetComponent<WayPoint>();
				currentFloorWaypoint.connectedPoints.SetValue(prevFloorWaypoint, currentFloorWaypoint.connectedPoints.Length - 1);
				prevFloorWaypoint.GetComponent<WayPoint>().connectedPoints.SetValue(currentFloorWaypoint.gameObject, prevFloorWaypoint.GetComponent<WayPoint>().connectedPoints.Length - 1);
			}
			//-20 - for correct lift visibility
			floorObj.transform.position = floorObj.transform.position + new Vector3(0, 0, -20);
			//Setting up backgrounds for current ffloor.
			if (floorIndex != 1)
			{
				Transform roomLeft = floorObj.transform.Find("room_left");
				roomLeft.Find("room_background").gameObject.GetComponent<tk2dSprite>().SetSprite(floorData.getDataValue("left_background"));
				roomLeft = floorObj.transform.Find("room_right");
				roomLeft.Find("room_background").gameObject.GetComponent<tk2dSprite>().SetSprite(floorData.getDataValue("right_background"));
				
				checkLift(floorIndex, floorObj.transform);
				setFloorNumber(floorObj.transform, floorIndex);
				//Destroy riddle objects.
				if(floorData.getDataValue("left_known") == "True")
				{
					Destroy(floorObj.transform.Find("room_left").Find("unknown").gameObject);
				}
				if(floorData.getDataValue("right_known") == "True")
				{
					Destroy(floorObj.transform.Find("room_right").Find("unknown").gameObject);
				}
				if(floorData.getDataValue("center_known") == "True")
				{
					Destroy(floorObj.transform.Find("room_center").Find("unknown").gameObject);
				}
				// The criterion is added right before the fetch of room_objects, limiting it to
				// this floor's rows.
				DbManager.instance.addEqualCriteria("floor_index", floorIndex.ToString());
				ArrayList floorObjects = DbManager.instance.fetch("room_objects");
				foreach (DbObject objData in floorObjects)
				{
					addRoomObject(floorObj, objData, floorIndex, floorData);
				}
			}
			else //first floor
			{
				checkForSuperSecretEnding(floorObj);
			}
		}
		// The template is destroyed only after every clone has been made from it.
		Destroy(floorBody);
		
        GameObject characterStartWayPoint = null;
		if (Character.getInstance().model.floor_name == "Home")
		{
			characterStartWayPoint = GameObject.Find("Home").transform.Find("waypoint").gameObject;
		}
		else
		{
			// A saved floor name other than "Home" is looked up as a child of Level, so it must
			// match a name assigned above or in checkForSuperSecretEnding.
			characterStartWayPoint = GameObject.Find("Level").transform.Find(Character.getInstance().model.floor_name).GetComponent<Floor>().getWaypointByRoomName(Character.getInstance().model.room_name);
		}
        Character.getInstance().setCurrentWayPoint(characterStartWayPoint);
        Character.getInstance().transform.position = new Vector3(characterStartWayPoint.transform.position.x, characterStartWayPoint.transform.position.y, characterStartWayPoint.transform.position.z);
        // These floors exist only if checkForSuperSecretEnding activated them.
        if (Character.getInstance().model.floor_name == "floor_-5" || 
			Character.getInstance().model.floor_name == "floor_-6" || 
			Character.getInstance().model.floor_name == "floor_-7")
        {
            GameObject.Find("LevelViewer").GetComponent<LevelViewer>().levelX = -2225; //placement level before start cutscene.
        }
		NotificationCenter.getI.postNotification("gameDataReady", this);
		PerksManager.getI.startWithPerks();
		VipUpgradesManager.getI.loadCraftData();
		// Resetting the cache means later addRoomObject calls load their prefabs again.
		noElectricityPrefab = null;
		objectsPrefabsLibrary = new Hashtable();
    }
	
	private void checkForSuperSecretEnding(GameObject firstFloor)
    {
        // Contains("True") matches both "True" and "Truely", so either end_3 unlock opens the
        // hidden floors.
        DbObject end4CutsceneData = DbManager.instance.getDataFromTable("cutscenes", "name", "end_3");
        if(end4CutsceneData.getDataValue("is_unlocked").Contains("True"))
        {
            firstFloor.transform.Find("secret_door").gameObject.SetActive(true);
            Transform zeroFloor = firstFloor.transform.parent.Find("zero_floor");
            zeroFloor.gameObject.SetActive(true);
            // Each pair of points is linked in both directions at fixed slot indices that the
            // scene objects must provide.
            zeroFloor.transform.Find("waypoint_out").GetComponent<WayPoint>().connectedPoints[1] = firstFloor.transform.Find("waypoint_to_minus_one").gameObject;
            firstFloor.transform.Find("waypoint_to_minus_one").GetComponent<WayPoint>().connectedPoints[1] = zeroFloor.Find("waypoint_out").gameObject;
            // y -21465 is one floor spacing (217) below floor 1 at -21248. -21682 is two spacings
            // below, and floors further right step by about 1136 in x.
            zeroFloor.position = new Vector3(45, -21465, -20);
            // The names follow "floor_<number>" because WayPoint.findWay reads the floor number
            // from the name after its six-character prefix.
            zeroFloor.name = "floor_-2";

            Transform minusOneFloor = firstFloor.transform.parent.Find("minus_one_floor");
            minusOneFloor.gameObject.SetActive(true);
            minusOneFloor.Find("waypoint_out").GetComponent<WayPoint>().connectedPoints[1] = zeroFloor.Find("waypoint_reverse").gameObject;
            zeroFloor.Find("waypoint_reverse").GetComponent<WayPoint>().connectedPoints[2] = minusOneFloor.Find("waypoint_out").gameObject;
            minusOneFloor.position = new Vector3(45, -21682, -20);
            minusOneFloor.name = "floor_-3";

            Transform bossFloor = firstFloor.transform.parent.Find("boss_floor");
            bossFloor.gameObject.SetActive(true);
            bossFloor.position = new Vector3(1136, -21682, -20);
            minusOneFloor.Find("waypoint").GetComponent<WayPoint>().connectedPoints[1] = bossFloor.Find("left_waypoint").gameObject;
            bossFloor.name = "floor_-4";

            Transform afterBossFloor = firstFloor.transform.parent.Find("floor_after_boss");
            afterBossFloor.gameObject.SetActive(true);
            afterBossFloor.position = new Vector3(2272, -21682, -20);
            afterBossFloor.Find("waypoint").GetComponent<WayPoint>().connectedPoints[1] = bossFloor.Find("right_waypoint").gameObject;
            bossFloor.Find("right_waypoint").GetComponent<WayPoint>().connectedPoints[1] = afterBossFloor.Find("waypoint").gameObject;
            afterBossFloor.name = "floor_-5";

            Transform floorMinusSix = firstFloor.transform.parent.Find("floor_-6");
            floorMinusSix.gameObject.SetActive(true);
            floorMinusSix.position = new Vector3(2272, -21465, -20);
            floorMinusSix.Find("waypoint_reverse").GetComponent<WayPoint>().connectedPoints[2] = afterBossFloor.Find("waypoint_out").gameObject;
            afterBossFloor.Find("waypoint_out").GetComponent<WayPoint>().connectedPoints[1] = floorMinusSix.Find("waypoint_reverse").gameObject;

            Transform floorMinusSeven = firstFloor.transform.parent.Find("floor_-7");
            floorMinusSeven.gameObject.SetActive(true);
            floorMinusSeven.position = new Vector3(2272, -21248, -20);
            floorMinusSeven.Find("waypoint").GetComponent<WayPoint>().connectedPoints[0] = floorMinusSix.Find("waypoint_out").gameObject;
            floorMinusSix.Find("waypoint_out").GetComponent<WayPoint>().connectedPoints[1] = floorMinusSeven.Find("waypoint").gameObject;
        }
    }
	
	private void checkLift(int floorNum, Transform floorTransform_in)
	{
		Lift floorLift = floorTransform_in.Find("lift").GetComponent<Lift>();
		floorLift.floorNum = floorNum;
		floorLift.refresh();
	}
    
    //Arrangement a floor number on an indicator at the floor.
    private void setFloorNumber(Transform floorTransform_in, int floorNumber_in)
    {
        tk2dTextMesh indicatorMesh =  floorTransform_in.Find("hall_floor_number").GetComponent<tk2dTextMesh>();
        indicatorMesh.text = floorNumber_in.ToString();
        // Commit makes the tk2dTextMesh rebuild with the new text.
        indicatorMesh.Commit();
    }
	
	/// <summary>
	/// Object names with no entry in ObjectStorageDataManager become StaticDecor of type "decor"
	/// and get no interactive component. Otherwise the prefab, component class name and type come
	/// from that entry.
	/// </summary>
	public void addRoomObject(GameObject floorObj, DbObject objData, int needleIndex, DbObject currentFloorData = null)
	{
		string objectPrefabName = string.Empty;
		string interractiveComponentClass = string.Empty;
		string type = string.Empty;
		DbManager.instance.addEqualCriteria("name", objData.getDataValue("name"));
        ArrayList objectData = DbManager.instance.fetch("object_storage");
		DbObject itemData = ObjectStorageDataManager.getI.getDataForItemWithName(objData.getDataValue("name"));
		if(itemData == null)
		{
			objectPrefabName = "StaticDecor";
			type = "decor";
		}
		else
		{
			objectPrefabName = itemData.getDataValue("prefab");
			interractiveComponentClass = itemData.getDataValue("interactive_component");
			type = itemData.getDataValue("type");
		}
		
		if(!objectsPrefabsLibrary.ContainsKey(objectPrefabName))
		{
			objectsPrefabsLibrary.Add(objectPrefabName, Resources.Load("Object_prefabs/" + objectPrefabName));
		}
		// The object is placed under "room_<room>" and then under the child named by its type, at
		// local (x, y) parsed from the row.
		Transform roomTransform = floorObj.transform.Find("room_" + objData.getDataValue("room"));
		float objX = float.Parse(objData.getDataValue("x"));
		float objY = float.Parse(objData.getDataValue("y"));
		GameObject obj = Instantiate(objectsPrefabsLibrary[objectPrefabName] as Object, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		obj.name = objData.getDataValue("name");
		obj.transform.parent = roomTransform.Find(type);
		obj.transform.localPosition = new Vector3(objX, objY, 0);
		// These two prefabs also get the sprite named after the object, as well as the interactive
		// component below.
		if(objectPrefabName == "RoomObjectWithDrop" || objectPrefabName == "AnyInteractiveObject")
		{
			obj.GetComponent<RoomObject>().changeGraphix(obj.name);
		}
		if(objectPrefabName == "StaticDecor")
		{
			obj.GetComponent<RoomObject>().changeGraphix(obj.name);
		}
		else
		{
			obj.GetComponent<RoomObject>().interactiveComponentClass = interractiveComponentClass;
			// The component is added by its class name and then fetched through its
			// BaseInteractiveComponent base.
			obj.AddComponent(interractiveComponentClass);
			BaseInteractiveComponent interComp = obj.GetComponent<BaseInteractiveComponent>();
			bool floorIsChecked = false;
			if(currentFloorData != null)
			{
				// Reads "<room>_known", for example "left_known" for room "left".
				// Convert.ToBoolean accepts "True"/"False" and throws on other text. Without floor
				// data the room counts as known.
				floorIsChecked = System.Convert.ToBoolean(currentFloorData.getDataValue(objData.getDataValue("room") + "_known"));
			}
			else
			{
				floorIsChecked = true;
			}
			// floorNum is set before configurate so it can be read there, and again after in case
			// configurate changed it.
			interComp.floorNum = needleIndex;
			interComp.configurate(objData, floorIsChecked);
			interComp.floorNum = needleIndex;
			DropGenerator dropGenerator = obj.GetComponent<DropGenerator>();
			if(dropGenerator != null)
				dropGenerator.setConfig(needleIndex);
		}
	}
    
    void OnDestroy()
    {
        NotificationCenter.getI.flush();
        // Flushing on destroy, quit and pause writes database changes out whenever the scene or
        // app may go away.
        DbManager.instance.flush(Application.isPlaying);
    }

    private void OnApplicationQuit()
    {
        Debug.Log("application quit");
        DbManager.instance.flush(true);
        Debug.Log("end save");
    }

    private void OnApplicationPause()
    {
        DbManager.instance.flush(Application.isPlaying);
    }
}
