/*
 * Shows the home's furniture from the first "home_progress" row and unlocks achievements tied to
 * furniture levels. Awake forces bed and door to level 3 under passive perk "PASSIVE_PERK_4" and
 * registers refresh for "refreshHome". refresh builds sprite names from stored levels, for example
 * bed "3" gives "bed_3".
 */
using UnityEngine;

public class Home : MonoBehaviour 
{
	public tk2dSprite door;
	public tk2dSprite table;
	public tk2dSprite bed;
	public tk2dSprite kitchen;
	public tk2dSprite vase;
	
	void Awake()
	{
		if(SettingsManager.getI.passivePerk == "PASSIVE_PERK_4")
		{
			DbObject homeData = DbManager.instance.fetch("home_progress")[0] as DbObject;
			homeData.setDataValue("bed", "3");
			homeData.setDataValue("door", "3");
			DbManager.instance.save(homeData);
			// Flushed at once so the forced levels are written before refresh reads them.
			DbManager.instance.flush(Application.isPlaying);
		}
		
		NotificationCenter.getI.addCallback("refreshHome", refresh);
	}
	
	private void refresh(object sender_in)
	{
		DbObject homeData = DbManager.instance.fetch("home_progress")[0] as DbObject;
		bed.SetSprite("bed_"+homeData.getDataValue("bed"));
		table.SetSprite("table_"+homeData.getDataValue("table"));
		door.SetSprite("door_opened_"+homeData.getDataValue("door"));
		kitchen.SetSprite("kitchen_"+homeData.getDataValue("kitchen"));
		// The vase sprite is driven by the "rose" column.
		vase.SetSprite("vase_"+homeData.getDataValue("rose"));
		// These checks run on every refresh, so achievementUnlocked is called again each time
		// while a level holds: table 4, bed 3 or door 3.
		if(homeData.getDataValue("table") == "4")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_26");
		}
		
		
		if(homeData.getDataValue("bed") == "3")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_21");
		}
		
		
		if(homeData.getDataValue("door") == "3")
		{
			AchievementsManager.getI.achievementUnlocked("achievement_11");
		}
	}

}
