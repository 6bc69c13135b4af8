/*
 * Moves a game object along a chain of WayPoint objects toward a target waypoint, one frame at a
 * time in a coroutine. findPath takes the target from an area's "waypoint" child or a given
 * waypoint, derives start and end floor numbers from the scene hierarchy, asks the current
 * WayPoint for a route and starts moving. If called mid-move, it first inserts a temporary
 * waypoint at the current position. While moving, listeners hear about flip, vertical direction,
 * floor and room changes and arrival, and movement stops early in a room_center whose first enemy
 * is alive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Daedalic.Dbtool.Client.Util;
using Daedalic.Dbtool.Client;

public class Pathfinder : MonoBehaviour
{
    /// <summary>
    /// The waypoint last reached, or a temporary one while re-routing; it becomes the target when
    /// moving ends.
    /// </summary>
    public GameObject currentWayPoint;
    public GameObject targetWayPoint;
    /// <summary>
    /// The waypoint being walked toward; findPath links a temporary waypoint between it and
    /// currentWayPoint.
    /// </summary>
    private GameObject nextPoint;
    public System.Object _currentArea;

    /// <summary>
    /// Route returned by findPath, walked from index 0 by moving.
    /// </summary>
    public ArrayList movingPath = new ArrayList();

    public event Action<bool> checkFlipX;
    public event Action<int> checkYDirection;
    public event Action<Dictionary<string, string>> checkFloorAndWaypoint;
    public event Action<Pathfinder> onMovingEnded;
	event Action onChangedRoom;
	/// <summary>
	/// Adding removes the handler first, so a handler is subscribed at most once and fires once per
	/// room change.
	/// </summary>
	public event Action OnChangedRoomEventHandler
	{
		add
		{
			onChangedRoom-=value;
			onChangedRoom+=value;
		}
		remove
		{
			onChangedRoom-=value;
		}
	}

    public System.Object currentArea
    {
        get
        {
            return _currentArea;
        }
        set
        {
            _currentArea = value;
        }
    }

    public bool isMoving = false;
    public float moveSpeed;

    /** Find path to Area with inArea GameObject or to prefered waypoint with targetWaypointPreSet */
    public bool findPath(System.Object inArea = null, GameObject targetWaypointPreSet = null)
    {
        if(inArea != null)
        {
            GameObject inAreaGObj = inArea as GameObject;
            //check if is test object exist
            if(inAreaGObj == null)
            {
                return false;
            }
            //check if inArea and actual targetWaypoint are not the same
            if(targetWayPoint != null && inAreaGObj != null)
            {
                if(targetWayPoint == inAreaGObj.transform.FindChild("waypoint").gameObject)
                {
                    return false;
                }
                else
                {
                    if(isMoving)//if so - stop moving
                    {
                        StopCoroutine("moving");
                    }
                }
            }
            targetWayPoint = inAreaGObj.transform.FindChild("waypoint").gameObject;//find the waypoint
        }
        else
        {
            if(isMoving)
            {
                StopCoroutine("moving");
            }
            targetWayPoint = targetWaypointPreSet;
        }

        GameObject tempCurrentWayPoint = currentWayPoint;
        GameObject tempWayPoint = new GameObject("temp_waypoint");
        // The tag depends on whether this object is named "Character", so removeTempWaypoints
        // destroys only temporary waypoints of the same kind of mover.
        tempWayPoint.tag = this.name == "Character" ? "temp_waypoint_character" : "temp_waypoint_enemy";

        // isMoving stays true after StopCoroutine, so this runs when a move was interrupted: the
        // temporary point sits at the current position under currentWayPoint's parent, links to
        // both ends of the segment being walked, and both ends register it.
        if(isMoving)
        {
            tempWayPoint.transform.position = this.transform.position;
            tempWayPoint.transform.parent = this.currentWayPoint.transform.parent;
            WayPoint twp = tempWayPoint.AddComponent<WayPoint>();
            twp.connectedPoints = new GameObject[2];
            twp.connectedPoints[0] = this.currentWayPoint;
            twp.connectedPoints[1] = this.nextPoint;
            
            currentWayPoint.GetComponent<WayPoint>().addTempWaypoint(tempWayPoint);
            nextPoint.GetComponent<WayPoint>().addTempWaypoint(tempWayPoint);
            currentWayPoint = tempWayPoint;
        }

        //get start floor number
        int floorNumberStart = -1;
        // The floor number is the part of a name after its first six characters: "Home" counts as
        // 100, a floor flagged isFirstFloor or isSuperSecretFloor carries it on its own name,
        // other parents on their parent's name. A name of six characters followed by "7" gives 7.
        Transform currentFloor = currentWayPoint.transform.parent;
        if(currentFloor.name == "Home")
        {
            floorNumberStart = 100;
        }
        else
        {
            if(currentFloor.GetComponent<Floor>() != null)
            {
                if(currentFloor.GetComponent<Floor>().isFirstFloor || currentFloor.GetComponent<Floor>().isSuperSecretFloor)
                {
                    floorNumberStart = System.Convert.ToInt32(currentFloor.name.Substring(6));
                }
                else
                {
                    floorNumberStart = System.Convert.ToInt32(currentFloor.parent.name.Substring(6));
                }
            }
            else
            {
                floorNumberStart = System.Convert.ToInt32(currentFloor.parent.name.Substring(6));
            }
        }

        //get end floor number
        int floorNumberEnd = -1;
        // Without a target that has a parent there is no end floor, so no move starts.
        if(targetWayPoint == null || targetWayPoint.transform.parent == null)
        {
            return false;
        }
        // Same naming rules as the start floor.
        Transform endFloor = targetWayPoint.transform.parent;
        if(endFloor.name == "Home")
        {
            floorNumberEnd = 100;
        }
        else
        {
            if(endFloor.GetComponent<Floor>() != null)
            {
                if(endFloor.GetComponent<Floor>().isFirstFloor || endFloor.GetComponent<Floor>().isSuperSecretFloor)
                {
                    floorNumberEnd = System.Convert.ToInt32(endFloor.name.Substring(6));
                }
                else
                {
                    floorNumberEnd = System.Convert.ToInt32(endFloor.parent.name.Substring(6));
                }
            }
            else
            {
                floorNumberEnd = System.Convert.ToInt32(endFloor.parent.name.Substring(6));
            }
        }

        movingPath = currentWayPoint.GetComponent<WayPoint>().findWay(targetWayPoint, floorNumberStart, floorNumberEnd);
        if(movingPath == null || movingPath.Count == 0)
        {
            return false;
        }
        // If the route from the temporary point passes through nextPoint, the search is repeated
        // from the waypoint held before re-routing; both floor numbers still hold because the
        // temporary point shares that waypoint's parent.
        if(movingPath.Contains(nextPoint))
        {
            currentWayPoint = tempCurrentWayPoint;
            movingPath = currentWayPoint.GetComponent<WayPoint>().findWay(targetWayPoint, floorNumberStart, floorNumberEnd);
        }
        // Reversed in place; moving walks it from index 0.
        movingPath.Reverse();
        isMoving = true;
        StartCoroutine("moving");
        return movingPath != null;
    }

    /// <summary>
    /// Arrival means the reached waypoint is the target object itself, not that the position is
    /// near it.
    /// </summary>
    private bool gotDestination()
    {
        return currentWayPoint == targetWayPoint;
    }
    IEnumerator moving()
    {
        if(movingPath.Count > 0)
        {
            int pointIndex = 0;
            // pointIndex only starts at 0 and grows, so the loop ends on arrival or on the enemy
            // break.
            while(!gotDestination() && pointIndex >=0)
            {                                                            
                //make sure the index is in bounds
                pointIndex = Mathf.Clamp(pointIndex, 0, movingPath.Count-1);

                //get next point
                nextPoint = movingPath[pointIndex] as GameObject;

                // Depth snaps to the next point at once, while x and y move gradually.
                transform.position = new Vector3(transform.position.x, transform.position.y, nextPoint.transform.position.z);
                // Flip is reported when the next point lies left of the current one.
                bool newFlipX = nextPoint.transform.position.x<currentWayPoint.transform.position.x;
                if(checkFlipX!=null)
                    checkFlipX(newFlipX);
                // Vertical direction is reported only for a change above one unit: from y 5 to y 3
                // gives -1, from 5 to 5.5 gives 0. The two hall points force a direction on level
                // steps taken in one horizontal direction.
                int directionY = 0;
                if(currentWayPoint.transform.position.y - nextPoint.transform.position.y > 1f)
                    directionY = -1;
                else if(nextPoint.transform.position.y - currentWayPoint.transform.position.y > 1f)
                    directionY = 1;
                if( currentWayPoint.name =="point_hall_top"     && newFlipX &&  directionY == 0)
                    directionY = -1;
                if( currentWayPoint.name =="point_hall_middle"  && !newFlipX && directionY == 0)
                    directionY = 1;
                if(checkYDirection!=null)
                    checkYDirection(directionY);
                
                Vector3 pointToMove = new Vector3(nextPoint.transform.position.x, nextPoint.transform.position.y, transform.position.z);
                
                //move towards the next point in the path
                transform.position = Vector3.MoveTowards(transform.position, nextPoint.transform.position, moveSpeed*70*Time.deltaTime);
                
                //check if we are close enough to the next point to start moving towards the following one

                if(transform.position == nextPoint.transform.position)
                {
                    // MoveTowards lands exactly on the target once the step reaches it, so this
                    // equality marks arrival; the reached point becomes current and the index
                    // advances.
                    currentWayPoint = nextPoint;
                    pointIndex++;

                    // Only for an object with a Character component, the AreaClick of the area
                    // ahead is checked one point early: the next waypoint itself, or the waypoint
                    // right after a point_hall_bottom_left.
                    if(pointIndex != movingPath.Count && GetComponent<Character>() != null)
                    {
                        if( ((movingPath[pointIndex] as GameObject).name == "point_hall_bottom_left") && ((movingPath[pointIndex+1] as GameObject).name == "waypoint") )
                        {
                            GameObject nextWaypointGO = (movingPath[pointIndex+1] as GameObject).transform.parent.gameObject;
                            nextWaypointGO.GetComponent<AreaClick>().checkByPathfinder();
                        }
                        else if((movingPath[pointIndex] as GameObject).name == "waypoint")
                        {
                            GameObject waypointGO = (movingPath[pointIndex] as GameObject).transform.parent.gameObject;
                            waypointGO.GetComponent<AreaClick>().checkByPathfinder();
                        }
                    }

                    // Reaching an area's waypoint sends floor and room updates.
                    if(nextPoint.name == "waypoint")
                    {
                        UpdateFloor();
                    }

                    // Stops inside a room_center when the first child of its "enemies" container
                    // is a living BaseEnemy; only that first child is checked.
                    if(currentWayPoint.transform.parent.name=="room_center")
                    {
                        Transform enemiesContainer = (currentWayPoint.transform.parent.FindChild("enemies"));
                        if(enemiesContainer.childCount>0)
                        {
                            if(!enemiesContainer.GetChild(0).GetComponent<BaseEnemy>().isDead)
                            {
                                break;
                            }
                        }
                    }
                }

                yield return Time.deltaTime;
            }
            // Whether arrived or stopped early, the reached point becomes the target, so a later
            // findPath toward the original area is not rejected as already targeted.
            targetWayPoint = currentWayPoint;
            isMoving = false;
            if(onMovingEnded != null)
                onMovingEnded(this);
        }
        // Runs even for an empty path and destroys every object carrying this mover's temp tag,
        // not only the one this call created.
        removeTempWaypoints();
    }

    private void UpdateFloor()
    {
        // floorName and roomName follow the same hierarchy rule as the floor numbers: Home gives
        // an empty room name, first and super secret floors use their own name for both, other
        // rooms use their parent as the floor.
        Dictionary<string, string> config = new Dictionary<string, string>();
        string floorName=string.Empty;
        string roomName=string.Empty;
        if(currentWayPoint.transform.parent.name == "Home")
        {
            floorName = currentWayPoint.transform.parent.name;
            roomName = string.Empty;
        }
        else
        {
            if(currentWayPoint.transform.parent.GetComponent<Floor>() != null)
            {
                bool isFirstFloor = currentWayPoint.transform.parent.GetComponent<Floor>().isFirstFloor || currentWayPoint.transform.parent.GetComponent<Floor>().isSuperSecretFloor;
                if(isFirstFloor)
                {
                    floorName = currentWayPoint.transform.parent.name;
                    roomName = currentWayPoint.transform.parent.name;
                }
                else
                {
                    floorName = currentWayPoint.transform.parent.parent.name;
                    roomName = currentWayPoint.transform.parent.name;
                }
            }
            else
            {
                floorName = currentWayPoint.transform.parent.parent.name;
                roomName = currentWayPoint.transform.parent.name;
            }
        }
        config.Add("floorName", floorName);
        config.Add("roomName", roomName);
        if(checkFloorAndWaypoint != null)
            checkFloorAndWaypoint(config);
        if(onChangedRoom!=null)
			onChangedRoom();
    }

    private bool checkForEnemyOnPath()
    {
        bool isCanInterrupt = false;
        bool isNearEnemy = analyseIfIsNearEnemy();
        int targetFloor = System.Convert.ToInt32(targetWayPoint.transform.parent.parent.name.Substring(6));
        int currentFloor = System.Convert.ToInt32(Character.getInstance().model.floor_name.Substring(6));
        if(isNearEnemy && Character.getInstance().model.room_name == "room_center" && targetFloor<=currentFloor)
        {
            isCanInterrupt = true;
            if(onMovingEnded!=null)
                onMovingEnded(this);
            removeTempWaypoints();
        }
        return isCanInterrupt;
    }

    private bool analyseIfIsNearEnemy()
    {
        bool isNearEnemy = false;
        Transform cContainer = GameObject.Find(Character.getInstance().model.floor_name).transform.FindChild(Character.getInstance().model.room_name).FindChild("enemies");
        for(int e=0; e < cContainer.childCount; e++)
        {
            if(!cContainer.GetChild(e).GetComponent<BaseEnemy>().isDead)
            {
                isNearEnemy = true;
                break;
            }
        }
        return isNearEnemy;
    }

    private void removeTempWaypoints()
    {
        string tagName = this.name == "Character" ? "temp_waypoint_character":"temp_waypoint_enemy";
        GameObject[] tw = GameObject.FindGameObjectsWithTag(tagName);
        foreach(GameObject toDleteWp in tw)
        {
            Destroy(toDleteWp);
        }
    }

}
