/*
 * Door locker bound to the room_left object; the name is set before the base configuration looks
 * it up.
 */
using UnityEngine;
using Daedalic.Dbtool.Client;

public class InteractiveDoorLockerLeft : InteractiveDoorLocker {
	
	public override void configurate(DbObject DbObject_in, bool isKnownRoom) {
		roomForLock = "room_left";
		base.configurate(DbObject_in, isKnownRoom);
	}
}
