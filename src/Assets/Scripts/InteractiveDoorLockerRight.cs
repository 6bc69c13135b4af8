/*
 * Door locker bound to the room_right object; the name is set before the base configuration looks
 * it up.
 */
using UnityEngine;
using Daedalic.Dbtool.Client;

public class InteractiveDoorLockerRight : InteractiveDoorLocker {
	
	public override void configurate(DbObject DbObject_in, bool isKnownRoom) {
		roomForLock = "room_right";
		base.configurate(DbObject_in, isKnownRoom);
	}
}
