/*
 * Signs in through Social.localUser, and on success sends, through TrySyncGC, the achievements and
 * scores that OptionsManager marks as not yet sent; the options' flags are then cleared and saved.
 * The Show*GUI calls open the Social UI when signed in and start sign-in otherwise. Scores go to
 * one leaderboard per episode, indexed by episode number, plus one board for the total.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// The game's side of Unity's Social API: sign-in, achievements and leaderboards.
public static class SocialManager
{
	/// <summary>
	/// These callbacks are handed straight to the Social calls, so whatever is set here receives
	/// their results.
	/// </summary>
	public static Action<IAchievement[]> mOnLoadAchievements;
	public static Action<bool> mOnReportAchievementDone;

	// one leaderboard per episode
	private static readonly string[] mEpisodeLeaderboards = { "YOUR_LEADERBOARD_ID_01", "YOUR_LEADERBOARD_ID_02",
		"YOUR_LEADERBOARD_ID_03", "YOUR_LEADERBOARD_ID_04", "YOUR_LEADERBOARD_ID_05", "YOUR_LEADERBOARD_ID_06" };
	private const string mSummLeaderboard = "YOUR_LEADERBOARD_ID_TOTAL";

	public static void Init()
	{
		Social.localUser.Authenticate(OnAuthenticate);
	}

	public static void Start()
	{
		TrySyncGC();
	}

	// Sends what was done while signed out
	public static void TrySyncGC()
	{
		// While signed out, the sync flags stay set, so the next successful sign-in sends
		// everything.
		if (!IsGCAvailable())
			return;

		OptionsManager options = OptionsManager.Instance;
		if (options.mSyncAchievements)
			Social.LoadAchievements(mOnLoadAchievements);

		if (options.mSyncLeaderboards)
		{
			ProfileManager.Profile profile = ProfileManager.Instance.GetCurProfile();
			// Each episode's score is the sum of its levels' best scores; for example, levels of
			// 300 and 450 send 750 to that episode's board. Episodes with no score are skipped.
			for (int i = 0; i < mEpisodeLeaderboards.Length; i++)
			{
				int score = 0;
				foreach (ProfileManager.LevelResult level in profile.GetDoneLevels(i))
					score += level.mScore;
				if (score > 0)
					ReportHiScore(i, score);
			}
			// The total is sent even when it is zero.
			ReportSummScore(profile.CurScores);
		}

		// The flags are cleared once the reports are started, whether or not they later succeed.
		options.mSyncAchievements = false;
		options.mSyncLeaderboards = false;
		options.SaveOptions();
	}

	public static bool IsGCAvailable()
	{
		return Social.localUser.authenticated;
	}

	public static void ReportAchievement(string _id)
	{
		Social.ReportProgress(_id, 100.0, mOnReportAchievementDone);
	}

	public static void ReportHiScore(int _episode, int _score)
	{
		// _episode indexes the six board ids, so only 0 to 5 are valid.
		Social.ReportScore(_score, mEpisodeLeaderboards[_episode], OnReportScore);
	}

	public static void ReportSummScore(int _score)
	{
		Social.ReportScore(_score, mSummLeaderboard, OnReportScore);
	}

	public static void ShowAchievementsGUI()
	{
		if (IsGCAvailable())
			Social.ShowAchievementsUI();
		else
			Init();
	}

	public static void ShowLeaderboardGUI()
	{
		if (IsGCAvailable())
			Social.ShowLeaderboardUI();
		else
			Init();
	}

	private static void OnAuthenticate(bool _success)
	{
		Debug.Log("Social authenticate: " + _success);
		if (_success)
			TrySyncGC();
	}

	private static void OnReportScore(bool _success)
	{
		Debug.Log("Social report score: " + _success);
	}
}
