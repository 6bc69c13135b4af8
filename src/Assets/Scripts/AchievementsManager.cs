/*
 * Keeps achievement unlocks in step between the platform's social service (Game Center on iOS,
 * Google Play Games on Android) and the local database's "achievements" table. achievementUnlocked
 * may start sign-in first, reports 100% progress through the platform-specific path, and then
 * marks the database row. When sign-in succeeds, syncWithDb loads the remote achievement list, and
 * achievementsLoadedForMobile merges it in both directions. The PlayerPrefs-backed ShowAuthRequest
 * flag decides whether an unlock may start sign-in, and the Android sign-in callback clears it
 * after the first attempt.
 */
using System;
using System.Xml;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms.Impl;

public class AchievementsManager : MonoBehaviour 
{
	public bool lockByDemo = false; //Unlocking achievements in the demo-version is disabled?
	
	private static AchievementsManager mgr = new AchievementsManager();
	public static AchievementsManager getI
	{
		get
		{
			return mgr;
		}
	}
	
	public bool isAuthenticated = false;
	
	private bool showAuthRequest = true;
	public bool ShowAuthRequest
	{
		get
		{
			// The saved value wins over the field once it exists, so the default of 1 is never
			// used here. Convert.ToBoolean maps any non-zero int to true.
			if(PlayerPrefs.HasKey("ShowAuthRequest"))
			{
				showAuthRequest = System.Convert.ToBoolean(PlayerPrefs.GetInt("ShowAuthRequest", 1));
			}
			return showAuthRequest;
		}
		set
		{
			showAuthRequest = value;
			// Stored as 1 or 0 because PlayerPrefs has no bool type.
			PlayerPrefs.SetInt("ShowAuthRequest", System.Convert.ToInt16(showAuthRequest));
		}
	}
	
	/**We are using different code for each platform*/
	public void achievementUnlocked(string achievementName)
	{
		// Sign-in goes through a callback, so the platform call below checks authenticated again
		// and skips the remote report if sign-in has not finished. The database row is still set
		// below, and syncWithDb re-reports it after sign-in because the remote entry is not
		// completed.
		if (!Social.localUser.authenticated)
		{
			if(ShowAuthRequest)
			{
				authenticate();
			}
		}
		// On platforms other than iPhone and Android, only the local database row is updated.
		switch(Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				achievementUnlockedOnIOS(achievementName);
			break;
			case RuntimePlatform.Android:
				achievementUnlockedOnAndroid(achievementName);
			break;
		}
		// The row is found by its "id" attribute. The exact string "True" is the value that
		// achievementsLoadedForMobile compares against.
		DbObject achievementInDb = DbManager.instance.getDataFromTable("achievements", "id", achievementName);
		achievementInDb.setDataValue("is_unlocked", "True");
		DbManager.instance.save(achievementInDb);
	}
	
	private void achievementUnlockedOnIOS(string achievementName)
	{
		try
		{
			if(Social.localUser.authenticated)
			{
				IAchievement achievement = Social.CreateAchievement();
				achievement.id = achievementName;
				achievement.percentCompleted = 100;
				achievement.ReportProgress(result => { // notice it takes a boolean function rather than just a boolean.
						if (result) {
							Debug.Log("Successfully reported progress");
						} else {
							Debug.Log("Failed to report progress");
						}
					});
			}
		}
		catch
		{
			Debug.Log("Horrible things happened! Achievement manager!!!");
		}
	}
	
	private void achievementUnlockedOnAndroid(string achievementName)
	{
		try
		{
			if(Social.localUser.authenticated)
			{
				// On Android the local id is passed through GooglePlayAchievementsDictionary
				// before reporting, while iOS reports the local id unchanged.
				Social.Active.ReportProgress(GooglePlayAchievementsDictionary.getI.getAchievementName(achievementName), 100, success => 
				{ 
					if (success) 
					{
						Debug.Log("Successfully reported progress");
					} 
					else 
					{
						Debug.Log("Failed to report progress");
					}
        		});
			}
		}
		catch
		{
			Debug.Log("Horrible things happened! Achievement manager!!!");
		}
	}
	
	/**Authentication and achievements synchronization functions*/
	public void authenticate()
	{
		Debug.Log("authenticate");
		Debug.Log("Social.localUser.authenticated = " + Social.localUser.authenticated);
		// Already signed in means no re-activation and no repeated sync.
		if (Social.localUser.authenticated)
		{
			return;
		}
		switch(Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				authenticateOnIOS();
			break;
			case RuntimePlatform.Android:
				authenticateOnAndroid();
			break;
		}
	}

    void authenticateOnIOS()
    {
        Social.localUser.Authenticate(onProcessAuthenticationIOS);
    }
	
	void onProcessAuthenticationIOS(bool success)
	{
		if(success)
		{
			GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
			// This callback is the only iOS path that triggers the database merge.
			syncWithDb(); //synchronization with local database (just for first time of authenticating)
		}
	}
	
	void authenticateOnAndroid()
	{
		Debug.Log("authenticateOnAndroid");

        // Exceptions from activation or sign-in are swallowed, so the callback never runs and
        // ShowAuthRequest keeps its value.
        try
        {
			// recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate(onProcessAuthenticationAndroid);
            }
        }
        catch
        {
        }
	}
	
	void onProcessAuthenticationAndroid(bool success)
	{
		Debug.Log("onProcessAuthenticationAndroid -> " + success);
		if(success)
		{
			syncWithDb(); //synchronization with local database (just for first time of authenticating)
		}
		// Cleared whether or not sign-in succeeded, so later unlocks no longer prompt.
		// showDefaultManager still calls authenticate directly.
		ShowAuthRequest = false;
	}
	
	public void showDefaultManager()
	{
		switch(Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				Social.ShowAchievementsUI();
			break;
			case RuntimePlatform.Android:
				// On Android, sign-in is attempted before the Play Games achievements UI is
				// opened.
				authenticate();
				Social.Active.ShowAchievementsUI();
			break;
		} 
	}
	
	/**This function is required to add achievements to database at games with older versions*/
	public void checkIfUserHasAchievementsInDB()
	{
		// An existing "achievements" element means nothing to do. Otherwise the element and all
		// its children are deep-copied from the bundled "Db" resource, appended, and the storage
		// is reloaded from its own XML.
		if(DbManager.instance.storage.FirstChild.SelectSingleNode("//achievements") != null)
			return;
		TextAsset defaultDbData = Resources.Load<TextAsset>("Db");
		XmlDocument defaultDbStorage = new XmlDocument();
		defaultDbStorage.LoadXml(defaultDbData.text);
		XmlNode newAchievementsNode = DbManager.instance.storage.ImportNode(defaultDbStorage.FirstChild.SelectSingleNode("//achievements"), true);
		DbManager.instance.storage.FirstChild.AppendChild(newAchievementsNode);
		DbManager.instance.loadWithOutsideSaves(DbManager.instance.storage.OuterXml);
	}
	
	/**Synchronize DB with GC-achievements list*/
	public void syncWithDb()
	{
		syncWithDbOnMobile();
	}
	
	private void syncWithDbOnMobile()
	{
		Social.LoadAchievements(achievementsLoadedForMobile);
	}
	
	private void achievementsLoadedForMobile(IAchievement[] userAchievementsList)
	{
		/**Unlocking achievements, which had been unlocked on another device (synchronization with GC)*/
		XmlNodeList achievementsNodeList =  DbManager.instance.storage.FirstChild.SelectSingleNode("//achievements").ChildNodes;
		// The merge compares every local row with every remote entry by id. Example: local "True"
		// while the remote entry is not completed calls achievementUnlocked, which reports it
		// again. Local not "True" while the remote entry is completed sets the XML attribute
		// straight to "True".
		for(int i = 0; i < achievementsNodeList.Count; i++)
		{
			string achievementId = achievementsNodeList[i].Attributes["id"].Value;
			string achievementStatus = achievementsNodeList[i].Attributes["is_unlocked"].Value;
		    for(int j = 0; j < userAchievementsList.Length; j++)
			{
				if(achievementStatus == "True")
				{
					if((userAchievementsList[j].id == achievementId) && !(userAchievementsList[j].completed))
					{
						achievementUnlocked(achievementId);
					}
				}
				else
				{
					if((userAchievementsList[j].id == achievementId) && userAchievementsList[j].completed)
					{
						achievementsNodeList[i].Attributes["is_unlocked"].Value = "True";
					}
				}
			}
		}
		
		// Reloading from the edited XML makes the attribute changes made directly on the nodes
		// take effect in DbManager.
		DbManager.instance.loadWithOutsideSaves(DbManager.instance.storage.OuterXml);
	}
}
