// Stands in for Google Play Games, Unity's Social API with Game Center, and Unity Analytics:
// no service is reached; calls are logged, nobody is ever signed in and every request answers false.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static void Activate() { UnityEngine.Debug.Log("PlayGamesPlatform: Activate (offline)"); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static Local Active = new Local();
		public static LocalUser localUser = new LocalUser();
		/// <summary>
		/// Unity's Social.CreateAchievement asks Social.Active for the achievement; this stub makes
		/// a plain Achievement.
		/// </summary>
		public static IAchievement CreateAchievement() { return new Achievement(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		/// <summary>
		/// Calls back at once with an empty array, while Unity's Social.LoadAchievements asks the
		/// active platform and answers asynchronously.
		/// </summary>
		public static void LoadAchievements(Action<IAchievement[]> callback) { Debug.Log("Social: load achievements (offline)"); callback(new IAchievement[0]); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { set; }
		bool completed { get; }
		void ReportProgress(Action<bool> callback);
	}

	public class Local
	{
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Debug.Log("Social: report " + achievementID + " " + progress + " (offline)"); callback(false); }
		public void ShowAchievementsUI() { Debug.Log("Social: show achievements (offline)"); }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser
	{
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { Debug.Log("Social: authenticate (offline)"); callback(false); }
	}

	public class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return false; } }
		public void ReportProgress(Action<bool> callback) { Social.Active.ReportProgress(id, percentCompleted, callback); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { Debug.Log("GameCenter: completion banner " + value); }
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string appId) { Debug.Log("UnityAnalytics: start (offline)"); }
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { Debug.Log("UnityAnalytics: " + customEventName); }
	}
}
