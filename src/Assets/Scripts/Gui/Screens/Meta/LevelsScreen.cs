/*
 * Builds the level-select grid for one episode, then sends each click either into a chosen level
 * or into an unlock-all purchase. Start reads the episode and the player's done levels from the
 * profile and works out the highest playable level. It then styles every level button as starred,
 * replayable, open or locked, and collects the locked button names in mLockedLevels. OnClick uses
 * that list to choose between showing the price prompt and closing with the selected level. A Yes
 * in the prompt starts the purchase through DialogButtonClick, and OnLevelsOpened, registered with
 * InAppPurchase in Start, reopens every locked button and empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelsScreen : BaseGameScreen
{
    private Episode mEpisodeData = null;
    private int     mCurEpisode = 0;
    private Texture mBG;

    /// <summary>
    /// Names of the level buttons that Start styled as locked. OnClick reads it to show the
    /// purchase prompt instead of opening the level, and OnLevelsOpened empties it.
    /// </summary>
    private List<string> mLockedLevels = null;

    private YesNoDialog mYesNoDialog;
    private AppStoreConnectionDialog mConnectionDialog;

    /// <summary>
    /// True while a purchase is in progress; OnClick ignores every button until OnOperationComplete
    /// clears it.
    /// </summary>
    private bool mLockGUI;

    public LevelsScreen() { mPrefabId = "Prefabs/GUI/Screens/LevelsScreen"; }
    
    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);
    
        // Data for the next screen. OnClick or OnEscape fills it with backButton and, when a level
        // is chosen, selected_level.
        mScreenData = new GameScreenData();
    
        mEpisodeData = Data.TryGetData<Episode>("episode");
    }
    
    public void    Start()
    {
        base.Start();
        
        mCurEpisode = Data.TryGetData<int>("curEpisode");
        if (null == mEpisodeData)
        {
            Debug.LogError("No Episode Data in for Levels Screen");
        }
        
        // Star total shown in the "Stars" counter; only the first child with that name is updated.
        int totalStars = ProfileManager.Instance.GetCurProfile().GetCurStars(0, 5);
        foreach (GuiNumbers one in mCurrentObject.GetComponentsInChildren<GuiNumbers>())
        {
            if (one.name == "Stars") { one.mText = totalStars.ToString(); one.Resize(); break; }
        }
       
        mYesNoDialog = mCurrentObject.GetComponentInChildren<YesNoDialog>();

        mYesNoDialog.OnButtonClick += DialogButtonClick;

        mConnectionDialog = mCurrentObject.GetComponentInChildren<AppStoreConnectionDialog>();
        if( mConnectionDialog == null )
            Debug.LogError("no AppStoreConnectionDialog in screen");

		// Lets a completed unlock-all purchase restyle the locked buttons while this screen is
		// open.
		InAppPurchase.Instance.mOnLevelsOpened = OnLevelsOpened;

        IList<ProfileManager.LevelResult> doneLevels = ProfileManager.Instance.GetCurProfile().GetDoneLevels(mCurEpisode);
        if (null == doneLevels) { doneLevels = new List<ProfileManager.LevelResult>(); }
        
        // maxId is the index of the highest level the player may start without buying. Example:
        // done levels 0, 1 and 2 with level 2 completed (mRavelsCount nonzero) give maxId 3, so
        // the next level opens. If level 2 was only attempted, maxId stays 2. With no done levels
        // it stays 0, so only the first level is open.
        int maxId = 0;
        if (0 < doneLevels.Count) 
        {
            int maxOffset = 0;
            for (int i = 0; i < doneLevels.Count; ++i) 
            { 
                if ( doneLevels[i].mLevel > doneLevels[maxOffset].mLevel) 
                { 
                    maxOffset = i; 
                } 
            }
            
            ProfileManager.LevelResult last = doneLevels[maxOffset];
            maxId = (0 != last.mRavelsCount) ? last.mLevel + 1 : last.mLevel;
        }
            
        mBG = Resources.Load(mEpisodeData.TextureBackGroundName) as Texture2D;
        
        mCurrentObject.transform.Find("levels/backscreen").gameObject.GetComponent<GuiPanel>().mTexture = mBG;

        Texture2D icon = Resources.Load("GUI/LevelsScreen/level_icon2") as Texture2D;
        Texture2D iconDown = Resources.Load("GUI/LevelsScreen/level_icon_down2") as Texture2D;

        Texture2D iconLock = Resources.Load("GUI/LevelsScreen/level_closed") as Texture2D;
        Texture2D iconLockDown = Resources.Load("GUI/LevelsScreen/level_closed_down") as Texture2D;

        mLockedLevels = new List<string>();

        // Every GuiButton is treated as a level button except the dialog and navigation buttons
        // skipped by name below.
        foreach (GuiButton button in mCurrentObject.GetComponentsInChildren<GuiButton>())
        {
            if (button.name == "no") { continue; }
            if (button.name == "yes") { continue; }
            if (button.name == "back") { continue; }
            if (button.name == "ok") { continue; }
            if (button.name == "animation") { continue; }

            // The button's GuiPanel children serve as its star icons, indexed 0 to 2 below. All
            // start hidden, and only a completed level shows them.
            GuiPanel[] stars = button.GetComponentsInChildren<GuiPanel>();
            foreach (GuiPanel one in stars) { one.enabled = false; }
            
            ProfileManager.LevelResult level = null;

            // mLevel is an index into Levels, so a result matches the button whose level sits at
            // that index. If several results match, the last one wins.
            foreach (ProfileManager.LevelResult one in doneLevels)
            {
                if (mEpisodeData.Levels.Count > one.mLevel && mEpisodeData.Levels[one.mLevel].ButtonId == button.name)
                {
                    level = one;
                }
            }

		// SingleOrDefault throws if two levels share a ButtonId, so ButtonIds must be unique. A
		// null result means the button has no level in this episode.
		OneLevel current = mEpisodeData.Levels.SingleOrDefault((id) => id.ButtonId == button.name);

                if (level != null && level.mRavelsCount > 0) //done and unlocked
                {
                    // Each star shows once the score reaches its threshold. For example, a score
                    // that meets the first two thresholds but not the third lights two stars.
                    stars[0].enabled = level.mScore >= Core.mStarScores1;
                    stars[1].enabled = level.mScore >= Core.mStarScores2;
                    stars[2].enabled = level.mScore >= Core.mStarScores3;
                }
                else if (level != null && level.mRavelsCount == 0) //failed
                {
                    button.SetTextures(icon, iconDown);
                }
                else if (current != null && ((level == null && maxId >= mEpisodeData.Levels.IndexOf(current)) || OptionsManager.Instance.mLevelsOpened)) //next level to play, or all levels bought
                {
                    button.SetTextures(icon, iconDown);
                }
                else //locked
                {
                    button.SetTextures(iconLock, iconLockDown);

                    GuiNumbers number = button.gameObject.GetComponent<GuiNumbers>();
                    if (number != null) { number.enabled = false; }

			// Buttons with no level in this episode are hidden instead of locked, so they never
			// enter mLockedLevels.
			if (current == null) //filler
				{ 
					button.gameObject.active = false; 
				}
			else
			{
				mLockedLevels.Add(button.name);
			}
                }
        }
    }

    public override void   UninitScreen()
    {
        base.UninitScreen();
    }


    public override void OnEscape()
    {
        base.OnEscape();
        // Same exit as the back button: tells the next screen the player went back and releases
        // the episode background.
        mScreenData.AddData("backButton", true);

        Resources.UnloadAsset(mBG);

        CloseScreen();
    }

    public override bool OnClick(string _buttonId)
    {
        // Clicks are dropped during a purchase and while the unlock prompt is shown.
        if (mLockGUI)
            return false;

        if (mYesNoDialog.Active)
            return false;

	OneLevel current = mEpisodeData.Levels.SingleOrDefault((id) => id.ButtonId == _buttonId);

	if (_buttonId == "back")
        {
            mScreenData.AddData("backButton", true);

            Resources.UnloadAsset(mBG);

            CloseScreen();
            return true;
        }

	if (current != null)
	    {
            if (mLockedLevels.Contains(_buttonId))
            {
		// OEM builds offer no purchase, so a click on a locked level is consumed without a prompt.
		if (mYesNoDialog.Active || OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM)
			return true;
                string price = InAppPurchase.Instance.GetIAPPrice(OptionsManager.LevelsOpenedId);
                mYesNoDialog.SetData("Unlock all levels for " + price + "?");
                mYesNoDialog.SetActive(true);
             
                return true;
            }

		// Unlocked level: hand the chosen OneLevel to the next screen and close.
		mScreenData.AddData("backButton", false);
		mScreenData.AddData("selected_level", current);
		CloseScreen();
		return true;
	    }

        // Buttons that are neither back nor a level of this episode are not handled here.
        return false;
    }

    private void DialogButtonClick(bool _result)
    {
        // Only Yes starts a purchase; No does nothing here.
        if (!_result)
            return;

        if (mConnectionDialog != null)
            mConnectionDialog.SetActive(true);

        // The GUI stays locked until the store reports back through OnOperationComplete, which
        // also hides the connection dialog.
        mLockGUI = true;

        // Subscribed before Buy so the completion handler is in place however soon the store
        // answers.
        InAppPurchase.Instance.mOnOperationComplete += OnOperationComplete;
        InAppPurchase.Instance.Buy(OptionsManager.LevelsOpenedId);
    }

    private void OnOperationComplete()
    {
        mLockGUI = false;
        // Unsubscribing stops this handler from running again on later store operations.
        InAppPurchase.Instance.mOnOperationComplete -= OnOperationComplete;

        if (mConnectionDialog != null)
            mConnectionDialog.SetActive(false);
    }

	private void OnLevelsOpened()
	{
		Debug.Log("OnLevelsOpened");

		Texture2D icon = Resources.Load("GUI/LevelsScreen/level_icon2") as Texture2D;
		Texture2D iconDown = Resources.Load("GUI/LevelsScreen/level_icon_down2") as Texture2D;

		foreach (GuiButton button in mCurrentObject.GetComponentsInChildren<GuiButton>())
		{
			// Only buttons that Start locked are changed; filler buttons were deactivated and
			// never listed.
			if (!mLockedLevels.Contains(button.name))
				continue;

			button.SetTextures(icon, iconDown);

			GuiNumbers number = button.gameObject.GetComponent<GuiNumbers>();
			if (number != null) { number.enabled = true; }
		}

		// Clearing the list lets OnClick treat the formerly locked levels as open.
		mLockedLevels = new List<string>();
	}
}
