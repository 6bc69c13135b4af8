/*
 * Shows an action icon over this object's box collider while the zone is active, not locked, has
 * icon display enabled and the cursor is not "arrow". A coroutine polls every 0.2 s instead of
 * every frame. The icon appears only while Space or the right mouse button is held, or at all
 * times when the markers setting is on. The markers flag starts from SettingsManager and is
 * updated by the "uiShowMarkersChanged" notification until OnDestroy removes the callback.
 */
using UnityEngine;
using System.Collections;

public class UI_PC_ClickZone : MonoBehaviour {
	/// <summary>
	/// Static, so it is shared by every click zone: the prefab is loaded from Resources the first
	/// time any zone needs an icon, and reused after that.
	/// </summary>
	public static Object actionIconPrefab = null;//for action icons

	string _cursorState = "hand";

	public bool isActive = false;//can we interact?
	public bool toShowActionIcon = false;//should we show an aciton icon?
	public bool isLocked = false;

	public string specialActionState = string.Empty;

	tk2dSprite icon = null;
	
	bool showAlways = false;

	BoxCollider box = null;
	
	public string cursorState {
		get {
			return _cursorState;
		}
		set {
			_cursorState = value;
		}
	}
	
	void Awake() {
		box = GetComponent<BoxCollider>();
		
		showAlways = SettingsManager.getI.markers;
		NotificationCenter.getI.addCallback("uiShowMarkersChanged", onShowAlwaysChanged);
	}

	void OnEnable() {
		// The coroutine is started by its name so that StopCoroutine with the same string in
		// OnDisable can stop it; a coroutine started from an IEnumerator would not stop that way.
		StartCoroutine("slowUpdate");
	}
	
	void OnDisable() {
		StopCoroutine("slowUpdate");
	}
	
	IEnumerator slowUpdate() {//infinite loop should be stopped by OnDisable method
		// The first check comes 0.4 s after enabling; after that, checks run every 0.2 s.
		yield return new WaitForSeconds(0.4f);
		
		while(true) {//do it while active
			yield return new WaitForSeconds(0.2f);
			refresh();
		}
	}
	
	/// <summary>
	/// Refreshes the current ClickZone and its action icon.
	/// Both icon and cursor can be hidden/shown.
	/// </summary>
	void refresh() {
		bool showWithImpulse = (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(1));
		// If any of these gates fails, or neither trigger below holds, control falls to the end
		// and the icon is hidden.
		if(toShowActionIcon == true && cursorState != "arrow" && isActive == true && isLocked == false) {//can show icon?
			if(showWithImpulse == true || showAlways == true) {//can show icon?
				if(icon == null) {
					// An existing child named "action_icon" is reused before a new one is created,
					// so the zone never holds a second icon.
					Transform childTransform = transform.FindChild("action_icon");
					if (childTransform == null) {
						if(actionIconPrefab == null) {
							actionIconPrefab = Resources.Load("UI/action_icon");
						}
						
						GameObject iconObj = Instantiate(actionIconPrefab) as GameObject;
						iconObj.transform.parent = transform;
						icon = iconObj.GetComponent<tk2dSprite>();
						icon.name = "action_icon";
					} else {
						icon = childTransform.GetComponent<tk2dSprite>();
					}
				}
				
				// Keeps the icon centred on the collider and offset by -15 on z from it.
				icon.transform.localPosition = box.center + new Vector3(0, 0, -15);

				// The idle and no-nearby-enemy check applies only to turning the icon on; an icon
				// that is already visible stays up if the character later leaves idle.
				if(icon.gameObject.activeInHierarchy == false) {//should show icon
					Character character = Character.getInstance();
					if(character != null && character.State == Character.ActionState.idle && character.isNearEnemy == false) {
						icon.gameObject.SetActive(true);
					}
				}
				
				// Sprite priority is special action, then attack, then eye; for example,
				// specialActionState "open" selects "action_icon_open" in white.
				if(specialActionState != string.Empty) {
					if(icon.CurrentSprite.name != ("action_icon_" + specialActionState)) {
						icon.SetSprite("action_icon_" + specialActionState);
					}
					// Only RGB is compared and alpha is ignored, so the colour is assigned only
					// when the tint actually differs.
					if(icon.color.r != Color.white.r || icon.color.g != Color.white.g || icon.color.b != Color.white.b) {
						icon.color = Color.white;
					}
				} else if(cursorState == "attack") {
					if(icon.CurrentSprite.name != "action_icon_attack") {
						icon.SetSprite("action_icon_attack");
					}
					if(icon.color.r != Color.red.r || icon.color.g != Color.red.g || icon.color.b != Color.red.b) {
						icon.color = Color.red;
					}
				} else {
					if(icon.CurrentSprite.name != "action_icon_eye") {
						icon.SetSprite("action_icon_eye");
					}
					if(icon.color.r != Color.white.r || icon.color.g != Color.white.g || icon.color.b != Color.white.b) {
						icon.color = Color.white;
					}
				}
				
				return;
			}
		}
		
		if(icon != null) {
			icon.gameObject.SetActive(false);
		}
	}

	void onShowAlwaysChanged(object sender_in) {
		showAlways = (sender_in as UI_PC_GameplaySystemMenu).toShowMarkers;
	}

	void OnDestroy() {
		NotificationCenter.getI.removeCallback("uiShowMarkersChanged", onShowAlwaysChanged);
	}
}
