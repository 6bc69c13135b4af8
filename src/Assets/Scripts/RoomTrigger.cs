/*
 * Tracks the character entering and leaving one room and updates that room to match. Entering,
 * through a physics trigger or triggerEntered, runs charHere. It reveals the room, shows its
 * objects, opens the door, may post a hunger step and turns off the room's collider, and
 * OnTriggerEnter also reports the visit to QuestsManager. Leaving runs triggerExitHandler, which
 * undoes the visual changes and turns the collider back on. The collider is switched through
 * RoomColliderEnable, and an "areaClicked" callback registered on entry also re-enables it.
 */
using UnityEngine;
using System;
using Daedalic.Dbtool;

public class RoomTrigger : MonoBehaviour
{
    [HideInInspector]
    public bool charIsHere = false;

    public UnityEngine.GameObject linkedRoom;

    /// <summary>
    /// Reads false and ignores writes when there is no linked room or the room has no BoxCollider.
    /// </summary>
    public bool RoomColliderEnable {
        get {
            if (linkedRoom == null || linkedRoom.GetComponent<BoxCollider>() == null) {
                return false;
            }

            return linkedRoom.GetComponent<BoxCollider>().enabled;
        }
        set {
            if (linkedRoom != null && linkedRoom.GetComponent<BoxCollider>()) {
                linkedRoom.GetComponent<BoxCollider>().enabled = value;
            }
        }
    }

    void Start()
    {
        if (!linkedRoom) {
            Debug.LogError("Linked room is required!");
        }
    }
    
    /// <summary>
    /// Runs the enter logic without a physics event, using the character's collider. It is skipped
    /// while charIsHere is set; OnTriggerEnter itself has no such check.
    /// </summary>
    public void triggerEntered()
    {
        if (charIsHere)
            return;

        OnTriggerEnter(Character.getInstance().collider);
    }

    void OnTriggerEnter(Collider other)
    {
        // Matches any collider whose GameObject name contains "Character".
        if (other.gameObject.name.Contains("Character"))
        {
            charHere();

            // For rooms other than Home, the floor number is the parent's name after its first six
            // characters, parsed with Convert.ToInt32, which throws on a non-numeric remainder.
            // The room name is the linked room's name after its first five characters.
            if (linkedRoom.name != "Home") {
                int floorNumber = Convert.ToInt32(this.transform.parent.name.Substring(6));
                string roomName = linkedRoom.name.Substring(5);
                QuestsManager.getI.heroComesToRoom(floorNumber, roomName);
            }
        }
    }

    /// <summary>
    /// Passing false for toMinusFood marks the room entered without posting a hunger step.
    /// </summary>
    public void charHere(bool toMinusFood = true)
    {
        Transform unknownSprite = linkedRoom.transform.FindChild("unknown");
        Floor floorRef = linkedRoom.transform.GetComponent<Floor>();
        Floor parentFloor = linkedRoom.transform.parent.GetComponent<Floor>();

        charIsHere = true;

        if (this.name == "hall_trigger") {
            NotificationCenter.getI.postNotification("checkRoomsAroundForLock", this.transform.parent.FindChild("room_center").gameObject);
        }

        if (linkedRoom.transform.FindChild("inactive")) {
            linkedRoom.transform.FindChild("inactive").gameObject.SetActive(false);
        }

        // A room that still has its unknown child is being discovered. It is reported to the Floor
        // on its parent, or on a first floor to its own Floor, and the child is destroyed. Perks
        // are checked only in the parent case. Since Destroy is deferred, more than one branch can
        // run in the same call.
        if (unknownSprite != null && parentFloor != null) {
            PerksManager.getI.checkForNewPerks();

            parentFloor.knownRoom(this.linkedRoom.name.Substring(5));
            UnityEngine.GameObject.Destroy(unknownSprite.gameObject);
        }

        if (floorRef != null && floorRef.isFirstFloor && unknownSprite != null) {
            floorRef.knownRoom(this.linkedRoom.name.Substring(5));
            UnityEngine.GameObject.Destroy(unknownSprite.gameObject);
        }

        if (floorRef != null && floorRef.isSuperSecretFloor && unknownSprite != null) {
            UnityEngine.GameObject.Destroy(unknownSprite.gameObject);
        }

        // Room show fix
        linkedRoom.GetComponent<AreaObjects>().setObjectsVisible(true);

        openDoor();

        // Starts minus food only after first character movement.
        if (Character.getInstance().firstRoomFlag) {
            if (toMinusFood) {
                NotificationCenter.getI.postNotification("hungerIteration", this);
            }
        } else {
            Character.getInstance().firstRoomFlag = true;
        }

        // switchToActive turns the collider back on at the next areaClicked notification, and
        // triggerExitHandler does so on leaving.
        RoomColliderEnable = false;

        NotificationCenter.getI.addCallback("areaClicked", switchToActive);

        checkIfAllRoomsKnown();

		checkForDoctorSkin();
	
	}    

    /// <summary>
    /// Adds three equality criteria on the floors table and unlocks achievement_37 when exactly 98
    /// rows are fetched.
    /// </summary>
    private void checkIfAllRoomsKnown() {
        //if all floors known = pass:
        DbManager.instance.addEqualCriteria("left_known", "True");
        DbManager.instance.addEqualCriteria("right_known", "True");
        DbManager.instance.addEqualCriteria("center_known", "True");

        if (DbManager.instance.fetch("floors").Count == 98) {
            Debug.Log("achievement_37");
            AchievementsManager.getI.achievementUnlocked("achievement_37");
        }
    }

	/// <summary>
	/// Applies only to the room named floor_-6. With the med skin the floor_-7 collider is enabled;
	/// otherwise talker.talk is called with "DOCTOR" at a point offset by (400, 80) from this
	/// trigger.
	/// </summary>
	private void checkForDoctorSkin() {
		//if doctor inside:
		if (linkedRoom.name == "floor_-6") {            
            if (Character.getInstance().animationGraphix.skeletonAnimation.initialSkinName == "med") {
                UnityEngine.GameObject.Find("floor_-7").GetComponent<BoxCollider>().enabled = true;
            } else {
                Vector3 pos = this.transform.position + new Vector3(400, 80, -20);
                Character.getInstance().talker.talk("DOCTOR", 4, true, pos.x, pos.y);
            }
        }
	}

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name.Contains("Character"))
            triggerExitHandler();
    }

    /// <summary>
    /// Undoes charHere: it shows the inactive overlay, hides the room's objects, closes the door,
    /// returns the enemies to z -11 and re-enables the room collider.
    /// </summary>
    public void triggerExitHandler()
    {
        charIsHere = false;
        closeDoor();

        if (linkedRoom.transform.FindChild("inactive"))
        {
            linkedRoom.transform.FindChild("inactive").gameObject.SetActive(true);
        }

        linkedRoom.GetComponent<AreaObjects>().setObjectsVisible(false);
        closeDoor(true);
        RoomColliderEnable = true;
    }

    void OnTriggerStay(Collider other)
    {
        // While the character stands still inside the trigger, the room collider stays off.
        if (!Character.getInstance().pathfinder.isMoving) {
            RoomColliderEnable = false;
        }
    }

    void switchToActive(System.Object sender_in)
    {
        NotificationCenter.getI.removeCallback("areaClicked", switchToActive);
        RoomColliderEnable = true;
    }

    /// <summary>
    /// Brings the enemies child forward to z -13. The door sprite and sound change only while the
    /// character is moving, and the home trigger builds its sprite name from the door value of the
    /// first home_progress row.
    /// </summary>
    public void openDoor()
    {
        // Room door name switch.
        Transform sprite = linkedRoom.transform.FindChild("door");
        Transform enemy = linkedRoom.transform.FindChild("enemies");

        enemy.localPosition = new Vector3(enemy.localPosition.x, enemy.localPosition.y, -13);

        if (sprite != null && Character.getInstance().pathfinder.isMoving) {
            string resultString = "door_open";

            if (this.name == "home_trigger") {
                DbObject data = DbManager.instance.fetch("home_progress")[0] as DbObject;
                resultString = "door_opened_" + data.getDataValue("door");
            }

            sprite.gameObject.GetComponent<tk2dSprite>().SetSprite(resultString);
            linkedRoom.GetComponent<EventSounds>().ReceiveEvent("door_open");    
        }
    }

    public void closeDoor(bool isWithZCorrection = false)
    {
        Transform sprite = linkedRoom.transform.FindChild("door");
        Transform enemy = linkedRoom.transform.FindChild("enemies");

        // The enemies return to z -11 when isWithZCorrection is set, and also whenever the room
        // has no door.
        if (isWithZCorrection) {
            enemy.localPosition = new Vector3(enemy.localPosition.x, enemy.localPosition.y, -11);
        }
        
        if (sprite != null) {
            string resultString = "door_close";

			if (this.name == "home_trigger") {
                DbObject data = DbManager.instance.fetch("home_progress")[0] as DbObject;
				resultString = "door_closed_" + data.getDataValue("door");
			}

            sprite.gameObject.GetComponent<tk2dSprite>().SetSprite(resultString);

            // The close sound plays for any room other than Home, and for Home only while the
            // character is moving.
            if (Character.getInstance().pathfinder.isMoving || linkedRoom.name != "Home") {
                linkedRoom.GetComponent<EventSounds>().ReceiveEvent("door_close");    
            }
        } else {
            enemy.localPosition = new Vector3(enemy.localPosition.x, enemy.localPosition.y, -11);
        }
    }
}
