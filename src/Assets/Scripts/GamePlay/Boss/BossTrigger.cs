/*
 * Raises onCharHere_evnt with itself whenever a collider whose object name contains "Character"
 * enters.
 */
using UnityEngine;
using System;

public class BossTrigger : MonoBehaviour {
	public event Action<BossTrigger> onCharHere_evnt;

	void OnTriggerEnter (Collider other){
		if (other.gameObject.name.Contains ("Character")) {
			if (onCharHere_evnt != null)
				onCharHere_evnt (this);
		}
	}
}
