/*
 * Tracks the chosen active perk's run state in settings.active_perk_state. The state is empty
 * until startWithPerks sets it to ready; after use it becomes prepared, used or a countdown
 * string, and a countdown steps back to ready. Each state change is saved and posts uiUpdatePerks.
 * The class also counts known rooms and unlocks perks whose rooms_to_unlock is reached, marking
 * them new until getNewPerks returns them.
 */
using System;
using System.Collections;

public class PerksManager
{
	private static PerksManager mgr = new PerksManager();
	public static PerksManager getI
	{
		get
		{
			return mgr;
		}
	}

	public string passivePerk
	{
		get { return SettingsManager.getI.passivePerk; }
	}

	/// <summary>
	/// Fetched afresh on each use, so every read sees the first settings row as last saved.
	/// </summary>
	private DbObject settings
	{
		get { return DbManager.instance.fetch("settings")[0] as DbObject; }
	}

	public string getStateOfCurrentActivePerk()
	{
		return settings.getDataValue("active_perk_state");
	}

	public void setStateForCurrentActivePerk(string state)
	{
		DbObject s = settings;
		s.setDataValue("active_perk_state", state);
		DbManager.instance.save(s);
		NotificationCenter.getI.postNotification("uiUpdatePerks", null);
	}

	public void useActivePerk()
	{
		DbObject perk = DbManager.instance.getDataFromTable("perks", "name", SettingsManager.getI.activePerk);
		// Only a ready perk is used; a kind other than the three below leaves the state as it is.
		if (perk == null || getStateOfCurrentActivePerk() != "ready")
		{
			return;
		}
		switch (perk.getDataValue("kind"))
		{
		case "prepare":
			setStateForCurrentActivePerk("prepared");
			break;
		case "once":
			setStateForCurrentActivePerk("used");
			break;
		case "cooldown":
			// The cooldown value becomes the state: 3 takes three calls to characterPathIteration,
			// going 3, 2, 1, then ready.
			setStateForCurrentActivePerk(perk.getDataValue("cooldown"));
			break;
		}
	}

	//a hunger step: a countdown goes down to ready
	public void characterPathIteration()
	{
		int countdown;
		// Only numeric states count down; ready, prepared, used and empty are left alone.
		if (int.TryParse(getStateOfCurrentActivePerk(), out countdown))
		{
			setStateForCurrentActivePerk(countdown > 1 ? (countdown - 1).ToString() : "ready");
		}
	}

	//a new run (state cleared by SavesManager.beginNewGame) begins with its active perk ready
	public void startWithPerks()
	{
		if (SettingsManager.getI.activePerk != string.Empty && getStateOfCurrentActivePerk() == string.Empty)
		{
			setStateForCurrentActivePerk("ready");
		}
	}

	//a newly known room counts towards the perks' unlock thresholds
	public void checkForNewPerks()
	{
		DbObject s = settings;
		int rooms = Convert.ToInt32(s.getDataValue("known_rooms")) + 1;
		s.setDataValue("known_rooms", rooms);
		DbManager.instance.save(s);

		DbManager.instance.addEqualCriteria("is_unlocked", "False");
		foreach (DbObject perk in DbManager.instance.fetch("perks"))
		{
			// Example: with known_rooms now 5, a locked perk needing 5 unlocks and one needing 6
			// waits.
			if (rooms >= Convert.ToInt32(perk.getDataValue("rooms_to_unlock")))
			{
				perk.setDataValue("is_unlocked", "True");
				perk.setDataValue("is_new", "True");
				DbManager.instance.save(perk);
			}
		}
	}

	//the perks unlocked since last asked
	public ArrayList getNewPerks()
	{
		DbManager.instance.addEqualCriteria("is_new", "True");
		ArrayList perks = DbManager.instance.fetch("perks");
		foreach (DbObject perk in perks)
		{
			// Clearing the flag means each unlocked perk is reported once.
			perk.setDataValue("is_new", "False");
			DbManager.instance.save(perk);
		}
		return perks;
	}
}
