/*
 * Starts a new saved game when the demo-end scene opens, and returns to the main menu when the
 * button is pressed.
 */
using UnityEngine;

public class DemoEndScene : MonoBehaviour {

	public tk2dUIItem mainMenuButton;

	void Start () {

		SavesManager.getI.beginNewGame ();

		mainMenuButton.OnUp += toMainMenu;
	}

	void toMainMenu(){
		Application.LoadLevel ("main_menu");
	}
}
