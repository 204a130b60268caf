/*
 * Shows a finished level's result: labels filled from the incoming screen data, a score that
 * counts up, a progress bar crossing three star thresholds, and a new-record badge. SetData copies
 * the values out of Data, and Start binds the named child labels and panels and fixes the bar's
 * pixel layout. On its first frame, Update checks once for whole-game or all-perfect completion.
 * After that, each frame moves score from mCurScore into mFinalScore, resizes the bar and reveals
 * stars as thresholds are passed. Buttons and Escape write the "replay" and "levels" flags into a
 * fresh mScreenData and close the screen.
 */
using System;

using UnityEngine;

public class LevelResultScreen : BaseGameScreen
{
    private GuiNumbers      mScore;
    /// <summary>
    /// Score shown so far; it grows toward the level score as mCurScore is drained into it.
    /// </summary>
    private float           mFinalScore;
    private float           mCurScore;
    /// <summary>
    /// Points per second for the count-up, set to half the score so the animation takes about two
    /// seconds.
    /// </summary>
    private float           mSpeed;
    private int             mRavelsCount;
    private string          mCurLevel;
    private int             mTimeScore;
    private int             mBallScore;
    private bool            mNewRecord;
    private TimeSpan        mLevelTime;

    private GuiPanel        mProgressPanel;
    private GuiPanel        mStarPanel1;
    private GuiPanel        mStarPanel2;
    private GuiPanel        mStarPanel3;
    private GuiPanel        mNewRecordPanel;
    private OkDialog        mOkDialog;

    /// <summary>
    /// Pixel width the progress bar may reach; Start shrinks it when the score is below the
    /// third-star threshold.
    /// </summary>
    private float mMaxProgress;

    private float mStar1ProgressBegin;
    private float mStar1ProgressEnd;

    private float mStar2ProgressBegin;
    private float mStar2ProgressEnd;

    private float mStar3ProgressBegin;
    private float mStar3ProgressEnd;

    private int mLevelsCount;
    private int mStarsCount;

    /// <summary>
    /// Set in Start and cleared on the first Update, so the completion messages are checked once
    /// per screen.
    /// </summary>
    private bool mNeedCheck;

    GameManager mGameManager;
    public LevelResultScreen()
    {
        mPrefabId = "Prefabs/GUI/Screens/LevelResult";
    }
    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);

        // Outgoing flags go into a new set, while the results of the finished level are read from
        // Data.
        mScreenData = new GameScreenData();

        mCurLevel = Data.TryGetData<string>("curLevel");
        mRavelsCount = Data.TryGetData<int>("ravelsCount");
        mLevelTime = Data.TryGetData<TimeSpan>("time");

        mBallScore = Data.TryGetData<int>("ballBonus");
        mTimeScore = Data.TryGetData<int>("timeBonus");
        mCurScore = Data.TryGetData<int>("score");
        mNewRecord = Data.TryGetData<bool>("newRecord");

        mLevelsCount = Data.TryGetData<int>("levelsCount");
        mStarsCount = Data.TryGetData<int>("starsCount");
    }

    public void Start()
    {
        base.Start();
        // For example, a score of 1000 counts up at 500 points per second, so it finishes in about
        // two seconds.
        mSpeed = mCurScore / 2.0f;

        GuiNumbers[] labels = mCurrentObject.GetComponentsInChildren<GuiNumbers>();
        foreach (GuiNumbers label in labels)
        { 
            if (label.name == "ballResult")
            {
                label.mText = string.Empty + mRavelsCount;
            }
            if (label.name == "levelNumber")
            {
                label.mText = mCurLevel;
            }
            if (label.name == "resultScore")
            {
                mScore = label;
            }
            if (label.name == "resultTime")
            {
                // The label's own text serves as the format string: {0} is whole minutes, {1} is
                // seconds within the minute and {2} is total seconds.
                label.mText  = string.Format(label.mText, (int)mLevelTime.TotalMinutes, mLevelTime.Seconds, (int)mLevelTime.TotalSeconds);
            }
            if (label.name == "ballScore")
            {
                label.mText  = string.Empty + mBallScore;
            }
            if (label.name == "timeScore")
            {
                label.mText  = string.Empty + mTimeScore;
            }
            // Every label, changed or not, is refitted to its text.
            label.Resize();
        }

        GuiPanel[] panels = mCurrentObject.GetComponentsInChildren<GuiPanel>();
        
        foreach(GuiPanel panel in panels)
        {
            if (panel.name == "star1")
            {
                mStarPanel1 = panel;
            }
            else if (panel.name == "star2")
            {
                mStarPanel2 = panel;
            }
            else if (panel.name == "star3")
            {
                mStarPanel3 = panel;
            }
            else if (panel.name == "Progress")
            {
                mProgressPanel = panel;
            }
            else if (panel.name == "newRecord")
            {
                mNewRecordPanel = panel;
            }
        }
        
        // The bar spans 346 px, in three star segments of 108 px each with 10 px gaps between them
        // (0–108, 118–226, 236–346).
        mMaxProgress        = 346.0f;
        
        mStar1ProgressBegin = 0.0f; 
        mStar1ProgressEnd   = 108.0f;
        
        mStar2ProgressBegin = 118.0f; 
        mStar2ProgressEnd   = 226.0f;
        
        mStar3ProgressBegin = 236.0f; 
        mStar3ProgressEnd   = mMaxProgress;
            // Below the third-star score, the cap is scaled by the score's share of that
            // threshold, rounded down to whole hundreds of the score. For example, a score of 1250
            // against a threshold of 2000 gives floor(12.5)/20 = 0.6, so the cap is 346 × 0.6 =
            // 207.6 px.
            mMaxProgress*=mCurScore < Core.mStarScores3 ? (Mathf.Floor((mCurScore/100.0f))/ (Core.mStarScores3/100.0f))  : 1.0f;

        // Stars and the record badge start hidden; their active state later marks whether they
        // have been revealed.
        mStarPanel1.gameObject.active = false;
        mStarPanel2.gameObject.active = false;
        mStarPanel3.gameObject.active = false;
        mNewRecordPanel.gameObject.active = false;

        mOkDialog  = mCurrentObject.GetComponentInChildren(typeof(OkDialog)) as OkDialog; 

        mNeedCheck = true;

        mGameManager = (GameManager) FindObjectOfType(typeof(GameManager));
        if(mGameManager == null)
        {
            Debug.LogError("No GameManager in level");
            return;
        }

        
    }

    public void Update()
    {
        base.Update();

        if (mNeedCheck)
        {
            mNeedCheck = false;
            // Three stars on every level counts as perfect; the profile flags stop the message
            // from appearing again in later sessions.
            if (!ProfileManager.Instance.PerfectWasDone && mStarsCount == mLevelsCount * 3)
            {
                ProfileManager.Instance.GameDone();
                ProfileManager.Instance.PerfectDone();
                mOkDialog.SetData("You have perfected every level! There are more levels coming soon, so keep an eye out for them!"); 
                mOkDialog.SetActive(true);
            }

            // This fires once the current profile has finished at least as many levels as exist.
            if (!ProfileManager.Instance.GameWasDone && ProfileManager.Instance.GetCurProfile().GetDoneLevelsCount() >= mLevelsCount)
            {
                ProfileManager.Instance.GameDone();
                mOkDialog.SetData("You have completed all the available levels! Why not revisit them and try to get three stars in each one?");
                mOkDialog.SetActive(true);
            }
        }

        if (mCurScore > 0)
        {
            // The score sound is restarted whenever it stops, for as long as points remain to
            // count.
            if (!SoundSystem.Instance.IsPlaying("ScoresSound"))
            {
                SoundSystem.Instance.PlaySound("ScoresSound");
            }

            float change = mSpeed* Time.deltaTime;
            // The last step is clamped so mCurScore ends at exactly zero and the full score moves
            // into mFinalScore.
            if (mCurScore - change < 0)
            {
                change = mCurScore;
            }
            
            mFinalScore += change;
            mCurScore   -= change;

            mScore.mText = Mathf.RoundToInt(mFinalScore).ToString();
            mScore.Resize();
            // Progress animation begin
            if (mFinalScore < Core.mStarScores1)
            {
                // Before the first star, the bar fills the first segment in proportion to score /
                // first threshold.
                mProgressPanel.mGuiRect.width = mFinalScore / Core.mStarScores1 * (mStar1ProgressEnd - mStar1ProgressBegin);
            }
            else if (mFinalScore >= Core.mStarScores1 && mFinalScore < Core.mStarScores2)
            {
                // Between the first and second thresholds, the bar starts at 118 px and fills the
                // second segment in proportion to the progress between them, skipping the 108–118
                // gap.
                mProgressPanel.mGuiRect.width = mStar2ProgressBegin + ( mFinalScore - Core.mStarScores1) / (Core.mStarScores2 - Core.mStarScores1) * (mStar2ProgressEnd - mStar2ProgressBegin);
            }
            else if (mFinalScore >= Core.mStarScores2)
            {
                mProgressPanel.mGuiRect.width = mStar3ProgressBegin + (mFinalScore - Core.mStarScores2) / (Core.mStarScores3 - Core.mStarScores2) * (mStar3ProgressEnd - mStar3ProgressBegin);
            }      
            // Clamps the bar to the cap from Start, so a score below the top threshold never fills
            // the whole track.
            if (mProgressPanel.mGuiRect.width > mMaxProgress)
            {
                mProgressPanel.mGuiRect.width = mMaxProgress;
            }  
        
            bool starReached = (mFinalScore >= Core.mStarScores1);
            if (starReached)
            {
                // A star's sound and animation play once, when its panel first turns on.
                if (!mStarPanel1.gameObject.active)
                {
                    SoundSystem.Instance.PlaySound("Star", false);
                    mStarPanel1.gameObject.active = starReached;
                    mStarPanel1.gameObject.animation.Play();
                }
            }
        
            starReached = (mFinalScore >= Core.mStarScores2);
            if (starReached)
            {
                if (!mStarPanel2.gameObject.active)
                {
                    SoundSystem.Instance.PlaySound("Star", false);
                    mStarPanel2.gameObject.active = starReached;
                    mStarPanel2.gameObject.animation.Play();
                }
            }    
        
            starReached = (mFinalScore >= Core.mStarScores3);
            if (starReached)
            {
                if (!mStarPanel3.gameObject.active)
                {               
                    SoundSystem.Instance.PlaySound("Star", false);
                    mStarPanel3.gameObject.active = starReached;
                    mStarPanel3.gameObject.animation.Play();
                }
            }
            // Progress animation end
           

        }
        else if (mNewRecord && !mNewRecordPanel.gameObject.active)
        {
            mNewRecordPanel.gameObject.active = true;
            SoundSystem.Instance.PlaySound("HiScores");
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();

        // Escape behaves like "next", with both flags false.
        mScreenData.AddData<bool>("replay", false);
        mScreenData.AddData<bool>("levels", false);

        CloseScreen();
    }

    public override bool OnClick(string _buttonId)
    {
        switch(_buttonId)
        {
            case "next":
            {
                mScreenData.AddData<bool>("replay", false);
                mScreenData.AddData<bool>("levels", false);
                
                CloseScreen();
                break;
            }

            case "replay":
            {
                mScreenData.AddData<bool>("replay", true);
                mScreenData.AddData<bool>("levels", false);

                // The replay flag goes to the next screen, and GameManager is also told to replay
                // the level directly.
                if(mGameManager != null)
                {
                    mGameManager.BroadcastMessage("OnLevelReplay", SendMessageOptions.DontRequireReceiver);
                    mGameManager.Replay();
                }

                CloseScreen();
                break;
            }

            case "levelsSelect":
            {
                mScreenData.AddData<bool>("replay", false);
                mScreenData.AddData<bool>("levels", true);

                CloseScreen();
                break;
            }

            default:
                return false;
        }
        return true;
    }
}
