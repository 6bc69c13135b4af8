// Stands in for Smart Localization (LanguageManager). The project has no string tables: a text is its key.
public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

public class LanguageManager
{
	static LanguageManager instance;
	public static LanguageManager Instance { get { if (instance == null) instance = new LanguageManager(); return instance; } }

	public string language = "en";
	public event ChangeLanguageEventHandler OnChangeLanguage;

	public string GetTextValue(string key) { return key; }

	/// <summary>
	/// Unlike Smart Localization, this loads no language file; it only sets the name and notifies.
	/// </summary>
	public void ChangeLanguage(string languageName)
	{
		language = languageName;
		if (OnChangeLanguage != null) OnChangeLanguage(this);
	}
}
