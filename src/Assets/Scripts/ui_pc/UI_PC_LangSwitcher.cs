/*
 * Lets the player pick the interface language from an icon menu and stores the choice in settings.
 * Awake applies the stored language, hooks up the opener, the back button and every icon, then
 * shows the current language's sprite. Both ways of closing the menu copy the active language back
 * into settings and refresh that sprite.
 */
using UnityEngine;

public class UI_PC_LangSwitcher : MonoBehaviour
{
	public tk2dUIItem[] langIcons;
	public GameObject langMenu;
	public tk2dSprite langImage;
	public tk2dUIItem backBtn;


	void Awake()
	{
		LanguageManager.Instance.ChangeLanguage(SettingsManager.getI.lang);
		backBtn.OnUp += closeLangMenu;
		GetComponent<tk2dUIItem>().OnUp += showLangMenu;
		for (int i = 0; i < this.langIcons.Length; i++) {
			langIcons[i].OnUpUIItem += onLangIconClick;
		}
		refresh();
	}
	
	private void showLangMenu()
	{
		langMenu.SetActive(true);
		for (var i = 0; i < langIcons.Length; i++) {
			langIcons[i].GetComponent<tk2dSprite>().color = Color.white;
		}
		// Icons are found by child name, so each child must be named exactly like the language
		// string; the active one is dimmed to a quarter of its opacity.
		langMenu.transform.FindChild(LanguageManager.Instance.language).GetComponent<tk2dSprite>().color = new Color(1,1,1,0.25f);
	}
	
	private void onLangIconClick(tk2dUIItem langBtn)
	{
		LanguageManager.Instance.ChangeLanguage(langBtn.name);
		closeLangMenu();
	}
	
	private void closeLangMenu()
	{
		SettingsManager.getI.lang = LanguageManager.Instance.language;
		langMenu.SetActive(false);
		refresh();
	}
	
	private void refresh()
	{
		langImage.SetSprite(LanguageManager.Instance.language);
	}
	
}
