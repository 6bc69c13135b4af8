/*
 * Door to or from the boss. Clicking works once, and only while the character is idle, and it
 * sends the character walking to a waypoint. Leaving the boss walks to floor_-5's waypoint, frees
 * movement and scrolls the camera left. Entering walks to floor_-4's left_waypoint and locks
 * movement.
 */
using UnityEngine;
using System.Collections;

public class DoorToBoss : BaseInteractiveComponent {
	public bool isDoorFromBoss = false;

	private LevelViewer levelViewer;

	public override void action() {
		if (Character.getInstance().State != Character.ActionState.idle)
			return;

		if (!isActive)
			return;

		isActive = false;

		if (isDoorFromBoss) {
			Character.getInstance().pathfinder.findPath(null, transform.parent.parent.parent.FindChild("floor_-5").FindChild("waypoint").gameObject);
			Character.getInstance().walk();
			Character.getInstance().isLockedForMoving = false;
			StartCoroutine("moveCameraFromBoss");
		} else {
			Character.getInstance().pathfinder.findPath(null, transform.parent.parent.parent.FindChild("floor_-4").FindChild("left_waypoint").gameObject);
			Character.getInstance().walk();
			Character.getInstance().isLockedForMoving = true;
		}
	}

	private IEnumerator moveCameraFromBoss() {
		levelViewer = GameObject.Find("LevelViewer").GetComponent<LevelViewer>();

		while (true) {
			levelViewer.levelX -= 200 * Time.deltaTime;
			if (levelViewer.levelX < -2225f) {
				break;
			}
			// Waits one frame; the loop moves levelX 200 units per second until it drops below
			// -2225.
			yield return Time.deltaTime;
		}
	}
}
