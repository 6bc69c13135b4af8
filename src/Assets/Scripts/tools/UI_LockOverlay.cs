/*
 * Destroys its own game object one second after the frame rate first goes above ten frames per
 * second, if toDestroyOnStart is set.
 */
using UnityEngine;

public class UI_LockOverlay : MonoBehaviour
{
	private bool willDestroy;

	public bool toDestroyOnStart = true;

	
	void Update()
	{
		if(toDestroyOnStart && (1/Time.deltaTime > 10)) {
			// The flag makes sure only the first fast frame schedules the destroy call.
			if(!willDestroy) {
				willDestroy = true;
				Invoke("destroyOverlay", 1.0f);
			}
		}
	}

	/* public */
	public void destroyOverlay()
	{
		Destroy(this.gameObject);
	}
}
