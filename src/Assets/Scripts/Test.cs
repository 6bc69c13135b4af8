/*
 * Runs the startup scene. Start keeps the screen awake, checks the save database and achievements,
 * resets resolution and picks a language. It then fades the publisher logo in and out, then the
 * developer logo, and loads the main menu asynchronously. Any key skips straight to the menu.
 */
using System.Collections;
using UnityEngine;

public class Test : MonoBehaviour
{
	private void Start()
	{
		// -1 is Unity's never-sleep timeout.
		Screen.sleepTimeout = -1;
		SavesManager.getI.checkDbVersion();
		AchievementsManager.getI.checkIfUserHasAchievementsInDB();
		SettingsManager.getI.resetResolution();
		tk2dSystem.CurrentPlatform = "1x";
		this.checkLang();
		base.StartCoroutine("showLogo");
	}

	private void loadMainMenu()
	{
		// Disabled so Update cannot start a second load on later key presses.
		base.enabled = false;
		Application.LoadLevelAsync("load_main_menu_scene");
	}

	private IEnumerator showLogo()
	{
		// state 0 shows the publisher logo, 1 the developer logo.
		tk2dSprite currentLogo = (this.state == 0) ? this.publisherLogo : this.developerLogo;
		currentLogo.gameObject.SetActive(true);
		while (true)
		{
			// Alpha rises by 0.02 every 0.01 s, about 50 steps per fade, plus a 1 s hold.
			currentLogo.color = new Color(1f, 1f, 1f, currentLogo.color.a + 0.02f);
			if (currentLogo.color.a >= 1f)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1f);
		while (true)
		{
			currentLogo.color = new Color(1f, 1f, 1f, currentLogo.color.a - 0.02f);
			if (currentLogo.color.a <= 0f)
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		if (this.state == 0)
		{
			this.state = 1;
			// The second run sees state 1 and ends in loadMainMenu.
			base.StartCoroutine("showLogo");
		}
		else
		{
			this.loadMainMenu();
		}
		yield break;
	}

	private void Update()
	{
		if (Input.anyKeyDown)
		{
			// Stopped by name, matching how it was started.
			base.StopCoroutine("showLogo");
			this.loadMainMenu();
		}
	}

	private void checkLang()
	{
		SavesManager.getI.checkDbVersion();
		// Only a "default" setting is replaced; a chosen language is kept.
		if (SettingsManager.getI.lang != "default")
		{
			return;
		}
		// Any system language not listed below falls back to "en".
		string lang = "en";
		switch (Application.systemLanguage)
		{
		case SystemLanguage.German:
			lang = "de";
			break;
		case SystemLanguage.Chinese:
			lang = "zh-CHS";
			break;
		case SystemLanguage.Spanish:
			lang = "es";
			break;
		case SystemLanguage.French:
			lang = "fr";
			break;
		case SystemLanguage.Italian:
			lang = "it";
			break;
		case SystemLanguage.Japanese:
			lang = "ja";
			break;
		case SystemLanguage.Korean:
			lang = "ko";
			break;
		case SystemLanguage.Polish:
			lang = "pl";
			break;
		case SystemLanguage.Russian:
			lang = "ru";
			break;
		case SystemLanguage.Portuguese:
			lang = "pt-BR";
			break;
		}
		LanguageManager.Instance.ChangeLanguage(lang);
		// Stored so the next launch skips the detection.
		SettingsManager.getI.lang = lang;
	}

	public tk2dSprite publisherLogo;

	public tk2dSprite developerLogo;

	private int state;
}
