/*
 * Destroys the parent GameObject, and this object goes with it.
 */
using UnityEngine;

public class AnimationExtension : MonoBehaviour {
	public void destroyAnimation(){
		Destroy(transform.parent.gameObject);
	}
}
