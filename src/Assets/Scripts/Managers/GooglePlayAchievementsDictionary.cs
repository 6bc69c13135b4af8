public class GooglePlayAchievementsDictionary
{
	private static GooglePlayAchievementsDictionary mgr = new GooglePlayAchievementsDictionary();
	public static GooglePlayAchievementsDictionary getI
	{
		get
		{
			return mgr;
		}
	}

	//the platform id kept beside the achievement in the achievements table
	public string getAchievementName(string id)
	{
		return DbManager.instance.getDataFromTable("achievements", "id", id).getDataValue("gp_id");
	}
}
