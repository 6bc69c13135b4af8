/*
 * Handles clicks and hover on one room of a floor and decides whether the character may walk
 * there. OnMouseUp lets Home and first-floor rooms through, asks for lock checks around the
 * character's floor, then blocks entry for an enemy lock or a door lock; otherwise it posts
 * "areaClicked" for the room. Locked rooms report through "clickedLockedRoom" and
 * onRoomClicked_evnt, and the character is stopped at the room centre. checkByPathfinder applies
 * the door-lock rules while a path is followed. Floor numbers are read from names of the form
 * floor_N.
 */
using Pathfinding;
using Holoville.HOTween;

using System;
using UnityEngine;

public class AreaClick : MonoBehaviour 
{
	public event Action<AreaClick> onRoomClicked_evnt;
    
	public bool isLocked = false; 
	private bool isLockedByEnemy = false;

	public bool IsLockedByEnemy 
	{
		get {
			return isLockedByEnemy;
		}

		set {
			isLockedByEnemy = value;
		}
	}

	/// <summary>
	/// Floor number of the blocking enemy; checkForMonsterLock compares it with the character's
	/// floor.
	/// </summary>
	public int enemyFloorNum = -1;

	/// <summary>
	/// Phrase key for the latest refusal, set before "clickedLockedRoom" is posted.
	/// </summary>
	public string problem = null;

	public tk2dUIItem hoverDetector;

	public tk2dSprite inactiveLayer;

	public tk2dSprite unknownLayer;

	/// <summary>
	/// Phrase used for door locks; set by changeLocked.
	/// </summary>
	string talkingTextOnLocked;

	private Character _character;

	private Character character
	{
		get {
			if(_character == null) {
				_character = Character.getInstance ();
			}
			return _character; }
	}

	void Awake()
	{
		hoverDetector.OnHoverOver += onHoverOver;
		hoverDetector.OnHoverOut += onHoverOut;
	}

	/// <summary>
	/// A room that is still unknown shows a hover child; otherwise the darkening layer becomes more
	/// transparent while hovered.
	/// </summary>
	void onHoverOver()
	{
		if(unknownLayer != null && unknownLayer.gameObject.activeInHierarchy) {
			unknownLayer.transform.FindChild("hover").gameObject.SetActive(true);
		} else {
			inactiveLayer.color = new Color(255f, 255f, 255f, 0.3f);
		}
	}

	void onHoverOut()
	{
		if(unknownLayer != null && unknownLayer.gameObject.activeInHierarchy) {
			unknownLayer.transform.FindChild("hover").gameObject.SetActive(false);
		} else {
			// 130/255 is an alpha of about 0.51.
			inactiveLayer.color = new Color(255f, 255f, 255f, 130/255.0f);
		}
	}

	//called by move directly
	public void checkByPathfinder()
	{
		// Only a locked room needs handling. The lock is enforced when the character's current
		// waypoint is this floor's centre waypoint, or a waypoint outside any room; otherwise the
		// room is posted as clicked.
		if (isLocked == true)
		{
			problem = talkingTextOnLocked;

			if (character.pathfinder.currentWayPoint == transform.parent.FindChild("room_center").FindChild("waypoint").gameObject
			    || (character.pathfinder.currentWayPoint.name != "waypoint" 
			    && !character.pathfinder.currentWayPoint.transform.parent.name.Contains("room")))
			{
				if (onRoomClicked_evnt != null)
				{
					onRoomClicked_evnt(this);
				}

				if (problem == "MONSTER_STOPPER_PHRASE")
				{
					// Applies only when this room's floor number is at least the character's; for
					// example, a room on floor_5 with the character on floor_3 gives 5 >= 3.
					if (System.Convert.ToInt32(transform.parent.name.Substring(6)) >= System.Convert.ToInt32(character.model.floor_name.Substring(6)))
					{
						NotificationCenter.getI.postNotification ("clickedLockedRoom", this);
						if (character.pathfinder.isMoving) {
							NotificationCenter.getI.postNotification ("areaClicked", transform.parent.FindChild ("room_center").gameObject);
						}
						
						character.onMovingEnded(null);
					}
				}
				else if (isLocked)
				{
					character.isMovingDelayNow = false;
					NotificationCenter.getI.postNotification("clickedLockedRoom", this);
					// OnMovingEnded runs once on the next room change and then unsubscribes
					// itself.
					character.pathfinder.OnChangedRoomEventHandler += OnMovingEnded;
					if (character.pathfinder.isMoving) {
						NotificationCenter.getI.postNotification("areaClicked", transform.parent.FindChild("room_center").gameObject);
					}
					character.model.room_name = "room_center";
					character.onMovingEnded(null);
				}

			}
			else
			{
				NotificationCenter.getI.postNotification("areaClicked", gameObject);
			}
		}
	}

	/// <summary>
	/// Snaps the pathfinder to its target waypoint and drops the rest of the path.
	/// </summary>
	void OnMovingEnded()
	{
		character.pathfinder.OnChangedRoomEventHandler -= OnMovingEnded;
		character.pathfinder.currentWayPoint = character.pathfinder.targetWayPoint;
		character.pathfinder.movingPath.Clear();
	}

    void OnMouseUp()
    {       
		// Room clicks are ignored while the LevelViewer collider is enabled.
		if (GameObject.Find ("LevelViewer").collider.enabled)
        {
            return;
		}

		Floor floor = GetComponent<Floor>();

		if (name == "Home" || (floor != null && floor.isFirstFloor))
		{
			NotificationCenter.getI.postNotification("areaClicked", gameObject);
			return;
		}

		string curFloor = character.model.floor_name;

		// It was added not to check this floors
		if (curFloor != "Home" && curFloor != "floor_1" && curFloor != "floor_-2" && curFloor != "floor_-3" && curFloor != "floor_-5" && curFloor != "floor_-6" && curFloor != "floor_-7" )
		{
			// The room's grandparent holds the floors, so the character's floor is found there and
			// its centre is sent for a lock check.
			Transform floorTransform = gameObject.transform.parent.parent.FindChild(character.model.floor_name);

			if (floorTransform != null)
			{
				Transform centerTransform = floorTransform.FindChild("room_center");

				if (centerTransform != null)
				{
					GameObject centerGameObject = centerTransform.gameObject;
					
					NotificationCenter.getI.postNotification ("checkRoomsAroundForLock", centerGameObject);
				}
			} 
		} 

		// An enemy lock applies only while the character stands in a centre room.
		if (IsLockedByEnemy && Character.getInstance().model.room_name.Contains("center") && checkForMonsterLock())
		{
			problem = "MONSTER_STOPPER_PHRASE";

			NotificationCenter.getI.postNotification("clickedLockedRoom", this);
			
			return;
		}

		// A door lock applies only when the character is at the centre of this room's floor;
		// otherwise a lock check and the click are posted for this room.
		if (isLocked == true && character.model.floor_name == transform.parent.name.ToString() && character.model.room_name == "room_center")
		{
			problem = talkingTextOnLocked;

			if (character.pathfinder.currentWayPoint == transform.parent.FindChild("room_center").FindChild("waypoint").gameObject
			    || (character.pathfinder.currentWayPoint.name != "waypoint" 
			    && !character.pathfinder.currentWayPoint.transform.parent.name.Contains("room")))
			{
				if (onRoomClicked_evnt != null)
				{
					onRoomClicked_evnt (this);
				}

				if (isLocked)
				{
					NotificationCenter.getI.postNotification ("clickedLockedRoom", this);

					if (character.pathfinder.isMoving)
					{
						NotificationCenter.getI.postNotification ("areaClicked", transform.parent.FindChild ("room_center").gameObject);
					}

					character.onMovingEnded (null);
				}
			}
			else
			{
				NotificationCenter.getI.postNotification("areaClicked", gameObject);
			}
		} 
		else
		{
			//Check for lock from show clothes case
			NotificationCenter.getI.postNotification ("checkRoomsAroundForLock", gameObject);
			NotificationCenter.getI.postNotification ("areaClicked", gameObject);
		} 
	}

	/// <summary>
	/// Home always counts as locked. Elsewhere the enemy's floor must be at most the character's;
	/// for example, enemyFloorNum 5 with the character on floor_7 gives true.
	/// </summary>
	private bool checkForMonsterLock()
	{
		if (character.model.floor_name == "Home")
		{
			return true;
		}

		bool isLockedByMonster = false;

		if (this.enemyFloorNum <= System.Convert.ToInt32(character.model.floor_name.Substring(6))) {
			isLockedByMonster = true;
		}


		return isLockedByMonster;
	}



	/// <summary>
	/// Substring(5) drops "room_", so room_left passes "left", and Floor sets isLocked on the
	/// AreaClick of room_left.
	/// </summary>
	public void changeLocked (bool isLocked_in, string talkingText_in = "DOOR_LOCKED_PHRASE")
	{
		talkingTextOnLocked = talkingText_in;
		this.isLocked = isLocked_in;
		transform.parent.GetComponent<Floor> ().configurateRoom (this.gameObject.name.Substring (5), isLocked);
	}
}
