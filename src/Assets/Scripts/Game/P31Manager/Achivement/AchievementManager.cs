/*
 * Lazily created singleton that tracks unlocked achievement ids, saved in PlayerPrefs as a
 * ';'-joined list, plus a bit mask of cat positions pushed. SetData must be called before
 * AchievementDone records anything, because it loads the saved list. AchievementDone stores a new,
 * non-disabled id, reports it through SocialManager or flags a later sync, queues a pop-up and
 * saves. When SocialManager delivers the platform's achievements, ids missing locally are added
 * and local ids missing from the platform are reported again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementManager 
{	
    public enum CatPosition
    {
        /// <summary>
        /// Bit flags: pushes at all three positions OR together to 7.
        /// </summary>
        MAIN_MENU    = 0x1,
        GAME         = 0x2,
        EPISODE_SCREEN = 0x4,
    }

    public static readonly Dictionary<int, string> mLinks = new Dictionary<int, string>() {   { 101, "YOUR_ACHIEVEMENT_ID_01" }, 
                                                                                              { 102, "YOUR_ACHIEVEMENT_ID_02" }, 
                                                                                              { 103, "YOUR_ACHIEVEMENT_ID_03" },
                                                                                              { 104, "YOUR_ACHIEVEMENT_ID_04" },
                                                                                              { 105, "YOUR_ACHIEVEMENT_ID_05" },
                                                                                              { 106, "YOUR_ACHIEVEMENT_ID_06" },
																							  { 111, "YOUR_ACHIEVEMENT_ID_07" },
																							  { 112, "YOUR_ACHIEVEMENT_ID_08" },
																							  { 113, "YOUR_ACHIEVEMENT_ID_09" },
																							  { 114, "YOUR_ACHIEVEMENT_ID_10" },
																							  { 115, "YOUR_ACHIEVEMENT_ID_11" },
                                                                                              { 116, "YOUR_ACHIEVEMENT_ID_12" },};

    private static AchievementManager mInstance;
	private AchievementGUIManager mGuiManager;
	private List<string> mAcceptedAchievements;
    private int mPushes;

    /// <summary>
    /// Disabled ids are refused by AchievementDone; this list is not saved.
    /// </summary>
    private List<string> mDisabled = new List<string>();

    private AchievementManager()
    {
        // Subscribes once, when the single instance is created.
        SocialManager.mOnLoadAchievements    += new Action<UnityEngine.SocialPlatforms.IAchievement[]>(OnLoadAchievements);
        SocialManager.mOnReportAchievementDone += new Action<bool>(OnReportAchievementDone);
	}

    public static AchievementManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AchievementManager();
            }
            return mInstance;
        }
    }

    public void Disable(string achievement)
    {
        if (!mDisabled.Contains(achievement))
        {
            mDisabled.Add(achievement);
        }
    }

    public void Enable(string achievement)
    {
        if (mDisabled.Contains(achievement))
        {
            mDisabled.Remove(achievement);
        }
    }

    public void SetData(AchievementGUIManager _guiManager)
	{
		if (_guiManager == null)
		{
			throw new System.ArgumentNullException("_guiManager is null");
		}
		
		mGuiManager = _guiManager;
		
		Load();
	}
	
	public void AchievementDone(string _id)
	{
		// The list is null until SetData loads it, so earlier calls do nothing; ids already
		// recorded are ignored.
		if (mAcceptedAchievements == null || mAcceptedAchievements.Contains(_id))
		{
			return;
		}

        if (mDisabled.Contains(_id))
        {
            return;
        }

        Debug.Log("AchievementDone: " + _id);

		mAcceptedAchievements.Add(_id);

        if (SocialManager.IsGCAvailable())
        {
            SocialManager.ReportAchievement(_id);
        }
        else
        {
            // Without the platform, the id is still recorded locally and the sync flag is saved in
            // the options.
            OptionsManager.Instance.mSyncAchievements = true;
            OptionsManager.Instance.SaveOptions();
        }
        
		if (mGuiManager != null)
        {
			mGuiManager.ShowAchievement(_id);
        }

        Save();
	}

	
	private void Load()
	{
		mAcceptedAchievements = new List<string>();
		
		string progressStr = string.Empty;
		
		if (PlayerPrefs.HasKey("achievement_progress"))
		{
			progressStr = PlayerPrefs.GetString("achievement_progress");
		}

        mPushes = PlayerPrefs.GetInt("kitty_progress", 0);


        // An empty saved string splits into one empty entry, which is skipped below.
        string[] ids = progressStr.Split(new char[] { ';' });
		
		foreach (string id in ids)
		{
			if (!string.IsNullOrEmpty(id))
			{
				mAcceptedAchievements.Add(id);
			}
		}
	}
	
	private void Save()
	{
		string progressStr = string.Empty;
		
		foreach(string achive in mAcceptedAchievements)
		{
			progressStr += achive + ";";
		}
		
		// Trim drops the trailing separator: ids a and b give "a;b;" and then "a;b".
		progressStr = progressStr.Trim(new char[] { ';' });
		
		PlayerPrefs.SetString("achievement_progress", progressStr);
	}
	
	/// <summary>
	/// Resets stored progress and the push mask; the disabled list is not touched.
	/// </summary>
	public void Clear()
	{
		PlayerPrefs.SetString("achievement_progress", string.Empty);
        PlayerPrefs.SetInt("kitty_progress", 0);
        mPushes = 0;

		if(mAcceptedAchievements != null)
		{
			mAcceptedAchievements.Clear();
		}
	}

    private void OnReportAchievementDone(bool _result)
    {
        Debug.Log("OnReportAchievementDone: " + _result);
    }


	private void OnLoadAchievements(UnityEngine.SocialPlatforms.IAchievement[] _achieves)
	{
		// Starts as a copy of the local ids; ids the platform confirms are removed, leaving those
		// only known locally. Local {A, B} and platform {B, C} give the list {A, B, C}, and A is
		// reported.
		List<String> temp = new List<string>(mAcceptedAchievements);

		foreach(UnityEngine.SocialPlatforms.IAchievement achieve in _achieves)
		{
			if(!mAcceptedAchievements.Contains(achieve.id))
			{
				mAcceptedAchievements.Add(achieve.id);
			}
			else
			{
				temp.Remove(achieve.id);
			}
		}
		
		
		foreach(string id in temp)
		{
			SocialManager.ReportAchievement(id);
		}

        Save();
	}

    public void PushTheCat(CatPosition _position)
    {
        // Once all three positions are recorded, further pushes change nothing.
        if (mPushes == 7) // 3 positions
        {
            return;
        }

        // OR makes repeated pushes at one position count once: MAIN_MENU then GAME gives 1 | 2 =
        // 3, and EPISODE_SCREEN then gives 7.
        mPushes |= (int)_position;

        PlayerPrefs.SetInt("kitty_progress", mPushes);

        // Fires only on the push that completes the mask; AchievementDone may still ignore it if
        // SetData has not run or the id is disabled.
        if (mPushes == 7)
        {
            AchievementDone("YOUR_ACHIEVEMENT_ID_18");
        }
    }
}
