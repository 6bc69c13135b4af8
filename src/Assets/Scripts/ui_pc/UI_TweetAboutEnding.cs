/*
 * Ending screen that shows which of four endings was reached, in the active language, and loads
 * the main menu scene when its button is released. The number comes from the current cutscene
 * name.
 */
using UnityEngine;

public class UI_TweetAboutEnding : MonoBehaviour
{
	public tk2dUIItem twitterButton;
	public tk2dUIItem facebookButton;
	public tk2dUIItem mainMenuBtn;

	public tk2dTextMesh header;
	private int numOfCurrentEnding;

	void Start()
	{
		mainMenuBtn.OnUp += onMainMenuBtnPressed;
		twitterButton.OnUp 	+= onTwitterButtonPressed;
		facebookButton.OnUp 	+= onFacebookButtonPressed;
		// Takes the single character at index 4 of the cutscene name; Convert.ToInt32 throws if it
		// is not a number.
		numOfCurrentEnding = System.Convert.ToInt32(CutscenesManager.getI.cutsceneForShow.Substring (4,1));
		header.text = LanguageManager.Instance.GetTextValue("ending") + " " + numOfCurrentEnding + " " + LanguageManager.Instance.GetTextValue("of") + " " + 4;
		header.Commit();
	}

	private void onTwitterButtonPressed()
	{
	}

	private void onFacebookButtonPressed()
	{
	}

	private void onMainMenuBtnPressed()
	{
		Application.LoadLevelAsync("load_main_menu_scene");
	}


}
