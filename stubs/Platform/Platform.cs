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
		public static ISocialPlatform Active = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static IAchievement CreateAchievement() { return new Achievement(); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		void ReportProgress(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void LoadAchievements(Action<IAchievement[]> callback);
	}

	public class Local : ISocialPlatform
	{
		ILocalUser user = new LocalUser();
		public ILocalUser localUser { get { return user; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Debug.Log("Social: report " + achievementID + " " + progress + " (offline)"); callback(false); }
		public void ShowAchievementsUI() { Debug.Log("Social: show achievements (offline)"); }
		public void LoadAchievements(Action<IAchievement[]> callback) { Debug.Log("Social: load achievements (offline)"); callback(new IAchievement[0]); }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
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
