/*
 * Node of the walking graph. Inspector links in connectedPoints are copied lazily into
 * connectedWaypoints, skipping nulls, on the first addTempWaypoint or findWay call. Later edits to
 * connectedPoints are not seen after that copy. Temporary waypoints unlink themselves through
 * onDestroy_evnt when destroyed. findWay is a depth-first search limited to floors between start
 * and target.
 */
using UnityEngine;
using System.Collections;

public class WayPoint : MonoBehaviour 
{
	public ArrayList connectedWaypoints;
	public GameObject[] connectedPoints;
	public event System.Action<GameObject> onDestroy_evnt;
	
    //Convert inspector represetation of connected waypoitns to Arraylist because arrayList more usefull.
    private void parseConnectedWaypoints()
    {
        connectedWaypoints = new ArrayList();
        for (int i = 0; i < connectedPoints.Length; i++)
        {
            if (connectedPoints[i] != null)
                connectedWaypoints.Add(connectedPoints[i]);
        }
    }
	
	public void addTempWaypoint(GameObject tempWaypoint_in)
	{
		// Subscribing lets the temporary point remove itself from this list when it is destroyed.
		tempWaypoint_in.GetComponent<WayPoint>().onDestroy_evnt += onTempWaypointDestroy;
		if (connectedWaypoints == null)
			parseConnectedWaypoints();
		connectedWaypoints.Add(tempWaypoint_in);
	}
	
	//Find way from waypoint to some target point.
    public ArrayList findWay(GameObject targetWaypoint, int currentFloorNum, int targetFloorNum, ArrayList checkedWaypoints = null)
    {
        // One checked list is shared across the whole recursion, so each node is visited at most
        // once per search and cycles end.
        if (checkedWaypoints == null)
        {
            checkedWaypoints = new ArrayList();
        }
        checkedWaypoints.Add(this.gameObject);
        if (connectedWaypoints == null)
            parseConnectedWaypoints();
        ArrayList way = null;
        if (this.gameObject == targetWaypoint)
        {
            // Reaching the target returns an empty list, and no path gives null. Each level
            // appends its step while unwinding. Example: A→B→C with target C gives [C, B],
            // reversed and without A.
            return new ArrayList();
        }
        if (way == null)
        {
            int wayPointsCount = connectedWaypoints.Count; 
            for (int i = 0; i < wayPointsCount; i++)
            {
                if (connectedWaypoints[i] == null || checkedWaypoints.Contains(connectedWaypoints[i]))
                    continue;
				
				GameObject connectedWaypoint = (GameObject)connectedWaypoints[i];
				Transform pointParent = connectedWaypoint.transform.parent;
				int connectionFloor = -1;
				
				// Home counts as floor 100. Other numbers come from the parent's name, or the
				// grandparent's for ordinary floors, after six characters: "floor_42" gives 42 and
				// "floor_-2" gives -2.
				if (pointParent.name == "Home")
				{
					connectionFloor = 100;
				}
				else
				{
					Floor connectedFloor = pointParent.GetComponent<Floor>();
					if (connectedFloor != null)
					{
						if (connectedFloor.isFirstFloor || connectedFloor.isSuperSecretFloor)
						{
							connectionFloor = System.Convert.ToInt32((pointParent.name.Substring(6)));
						}
						else
						{
							connectionFloor = System.Convert.ToInt32((pointParent.parent.name.Substring(6)));
						}
					}
					else
					{
						connectionFloor = System.Convert.ToInt32((pointParent.parent.name.Substring(6)));
					}
				}
				// Only neighbours whose floor lies between current and target, inclusive, are
				// explored. Example: from 99 to 97, points on 100 or 96 are skipped.
				if (((currentFloorNum >= connectionFloor) && (targetFloorNum <= connectionFloor)) || 
					((currentFloorNum <= connectionFloor) && (targetFloorNum >= connectionFloor)))
				{
					way = connectedWaypoint.GetComponent<WayPoint>().findWay(targetWaypoint, currentFloorNum, targetFloorNum, checkedWaypoints);
					if (way != null)
					{
						way.Add(connectedWaypoints[i]);
						break;
					}
				}
            }
        }
        return way;
    }
	
	public void onTempWaypointDestroy(GameObject tempWaypoint_in)
	{
		tempWaypoint_in.GetComponent<WayPoint>().onDestroy_evnt -= onTempWaypointDestroy;
		connectedWaypoints.Remove(tempWaypoint_in);
	}
	
	void OnDestroy()
	{
		// The event is null when nobody has subscribed.
		if (onDestroy_evnt != null)
			onDestroy_evnt(this.gameObject);
	}
}
