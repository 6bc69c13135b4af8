/*
 * Settings access through getI. Sound, music, resolution, language, windowed and markers are read
 * from PlayerPrefs, which are seeded from the first settings row only when a key is missing; their
 * setters write PlayerPrefs alone. The perks always read and write the settings row directly, as
 * do the tutorial helpers. resetResolution applies the stored size to the screen.
 */
using System;
using Daedalic.Dbtool.Client;
using UnityEngine;

public class SettingsManager : MonoBehaviour {
	/// <summary>
	/// The static initializer builds one instance, and each later construction replaces it through
	/// the constructor, so getI returns the newest one.
	/// </summary>
	private static SettingsManager mgr = new SettingsManager();

	public SettingsManager() {
		mgr = this;
	}

	public static SettingsManager getI {
		get { return mgr; }
	}

	//sound level
	public int soundsLevel {
		// After the first read, PlayerPrefs is the source of the value, so later changes to the
		// database sound value are not seen. The stored value must parse as an integer; musicLevel
		// behaves the same way.
		get {
			if (!PlayerPrefs.HasKey("settings_sound")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetInt("settings_sound", Convert.ToInt32(settings.getDataValue("sound")));
			}
			return PlayerPrefs.GetInt("settings_sound");
		}
		set { PlayerPrefs.SetInt("settings_sound", value); }
	}

	//music level
	public int musicLevel {
		get {
			if (!PlayerPrefs.HasKey("settings_music")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetInt("settings_music", Convert.ToInt32(settings.getDataValue("music")));
			}
			return PlayerPrefs.GetInt("settings_music");
		}
		set { PlayerPrefs.SetInt("settings_music", value); }
	}

	/// <summary>
	/// _passivePerk only mirrors the last value read or written; the getter always fetches again
	/// from the database, and _activePerk works the same way.
	/// </summary>
	private string _passivePerk;
	public string passivePerk {
		get {
			DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
			_passivePerk = settings.getDataValue("passive_perk");
			return _passivePerk;
		}
		set {
			DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
			settings.setDataValue("passive_perk", value);
			DbManager.instance.save(settings);
			_passivePerk = value;
		}
	}

	private string _activePerk;
	public string activePerk {
		get {
			DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
			_activePerk = settings.getDataValue("active_perk");
			return _activePerk;
		}
		// Each write saves the settings row at once.
		set {
			DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
			settings.setDataValue("active_perk", value);
			DbManager.instance.save(settings);
			_activePerk = value;
		}
	}

	//resolution width
	public string resolutionWidth {
		get {
			if (!PlayerPrefs.HasKey("settings_resol_w")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetString("settings_resol_w", settings.getDataValue("resol_w"));
			}
			return PlayerPrefs.GetString("settings_resol_w");
		}
		set { PlayerPrefs.SetString("settings_resol_w", value); }
	}

	//resolution height
	public string resolutionHeight {
		get {
			if (!PlayerPrefs.HasKey("settings_resol_h")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetString("settings_resol_h", settings.getDataValue("resol_h"));
			}
			return PlayerPrefs.GetString("settings_resol_h");
		}
		set { PlayerPrefs.SetString("settings_resol_h", value); }
	}
	
	//lang
	public string lang {
		get {
			if (!PlayerPrefs.HasKey("settings_lang")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetString("settings_lang", settings.getDataValue("lang"));
			}
			return PlayerPrefs.GetString("settings_lang");
		}
		set { 
			PlayerPrefs.SetString("settings_lang", value);
		}
	}

	//IsWindowed
	public bool isWindowed {
		get {
			if (!PlayerPrefs.HasKey("settings_is_windowed")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetString("settings_is_windowed", settings.getDataValue("is_windowed"));
			}
			// The flag is kept as text, so Convert.ToBoolean needs True or False in any letter
			// case.
			return Convert.ToBoolean(PlayerPrefs.GetString("settings_is_windowed"));
		}
		set { PlayerPrefs.SetString("settings_is_windowed", value.ToString()); }
	}

	//Markers
	public bool markers {
		get {
			if (!PlayerPrefs.HasKey("settings_markers")) {
				DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
				PlayerPrefs.SetString("settings_markers", settings.getDataValue("markers"));
			}
			return Convert.ToBoolean(PlayerPrefs.GetString("settings_markers"));
		}
		set { PlayerPrefs.SetString("settings_markers", value.ToString()); }
	}

	/// <summary>
	/// A width of "0" means no valid saved size. In that case the last entry of Screen.resolutions
	/// is used, fullscreen whenever isWindowed is false.
	/// </summary>
	public void resetResolution() {
		if (getI.resolutionWidth != "0") {
			int width = Convert.ToInt32(getI.resolutionWidth);
			int height = Convert.ToInt32(getI.resolutionHeight);

			Resolution[] resolutions = Screen.resolutions;
			int indexOfActualResol = -1;

			// Linear search for an exact width and height match among the supported modes.
			for (int i = 0; i < resolutions.Length; i++) {
				if (resolutions[i].width == width && resolutions[i].height == height) {
					indexOfActualResol = i;
					break;
				}
			}

			if (indexOfActualResol != -1) {
				Screen.SetResolution(width, height, !getI.isWindowed);
			} else {
				// Saved size is not supported: fall back as in the "0" case, and store "0" so
				// later calls skip the search.
				Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, !getI.isWindowed);
				getI.resolutionWidth = "0";
				getI.resolutionHeight = "0";
			}
		} else {
			Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, !getI.isWindowed);
		}
	}

	
	/// <summary>
	/// Returns true only the first time a tutorial ID is asked for, since every call marks it as
	/// shown. Progress is a string of 0s and 1s: "0100" with ID 2 returns true and saves "0110",
	/// and asking again returns false. Only the first four characters are rebuilt, so IDs outside 0
	/// to 3 are never marked.
	/// </summary>
	public bool letMeShowTutorial(int tutorialID) {
		bool result = false;

		DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
		string t = settings.getDataValue("tutor_prgrs");
		if (t[tutorialID] == '0') {
			result = true;
		}

		string curProgr = string.Empty;
		for (int i = 0; i < 4; i++) {
			if (i != tutorialID)
				curProgr += t[i].ToString();
			else
				curProgr += "1";
		}
		settings.setDataValue("tutor_prgrs", curProgr);
		DbManager.instance.save(settings);

		return result;
	}

	/// <summary>
	/// Resets all four tutorial flags so each tutorial shows again.
	/// </summary>
	public void clearTutorialProgress() {
		DbObject settings = (DbObject)DbManager.instance.fetch("settings")[0];
		settings.setDataValue("tutor_prgrs", "0000");
		DbManager.instance.save(settings);
	}
}
