/*
 * Spawns a preload overlay from a prefab loaded once, with only the child named by type visible,
 * and raises onShowed_evnt a frame later; disabling the overlay destroys it.
 */
using UnityEngine;
using System.Collections;

public class UI_PreloadOverlay : MonoBehaviour {
	public event System.Action<UI_PreloadOverlay> onShowed_evnt;

	static Object overlayPrefab;

	public static UI_PreloadOverlay add(string type) {
		if (overlayPrefab == null) {
			overlayPrefab = Resources.Load("UI/ui_preload_overlay");
		}
		GameObject overlayObj = Instantiate(overlayPrefab) as GameObject;
		overlayObj.name = "preload_overlay";
		foreach (Transform child in overlayObj.transform) {
			// A type matching no child leaves every child hidden.
			child.gameObject.SetActive(child.name == type);
		}
		UI_PreloadOverlay overlay = overlayObj.GetComponent<UI_PreloadOverlay>();
		overlay.StartCoroutine("showing");
		return overlay;
	}

	IEnumerator showing() {
		// Waiting a frame lets the caller subscribe to onShowed_evnt after add returns.
		yield return null;
		if (onShowed_evnt != null) {
			onShowed_evnt(this);
		}
	}

	void OnDisable() {
		Destroy(gameObject);
	}
}
