/*
 * Drives the in-game perk panel. It shows the chosen passive perk's icon once at start. It also
 * keeps the active perk button in step with the state string that PerksManager reports. Start
 * wires the hover and click handlers, subscribes refresh to the "uiUpdatePerks" notification, then
 * calls refresh once, so the button is redrawn on start and each time that notification is posted.
 * Clicking the active button asks PerksManager to use the perk. Hovering either icon fills and
 * shows its description panel from localized keys built from the perk identity.
 */
using UnityEngine;

public class UI_PC_PerksGameplay : MonoBehaviour {

	public tk2dUIItem activePerkClicker;
	public tk2dUIItem passivePerkClicker;
	public tk2dSprite passiveIcon;
	public tk2dSprite activeIcon;
	public tk2dSprite activeBack;
	public tk2dTextMesh activeText;
	public GameObject passiveDesc;
	public GameObject activeDesc;

	void Start () {
		activePerkClicker.OnUp += action;
		activePerkClicker.OnHoverOver += onActiveHover;
		activePerkClicker.OnHoverOut += onActiveHoverOut;
		passivePerkClicker.OnHoverOver += onPassiveHover;
		passivePerkClicker.OnHoverOut += onPassiveHoverOut;

		NotificationCenter.getI.addCallback("uiUpdatePerks", refresh);

		// An empty passive perk hides the icon's parent object. This is checked only in Start, not
		// in refresh.
		if (SettingsManager.getI.passivePerk == string.Empty) {
			passiveIcon.transform.parent.gameObject.SetActive(false);
		} else {
			passiveIcon.SetSprite(SettingsManager.getI.passivePerk);
		}

		refresh();
	}

	void refresh (object sender_in = null) {
		// No active perk hides the whole button and skips every step below.
		if (SettingsManager.getI.activePerk == string.Empty) {
			activePerkClicker.gameObject.SetActive(false);
			return;
		}
		
		activeIcon.SetSprite(SettingsManager.getI.activePerk);

		bool isReady = false;
		string stateOfPerk = PerksManager.getI.getStateOfCurrentActivePerk();
		// Both "ready" and "prepared" count as usable: the state label is hidden, the collider is
		// enabled so clicks register, and the background is drawn at full alpha instead of half.
		isReady = stateOfPerk == "ready" || stateOfPerk == "prepared";

		activeText.gameObject.SetActive(!isReady);
		activePerkClicker.GetComponent<BoxCollider>().enabled = isReady;
		if (isReady) {
			activeBack.color = new Color(0.2509804f, 0.22352941f, 0.21176471f, 1f);
		} else {
			activeBack.color = new Color(0.2509804f, 0.22352941f, 0.21176471f, 0.5f);
		}

		// A prepared perk is drawn at 1.2 scale to set it apart from one that is only ready.
		if (stateOfPerk == "prepared") {
			activePerkClicker.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		} else {
			activePerkClicker.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		// Perks 2, 3, 4 and 9 hide the button once the state is "used". Perks 1, 6, 7 and 10 write
		// the state string into the label unless it is "ready". Perks 5 and 8 do so unless it is
		// "ready" or "prepared". Identities without a case get no extra handling.
		switch(SettingsManager.getI.activePerk) {
		case "ACTIVE_PERK_1":
			if (stateOfPerk != "ready") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		case "ACTIVE_PERK_2":
			activePerkClicker.gameObject.SetActive(stateOfPerk != "used");
			break;
		case "ACTIVE_PERK_3":
			activePerkClicker.gameObject.SetActive(stateOfPerk != "used");
			break;
		case "ACTIVE_PERK_4":
			activePerkClicker.gameObject.SetActive(stateOfPerk != "used");
			break;
		case "ACTIVE_PERK_5":
			if (stateOfPerk != "ready" && stateOfPerk != "prepared") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		case "ACTIVE_PERK_6":
			if (stateOfPerk != "ready") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		case "ACTIVE_PERK_7":
			if (stateOfPerk != "ready") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		case "ACTIVE_PERK_8":
			if (stateOfPerk != "ready" && stateOfPerk != "prepared") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		case "ACTIVE_PERK_9":
			activePerkClicker.gameObject.SetActive(stateOfPerk != "used");
			break;
		case "ACTIVE_PERK_10":
			if (stateOfPerk != "ready") {
				activeText.text = stateOfPerk;
				activeText.Commit();
			}
			break;
		}
	}

	/// <summary>
	/// The collider is enabled only when refresh found the perk ready or prepared, so clicks reach
	/// here only in those states. refresh is not called from here.
	/// </summary>
	void action (){
		PerksManager.getI.useActivePerk();
	}

	/// <summary>
	/// Children are looked up by name on every hover. The localized keys are "perk_name: " or
	/// "perk_desc: " followed by the passive perk identity.
	/// </summary>
	void onPassiveHover () {
		passiveDesc.SetActive(true);
		GameObject head = passiveDesc.transform.FindChild("name_txt").gameObject;
		tk2dTextMesh header = head.GetComponent<tk2dTextMesh>();
		header.text = LanguageManager.Instance.GetTextValue("perk_name: " + SettingsManager.getI.passivePerk);
		header.Commit();
		
		GameObject desc = passiveDesc.transform.FindChild("desc_txt").gameObject;
		tk2dTextMesh description = desc.GetComponent<tk2dTextMesh>();
		description.text = LanguageManager.Instance.GetTextValue("perk_desc: " + SettingsManager.getI.passivePerk);
		description.Commit();
	}

	void onPassiveHoverOut () {
		passiveDesc.SetActive(false);
	}
	
	/// <summary>
	/// Same steps as onPassiveHover, but keyed by the active perk identity and filling activeDesc.
	/// </summary>
	void onActiveHover () {
		activeDesc.SetActive(true);
		GameObject head = activeDesc.transform.FindChild("name_txt").gameObject;
		tk2dTextMesh header = head.GetComponent<tk2dTextMesh>();
		header.text = LanguageManager.Instance.GetTextValue("perk_name: " + SettingsManager.getI.activePerk);
		header.Commit();
		
		GameObject desc = activeDesc.transform.FindChild("desc_txt").gameObject;
		tk2dTextMesh description = desc.GetComponent<tk2dTextMesh>();
		description.text = LanguageManager.Instance.GetTextValue("perk_desc: " + SettingsManager.getI.activePerk);
		description.Commit();
	}

	void onActiveHoverOut () {
		activeDesc.SetActive(false);
	}
}
