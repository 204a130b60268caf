// Stand-in for Unity's Social API: a sign-in service that never signs in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> _callback);
	}

	public interface IAchievement
	{
		string id { get; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			/// <summary>
			/// Sign-in always fails here, so authenticated stays false; in Unity the outcome
			/// depends on the active social platform.
			/// </summary>
			public void Authenticate(Action<bool> _callback) { _callback(false); }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportProgress(string _achievementId, double _progress, Action<bool> _callback) { _callback(false); }
		public static void ReportScore(long _score, string _board, Action<bool> _callback) { _callback(false); }
		public static void LoadAchievements(Action<IAchievement[]> _callback) { _callback(new IAchievement[0]); }
		public static void ShowAchievementsUI() { Console.WriteLine("[social] achievements UI"); }
		public static void ShowLeaderboardUI() { Console.WriteLine("[social] leaderboard UI"); }
	}
}
