/*
 * Shows one tutorial panel at a time and reports when the player dismisses it. Each show method
 * clears its panel's not-shown flag, hides all four panels and activates its own. It also starts a
 * one-second window during which close returns without effect. Closing hides every panel and posts
 * uiHideTutorial, and also posts showInventory when the craft panel was the last one shown.
 */
using UnityEngine;

public class UI_PC_Tutorial : MonoBehaviour
{
	public GameObject attack;
	public GameObject hunger;
	public GameObject craft;
	public GameObject markers;

	public tk2dUIItem okButton;

	[HideInInspector]
	public bool isAttackNotShowed = true;
	[HideInInspector]
	public bool isHungerNotShowed = true;
	[HideInInspector]
	public bool isCraftNotShowed = true;
	[HideInInspector]
	public bool isMarkersNotShowed = true;

	private GameObject currentTutorial;

	/// <summary>
	/// True for one second after any show call; set by the show methods and cleared by stopTimeout
	/// through Invoke.
	/// </summary>
	private bool isTimeoutNow;
	
	void Start()
	{
		okButton.OnUp += close;
	}

	public void showAttackTutorial()
	{
		this.isTimeoutNow = true;
		Invoke("stopTimeout",1);

		this.isAttackNotShowed = false;

		hideAll();
		this.currentTutorial = attack;
		this.currentTutorial.SetActive(true);
	}

	public void showHungerTutorial()
	{
		this.isTimeoutNow = true;
		Invoke("stopTimeout",1);
		this.isHungerNotShowed = false;

		hideAll();
		this.currentTutorial = hunger;
		this.currentTutorial.SetActive(true);
	}

	public void showCraftTutorial()
	{
		this.isTimeoutNow = true;
		Invoke("stopTimeout",1);
		this.isCraftNotShowed = false;
		
		hideAll();
		this.currentTutorial = craft;
		this.currentTutorial.SetActive(true);
	}

	public void showMarkersTutorial()
	{
		this.isTimeoutNow = true;
		Invoke("stopTimeout",1);
		this.isMarkersNotShowed = false;

		hideAll();
		this.currentTutorial = markers;
		this.currentTutorial.SetActive(true);
	}

	private void hideAll()
	{
		this.attack.SetActive(false);
		this.hunger.SetActive(false);
		this.craft.SetActive(false);
		this.markers.SetActive(false);
	}

	private void stopTimeout()
	{
		this.isTimeoutNow = false;
	}

	private void close()
	{
		// OK or Escape pressed within a second of a panel appearing is ignored, and the panel
		// stays open.
		if (isTimeoutNow) {
			return;
		}
		hideAll();
		NotificationCenter.getI.postNotification("uiHideTutorial", this);
		//show inventory after craft tutorial
		if(this.currentTutorial == craft) {
			NotificationCenter.getI.postNotification("showInventory", this);
		}
	}

	void OnGUI()
	{
		if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape) {
			// Escape calls close after 0.1 seconds, so the timeout check in close still applies.
			Invoke("close",0.1f);
		}
	}
}
