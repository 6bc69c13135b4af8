/*
 * Resets and versions the save data against the Db text asset in Resources. beginNewGame rebuilds
 * each run table from that XML's records, and a change of difficulty does so too. checkDbVersion
 * hands the whole XML to DbManager when the stored db_version differs. Settings are not among the
 * reset tables, so they outlive a run.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

public class SavesManager
{
	private static SavesManager mgr = new SavesManager();
	public static SavesManager getI
	{
		get
		{
			return mgr;
		}
	}

	//the run's tables: put back to the default Db on a new game
	private string[] runTables = { "character", "character_inventory", "character_specs", "journal", "floors", "room_objects", "home_progress", "craft", "dictaphone", "quests" };

	private XmlDocument defaultDb()
	{
		XmlDocument doc = new XmlDocument();
		// Parsed anew on every call.
		doc.LoadXml(Resources.Load<TextAsset>("Db").text);
		return doc;
	}

	private DbObject settings
	{
		get { return DbManager.instance.fetch("settings")[0] as DbObject; }
	}

	public float currentDifficultyKoeff
	{
		get
		{
			// Example: difficulty 2 reads the var difficulty_2; the invariant culture makes a
			// value like 1.5 parse the same under any locale.
			return float.Parse(RandomGenerationAssistant.getI.getRandomGenerationVar("difficulty_" + settings.getDataValue("difficulty")), System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public void difficultyLevelChanged(string level)
	{
		DbObject s = settings;
		s.setDataValue("difficulty", level);
		DbManager.instance.save(s);
		// A difficulty change discards the current run.
		beginNewGame();
	}

	public void beginNewGame()
	{
		XmlDocument doc = defaultDb();
		foreach (string table in runTables)
		{
			DbManager.instance.clearTable(table);
			foreach (XmlNode node in doc.SelectNodes("//root/" + table + "/record"))
			{
				DbObject obj = new DbObject(table);
				// Every attribute of a record becomes a field of the same name, stored as a
				// string.
				foreach (XmlAttribute attr in node.Attributes)
				{
					obj.setDataValue(attr.Name, attr.Value);
				}
				DbManager.instance.insert(obj, true);
			}
		}
		//a new run: PerksManager.startWithPerks makes the active perk ready
		DbObject s = settings;
		s.setDataValue("active_perk_state", string.Empty);
		DbManager.instance.save(s);
		DbManager.instance.flush(Application.isPlaying);
	}

	public void checkDbVersion()
	{
		XmlDocument doc = defaultDb();
		XmlNode version = doc.SelectSingleNode("//root/settings/record/@db_version");
		// Compared as strings, so any difference, older or newer, reloads.
		if (settings.getDataValue("db_version") != version.Value)
		{
			DbManager.instance.loadWithOutsideSaves(doc.OuterXml);
		}
	}
}
