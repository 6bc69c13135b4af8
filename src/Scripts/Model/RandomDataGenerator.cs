/*
 * Builds a new building as a Unity coroutine, one floor per frame from floor 99 downwards, and
 * writes "floors" and "room_objects" records through DbManager. On every floor except floor 1, it
 * asks the enemy generator about each of the three rooms (modes 0, 1, 2), generates the rooms and
 * stores their objects. On floors divisible by five, the center room holds only an electricity
 * shield. A shared counter cuts shield power on floors after a crashed shield. Listeners are
 * notified after each floor and once at the end.
 */
using System;
using UnityEngine;
using System.Collections;

public class RandomDataGenerator : MonoBehaviour 
{
	private static RandomDataGenerator _instance = null;
	
	//events
	public event Action<int> onFloorGenerated_evnt;
	public event Action<RandomDataGenerator> onAllGenerated_evnt;

	//props
	public static RandomDataGenerator instance 
	{
		get 
		{
			if(_instance == null)
			{
				GameObject go = new GameObject();
				_instance = go.AddComponent<RandomDataGenerator>();
				go.name = "RandomDataGenerator";
			}
			return _instance;
		}
	}

	private System.Random rnd = new System.Random();

	private ArrayList uniqueVarsList;


	private int electrecityCrashedCounter = 0;


	//generation
	public void generateData(int numOfFloors = 99)
	{
		// The coroutine is started by name, so dataGeneration must keep its name, and the count
		// arrives boxed as an object.
		StartCoroutine("dataGeneration",numOfFloors);
	}

	private IEnumerator dataGeneration (object value)
	{
		uniqueVarsList = new ArrayList();
		int numOfFloors = (int)value;
		//generate for each floor from 99 to 1
		for(int i = 0; i < numOfFloors; i++)
		{
			// With the default 99 floors, i = 0..98 maps to floors 99 down to 1. A count of 10
			// produces only floors 99 to 90.
			int floorNum = 99 - i;

			Hashtable leftRoomData = null;
			Hashtable rightRoomData = null;
			Hashtable centerRoomData = null;

			if(floorNum != 1)
			{
				//left room
				ArrayList enemiesList = RandomEnemiesGenerator.getI.getEnemiesForRoom(floorNum,0);
				leftRoomData = RandomRoomGenerator.getI.generateRoom(0,enemiesList,uniqueVarsList,floorNum);
				addRoomObjects(floorNum,0,leftRoomData);
				
				//right room				
				enemiesList = RandomEnemiesGenerator.getI.getEnemiesForRoom(floorNum,1);
				rightRoomData = RandomRoomGenerator.getI.generateRoom(1,enemiesList,uniqueVarsList,floorNum);
				addRoomObjects(floorNum,1,rightRoomData);				
				
				//center room				
				enemiesList = RandomEnemiesGenerator.getI.getEnemiesForRoom(floorNum,2);
				centerRoomData = RandomRoomGenerator.getI.generateRoom(2,enemiesList,uniqueVarsList,floorNum);
				// The center room is generated on every floor, but on shield floors its objects
				// are not stored; the shield record stands in their place.
				if(!checkForElectricityShield(floorNum))
				{
					addRoomObjects(floorNum,2,centerRoomData);				
				}
			}
			
			
			//create floor
			DbObject newFloor = createFloor(floorNum);
			if(floorNum != 1)
			{
				newFloor.setDataValue("left_background",leftRoomData["bg"].ToString());
				newFloor.setDataValue("right_background",rightRoomData["bg"].ToString());
				
				newFloor.setDataValue("left_known","False");
				newFloor.setDataValue("right_known","False");
				newFloor.setDataValue("center_known","False");
			}

			DbManager.instance.save(newFloor);

			if(onFloorGenerated_evnt != null)
			{
				// The event receives the loop index, not the floor number.
				onFloorGenerated_evnt(i);
			}
			yield return Time.deltaTime;
		}
		
		if(onAllGenerated_evnt != null)
		{
			onAllGenerated_evnt(this);
		}
	}
	
	private DbObject createFloor(int floorNum)
	{
		DbObject tempDbItem = new DbObject("floors");
		tempDbItem.setDataValue("name","floor_"+floorNum);
		tempDbItem.setDataValue("lift_enabled",checkIsLiftBroken(floorNum));
		// Example: a crash on floor 95 sets the counter to 5 before createFloor(95) runs. Floors
		// 95, 94, 93, 92 and 91 then get "False", and floor 90 starts at zero unless its own
		// shield crashes.
		if(electrecityCrashedCounter == 0)
		{
			tempDbItem.setDataValue("shield_enabled","True");
		}
		else
		{
			tempDbItem.setDataValue("shield_enabled","False");
			electrecityCrashedCounter--;
			if(electrecityCrashedCounter < 0 )
			{
				electrecityCrashedCounter = 0;
			}
		}
		DbManager.instance.insert(tempDbItem,true);
		return tempDbItem;
	}
	
	private void addRoomObjects(int floorNum,int roomMode,Hashtable roomData)
	{
		ArrayList objects = roomData["objects"] as ArrayList;
		foreach(RandomRoomGenerator_ObjectData objData in objects)
		{
			DbObject tempDbItem = new DbObject("room_objects");
			tempDbItem.setDataValue("floor_index",floorNum.ToString());
			tempDbItem.setDataValue("room",RandomRoomGenerator.getI.checkRoomMode(roomMode));
			tempDbItem.setDataValue("x",objData.x);
			tempDbItem.setDataValue("y",objData.y);
			tempDbItem.setDataValue("name",objData.name);
			
			DbObject objectData = ObjectStorageDataManager.getI.getDataForItemWithName(objData.name);
			if(objectData != null)
			{
				tempDbItem.setDataValue("state",objectData.getDataValue("base_state"));
			}
			
			DbManager.instance.insert(tempDbItem,true);
		}
	}
	
	private bool checkForElectricityShield(int floorNum)
	{
		if(floorNum%5 == 0)
		{
			DbObject tempDbItem = new DbObject("room_objects");
			tempDbItem.setDataValue("floor_index",floorNum.ToString());
			tempDbItem.setDataValue("room","center");
			tempDbItem.setDataValue("x",125);
			tempDbItem.setDataValue("y",25);
			tempDbItem.setDataValue("name","electricity_shield");
			// Next(0,101) yields 0 to 100, so at 100 percent only a roll of 100 keeps the shield
			// working.
			if(rnd.Next(0,101) < electricityShieldCrashedPercent)
			{
				tempDbItem.setDataValue("state","not_used");
				electrecityCrashedCounter = 5;
			}
			else
			{
				tempDbItem.setDataValue("state","used");
			}
			DbManager.instance.insert(tempDbItem,true);
			return true;
		}
		return false;
	}
	
	private float electricityShieldCrashedPercent = 100f;
	
	
	private string checkIsLiftBroken(int floorNum)
	{
		// A roll below brokenLiftsPercent stores "False" in lift_enabled. Floors 99 and 1 are
		// forced to "False" afterwards.
		string result = (rnd.Next(0,101) < brokenLiftsPercent)?"False":"True";
		
		if(floorNum == 99 || floorNum == 1)
		{
			result = "False";
		}
		
		return result;
	}
	
	private float brokenLiftsPercent = 50f;
}
