/*
 * Adds experience to the single character_specs row and raises the level once per
 * experience_levels threshold crossed. Each level adds that row's skill_points to
 * free_skill_points and posts newExperienceLevel. The gain is shown on the character only while
 * one exists.
 */
using System;

public class ExperienceManager
{
	private static ExperienceManager mgr = new ExperienceManager();
	public static ExperienceManager getI
	{
		get
		{
			return mgr;
		}
	}

	public void addExperience(int experience)
	{
		DbObject specs = DbManager.instance.fetch("character_specs")[0] as DbObject;
		int exp = Convert.ToInt32(specs.getDataValue("exp")) + experience;
		specs.setDataValue("exp", exp);

		//each level reached (thresholds in experience_levels) raises level and free skill points
		while (true)
		{
			int level = Convert.ToInt32(specs.getDataValue("level"));
			DbObject next = DbManager.instance.getDataFromTable("experience_levels", "level", (level + 1).ToString());
			// Thresholds are total experience. At level 2 with exp now 250, and levels 3 and 4 at
			// 100 and 200, two passes reach level 4; a missing next row ends the loop at the top
			// level.
			if (next == null || exp < Convert.ToInt32(next.getDataValue("exp")))
			{
				break;
			}
			specs.setDataValue("level", level + 1);
			specs.setDataValue("free_skill_points", Convert.ToInt32(specs.getDataValue("free_skill_points")) + Convert.ToInt32(next.getDataValue("skill_points")));
			DbManager.instance.save(specs);
			NotificationCenter.getI.postNotification("newExperienceLevel", null);
		}
		// Saves the new exp even when no level was gained.
		DbManager.instance.save(specs);

		if (Character.getInstance() != null)
		{
			Character.getInstance().addExperienceText(experience);
		}
	}
}
