/*
 * Holds sound, music, notification, sync and purchase flags plus the last hint use time, read from
 * and written to PlayerPrefs, with booleans stored as 0 or 1. Constructing an instance publishes
 * it as Instance. LoadOptions uses the current field values as defaults for missing keys, and
 * SaveOptions writes every field and then flushes.
 */
using UnityEngine;

// The game's options and purchases, kept in PlayerPrefs.
public class OptionsManager 
{
	public enum BuildType
	{
		OEM,
		GOOGLE
	}

	// OEM builds get every purchase for free (InAppPurchaseUnity)
	public static readonly BuildType CurrentBuildType = BuildType.GOOGLE;

	public const string TimerUnlockedId = "YOUR_PRODUCT_ID_TIMER_UNLOCKED";
	public const string LevelsOpenedId = "YOUR_PRODUCT_ID_LEVELS_OPENED";

	public static readonly bool NeedStatistic = true;
	public const string DdnaKey = "YOUR_DELTADNA_ENVIRONMENT_KEY";

	/// <summary>
	/// Null until an instance is constructed; a later construction replaces it.
	/// </summary>
	public static OptionsManager Instance { get; private set; }

	public bool mSoundOn = true;
	public bool mMusicOn = true;
	public bool mNotificationsOn = true;
	public bool mSyncAchievements;
	public bool mSyncLeaderboards;
	public bool mTimerUnlocked;
	public bool mLevelsOpened;

	// seconds since 2012-01-01
	public float mLastHintUseTime;

	public OptionsManager()
	{
		Instance = this;
	}

	public void LoadOptions()
	{
		// A missing key keeps the field's current value, e.g. sound stays on at first launch.
		mSoundOn = GetBool("sound_on", mSoundOn);
		mMusicOn = GetBool("music_on", mMusicOn);
		mNotificationsOn = GetBool("notifications_on", mNotificationsOn);
		mSyncAchievements = GetBool("sync_achievements", mSyncAchievements);
		mSyncLeaderboards = GetBool("sync_leaderboards", mSyncLeaderboards);
		mTimerUnlocked = GetBool("timer_unlocked", mTimerUnlocked);
		mLevelsOpened = GetBool("levels_opened", mLevelsOpened);
		mLastHintUseTime = PlayerPrefs.GetFloat("last_hint_use_time", mLastHintUseTime);
	}

	public void SaveOptions()
	{
		SetBool("sound_on", mSoundOn);
		SetBool("music_on", mMusicOn);
		SetBool("notifications_on", mNotificationsOn);
		SetBool("sync_achievements", mSyncAchievements);
		SetBool("sync_leaderboards", mSyncLeaderboards);
		SetBool("timer_unlocked", mTimerUnlocked);
		SetBool("levels_opened", mLevelsOpened);
		PlayerPrefs.SetFloat("last_hint_use_time", mLastHintUseTime);
		// Flushes all PlayerPrefs writes, including any pending writes made elsewhere.
		PlayerPrefs.Save();
	}

	private static bool GetBool(string _key, bool _default)
	{
		// Any nonzero stored integer reads as true.
		return PlayerPrefs.GetInt(_key, _default ? 1 : 0) != 0;
	}

	private static void SetBool(string _key, bool _value)
	{
		PlayerPrefs.SetInt(_key, _value ? 1 : 0);
	}
}
