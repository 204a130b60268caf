/*
 * Runs the in-level HUD and pause flow: it shows the used-ravel counter, a pause menu, an
 * hour-based hint cooldown with an optional timer-unlock purchase, and a hint-help popup. Start
 * looks up the GameManager and the prefab's child widgets, registers the level-done and hint-help
 * callbacks, and starts the level clock. Button clicks arrive through OnClick, which either acts
 * on the GameManager in place or writes result flags into mScreenData and closes the screen. Time
 * spent in the pause menu and waiting on a purchase is gathered in mPauseTime and mLockTime and
 * subtracted from the level time reported in OnLevelDone.
 */
using System;

using UnityEngine;

public class GameScreen : BaseGameScreen
{   
    private GameManager mGameManager;
    private GuiPanel mMenu;
    private GuiPanel mHintHelp;
    private bool mMenuActive;
    private bool mHintHelpActive;
    private GuiNumbers mRavelsCountLabel;
    /// <summary>
    /// Running total of time spent with the pause menu open; SwitchMenu adds to it each time the
    /// menu closes.
    /// </summary>
    private System.TimeSpan mPauseTime = new System.TimeSpan(0);
    /// <summary>
    /// Last counter value written to the label, so Update only rebuilds the text when UsedRavels
    /// changes.
    /// </summary>
    private int mLastRavelsCount;
    private DateTime mStartTime;
    private YesNoDialog mYesNoDialog;
    private OkDialog    mOkDialog;
    private GuiButton mHintButton;
    /// <summary>
    /// NONE means no hint has been shown on this screen yet, ACTIVE means a hint is on screen, and
    /// HIDED means one was shown and then hidden; the cooldown prompts apply only in NONE.
    /// </summary>
    private enum HintState
    {
        NONE = 0,
        ACTIVE,
        HIDED
    }
    private HintState mHintState;
    private Texture mHintNorm;
    private Texture mHintPressed;
    private Texture mHintUsedNorm;
    private Texture mHintUsedPressed;
    private Texture mHintHideNorm;
    private Texture mHintHidePressed;
    private Texture mHintTimerNorm;
    private Texture mHintTimerPressed;
    private Texture mNoNorm;
    private Texture mNoPressed;
    private Texture mWaitNorm;
    private Texture mWaitPressed;
    private AppStoreConnectionDialog mConnectionDialog;
    /// <summary>
    /// While true, OnClick ignores every button; it is set when a timer-unlock purchase starts and
    /// cleared when the store reports completion.
    /// </summary>
    private bool mLockGUI = false;
    private DateTime mStartLockTime;
    private TimeSpan mLockTime;

    /// <summary>
    /// Time the menu was last opened; used to measure how long it stayed open.
    /// </summary>
    private DateTime mPauseStart;
    /// <summary>
    /// True from the moment the menu opens until its show animation ends; Update then freezes time,
    /// and SwitchMenu refuses to toggle while it is set.
    /// </summary>
    private bool mMenuActivated;

	public GameScreen()
    {
        mPrefabId = "Prefabs/GUI/Screens/GameScreen";
    }

    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);

        // A fresh result set replaces whatever the base stored, with every exit flag defaulting to
        // false; the screen that runs next reads these flags.
        mScreenData = new GameScreenData();

        mScreenData.AddData<bool>("quit", false);
        mScreenData.AddData<bool>("changeLevel", false);
        mScreenData.AddData<bool>("skip", false);
        mScreenData.AddData<bool>("restart", false);
    }

    public void Start()
    {
        base.Start();
        
        // Assigned rather than added, so this screen replaces any earlier timer-unlock listener
        // and refreshes the hint icon when the unlock arrives.
        InAppPurchase.Instance.mOnTimerUnlocked = OnUnlockHints;

        mGameManager = (GameManager) FindObjectOfType(typeof(GameManager));
        // Each early return in Start leaves the remaining fields unset, and later methods use them
        // without checks.
        if(mGameManager == null)
        {
            Debug.LogError("No GameManager in level");
            return;
        }

        mHintNorm = (Texture)Resources.Load("GUI/hint1");
        mHintPressed = (Texture)Resources.Load("GUI/hint1_pressed");
        mHintUsedNorm = (Texture)Resources.Load("GUI/hint2");
        mHintUsedPressed = (Texture)Resources.Load("GUI/hint2_pressed");
        mHintHideNorm = (Texture)Resources.Load("GUI/hint3");
        mHintHidePressed = (Texture)Resources.Load("GUI/hint3_pressed");
        mHintTimerNorm = (Texture)Resources.Load("GUI/hint4");
        mHintTimerPressed = (Texture)Resources.Load("GUI/hint4_pressed");
        mNoNorm = (Texture)Resources.Load("GUI/No");
        mNoPressed = (Texture)Resources.Load("GUI/No_press");
        mWaitNorm = (Texture)Resources.Load("GUI/I_ll_ wait");
        mWaitPressed = (Texture)Resources.Load("GUI/I_ll_ wait_press");

        mRavelsCountLabel = mCurrentObject.transform.Find("ravelsCount").gameObject.GetComponent<GuiNumbers>();
        if(mRavelsCountLabel == null)
        {
            Debug.LogError("Can't find Ravel counter label Object on Level!");
            return;
        }

        mHintButton = mCurrentObject.transform.Find("hint").gameObject.GetComponent<GuiButton>();
        if(mHintButton == null)
        {
            Debug.LogError("Can't find Hint button label Object on Level!");
            return;
        }

        // The counter text has a leading space, and Resize refits the label to the new text.
        mRavelsCountLabel.mText = string.Format(" {0}", mGameManager.UsedRavels);
        mRavelsCountLabel.Resize();
        mLastRavelsCount = mGameManager.UsedRavels;
        // GameManager calls back into this screen when the level ends and when the hint help
        // should appear.
        mGameManager.mOnLevelDone = OnLevelDone;
        mGameManager.mOnShowHintHelp = OnHintHelp;

        mMenuActive = false;
        mMenu = mCurrentObject.transform.Find("panel").gameObject.GetComponent<GuiPanel>();

        // The pause menu starts hidden; SwitchMenu turns it on and off.
        mMenu.gameObject.SetActiveRecursively(mMenuActive);

        mHintHelpActive = false;
        mHintHelp = mCurrentObject.transform.Find("unlockHelp").gameObject.GetComponent<GuiPanel>();
        mHintHelp.SetEnabled(mHintHelpActive);

        mConnectionDialog = mCurrentObject.GetComponentInChildren(typeof(AppStoreConnectionDialog)) as AppStoreConnectionDialog;

        mYesNoDialog = mCurrentObject.transform.Find("YesNoDialog").gameObject.GetComponent<YesNoDialog>();
        mOkDialog    = mCurrentObject.GetComponentInChildren(typeof(OkDialog)) as OkDialog;

        // Level time is measured from here; OnLevelDone subtracts pause and lock durations from
        // it.
        mStartTime = DateTime.Now;
        mGameManager.BroadcastMessage("OnLevelBegin", SendMessageOptions.DontRequireReceiver);

        // Chooses the hint button's starting icon from the state and the cooldown.
        InitHintGUI();
        // Both achievements stay enabled only while this screen is open; CloseScreen disables them
        // again.
        AchievementManager.Instance.Enable("ACHIEVEMENT_ID_1");
        AchievementManager.Instance.Enable("ACHIEVEMENT_ID_2");
    }

    public void OnApplicationPause(bool pause)
    {
        // Opens the pause menu when the app goes into the background, but never closes it when the
        // app comes back.
        if(pause && !mMenuActive)
        {
            SwitchMenu();
        }
    }

    public void Update()
    {
        base.Update();

        if(mGameManager != null && mLastRavelsCount != mGameManager.UsedRavels)
        {
            mRavelsCountLabel.mText = string.Format(" {0}", mGameManager.UsedRavels);
            mRavelsCountLabel.Resize();
            mLastRavelsCount = mGameManager.UsedRavels;
        }

        // The menu's show animation runs at normal speed first, and only after it ends is game
        // time stopped.
        if (mMenuActivated && !mMenu.AnimationPlaying)
        {
            mMenuActivated = false;
            Time.timeScale = 0.0f;
        }
    }

    public override void UninitScreen()
    {
        if(mGameManager != null)
        {
            mGameManager = null;
        }

        base.UninitScreen();
    }
    
    protected override void CloseScreen()
    {
        AchievementManager.Instance.Disable("ACHIEVEMENT_ID_1");
        AchievementManager.Instance.Disable("ACHIEVEMENT_ID_2");

		// Listeners hear OnLevelEnd before the base class tears the screen down.
		mGameManager.BroadcastMessage("OnLevelEnd", SendMessageOptions.DontRequireReceiver);

        base.CloseScreen();
    }

    /// <summary>
    /// Called by the yes/no dialog when the user answers the timer-unlock offer; a yes starts the
    /// purchase.
    /// </summary>
    private void OnTimerUnlockButtonClick(bool _result)
    {
        if(_result)
        {
            if(mConnectionDialog != null)
            {
                mConnectionDialog.SetActive(true);
            }

            // Locking the buttons and pausing the game keep play from continuing while the store
            // works; OnOperationComplete undoes both.
            mLockGUI = true;
            mStartLockTime = DateTime.Now;
            mGameManager.Pause();

            InAppPurchase.Instance.mOnOperationComplete += OnOperationComplete;

            InAppPurchase.Instance.Buy(OptionsManager.TimerUnlockedId);
        }

        // The dialog is shared by several prompts, so the handler removes itself after a single
        // answer, whether yes or no.
        mYesNoDialog.OnButtonClick -= OnTimerUnlockButtonClick;
    }

    private void OnOperationComplete()
    {
        // Only the most recent purchase wait is kept, and OnLevelDone removes it from the level
        // time.
        mLockTime = DateTime.Now - mStartLockTime;
        mLockGUI = false;
        mGameManager.Resume();

        InAppPurchase.Instance.mOnOperationComplete -= OnOperationComplete;

        if (mConnectionDialog != null)
            mConnectionDialog.SetActive(false);
    }

    /// <summary>
    /// Runs when the user confirms the free-hint offer; it shows a hint only if none has been shown
    /// yet, then removes itself from the shared dialog.
    /// </summary>
    private void OnHintUseButtonClick(bool _result)
    {
        if(_result)
        {
            if(mHintState == HintState.NONE)
            {
                mGameManager.ShowHint(mHintState == HintState.HIDED);
                mHintState = HintState.ACTIVE;
                InitHintGUI();
            }
        }

        mYesNoDialog.OnButtonClick -= OnHintUseButtonClick;
    }

    private void OnLevelDone(bool _win, int _ravelsCount)
    {
        mScreenData.AddData<bool>("win", _win);
        mScreenData.AddData<int>("ravelsCount", _ravelsCount);

        // For example, 300 s since Start, 40 s paused and 10 s locked give a reported time of 250
        // s.
        mScreenData.AddData<TimeSpan>("time", DateTime.Now - mStartTime - mPauseTime - mLockTime);
        CloseScreen();
    }

    private void OnHintHelp()
    {
        // The active flag stops repeated requests from restarting the show animation.
        if (mHintHelp == null || mHintHelpActive)
            return;
        
        mHintHelpActive = true;
        mHintHelp.SetEnabled(mHintHelpActive);

        mHintHelp.PlayAnimation("UnlockHelpStart");
    }

    private void HideHintHelp()
    {
        if (mHintHelp == null || !mHintHelpActive)
            return;

        // The end animation starts before the panel is disabled.
        mHintHelp.PlayAnimation("UnlockHelpEnd");
        mHintHelpActive = false;
        mHintHelp.SetEnabled(mHintHelpActive);
    }

    public void OnGUI()
    {
        base.OnGUI();

        // Any mouse or touch press anywhere dismisses the hint-help popup.
        if (Event.current.type == EventType.MouseDown)
            HideHintHelp();
    }

    public override void OnEscape()
    {
        base.OnEscape();
        SwitchMenu();
    }

    public override void OnMenu()
    {
        base.OnMenu();
        SwitchMenu();
    }

    public override bool OnClick(string _buttonId)
    {
        // Returning false reports the click as not handled while a purchase is pending.
        if(mLockGUI)
            return false;
        
        switch(_buttonId)
        {
            case "replay":
            {
                // Replay closes the screen with the restart flag set, so the next screen can
                // reload the level.
                mScreenData.AddData<bool>("restart", true);

                if(mGameManager != null)
                {
                    mGameManager.BroadcastMessage("OnLevelReplay", SendMessageOptions.DontRequireReceiver);
                    mGameManager.Replay();
                }

                CloseScreen();
                break;
            }

            // Restart resets the level in place without closing this screen.
            case "restart":
            {
                mGameManager.BroadcastMessage("OnLevelReset", SendMessageOptions.DontRequireReceiver);
                mGameManager.Reset();
				break;
            }

            // The menu button and the resume button both toggle the pause menu.
            case "Menu":
            case "resume":
            {
                SwitchMenu();
                break;
            }

            case "levelSelect":
            {
                mScreenData.AddData<bool>("changeLevel", true);
                CloseScreen();
                break;
            }

            case "skip":
            {
                mScreenData.AddData<bool>("skip", true);
                CloseScreen();
                break;
            }

            case "hint":
            {
                OnHintPressed();
                break;
            }

            default:
                return false;
        }

        return true;
    }

    private void OnUnlockHints()
    {
        InitHintGUI();
    }

    /// <summary>
    /// The free hint has a one-hour cooldown, counted from mLastHintUseTime, which holds seconds
    /// after a fixed reference date. While the cooldown runs, the timer is not bought and no hint
    /// is shown, the user gets a wait or purchase prompt. Otherwise the press toggles the hint
    /// between shown and hidden.
    /// </summary>
    private void OnHintPressed()
    {
        int     timeout = 3600;
        DateTime now = DateTime.Now;
        DateTime unixBegin = new DateTime(2012, 1, 1);
        // For example, a hint used 1000 s ago gives 3600 - 1000 = 2600 s left, which later
        // displays as 43 min 20 sec.
        int     restSeconds = timeout - (int)((now - unixBegin.AddSeconds(OptionsManager.Instance.mLastHintUseTime)).TotalSeconds);

        if (restSeconds > 0)
        {
            // Once a hint has been shown on this screen, or the timer is bought, the cooldown no
            // longer blocks toggling it.
            if (!OptionsManager.Instance.mTimerUnlocked && mHintState == HintState.NONE)
            {
                string message;

                // OEM builds only report the wait; other builds also offer the timer-unlock
                // purchase at the store price.
                if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM)
                {
                    // Whole minutes and the remaining seconds: 2600 s gives 43 and 2600 - 43*60 =
                    // 20.
                    int restMinutes = Mathf.FloorToInt(restSeconds / 60.0f);
                    int seconds = restSeconds - restMinutes * 60;
                    if (restMinutes > 0)
                        message = string.Format("Your next hint will be available in {0} min {1} sec.", restMinutes, seconds);
                    else
                        message = string.Format("Your next hint will be available in {0} sec.", seconds);

                    mOkDialog.SetData(message);
                    mOkDialog.SetActive(true);
                }
                else
                {
                    int restMinutes = Mathf.FloorToInt(restSeconds / 60.0f);
                    int seconds = restSeconds - restMinutes * 60;
                    string price = InAppPurchase.Instance.GetIAPPrice(OptionsManager.TimerUnlockedId);

                    if (restMinutes > 0)
                        message = string.Format("Your next hint will be available in {0} min {1} sec. Don't want "
                                                + "to wait between hints? Removes the delay between hints for " + price + "!", restMinutes, seconds);
                    else
                        message = string.Format("Your next hint will be available in {0} sec. Don't want to wait "
                                                + "between hints? Removes the delay between hints for " + price + "!", seconds);

                    // The dialog's "no" button takes the wait images for this prompt; the
                    // free-hint prompt below sets it back to the plain no images.
                    mYesNoDialog.SetButton("no", mWaitNorm, mWaitPressed);
                    mYesNoDialog.OnButtonClick += OnTimerUnlockButtonClick;

                    mYesNoDialog.SetData(message);
                    mYesNoDialog.SetActive(true);
                }
            }
            //hint ready
            else
            {
                if(mHintState == HintState.NONE || mHintState == HintState.HIDED)
                {
                    // The flag tells GameManager whether this is a re-show of a hint that was
                    // hidden.
                    mGameManager.ShowHint(mHintState == HintState.HIDED);
                    mHintState = HintState.ACTIVE;
                }
                else if(mHintState == HintState.ACTIVE)
                {
                    mGameManager.HideHint();
                    mHintState = HintState.HIDED;
                }
            }
        }
        else
        {
            // Cooldown over and no hint yet shown: ask before spending the free hint, and let
            // OnHintUseButtonClick act on the answer.
            if(!OptionsManager.Instance.mTimerUnlocked && mHintState == HintState.NONE)
            {
                string message = "You can request a hint for free once per hour. Use it now?";

                mYesNoDialog.SetButton("no", mNoNorm, mNoPressed);
                mYesNoDialog.OnButtonClick += OnHintUseButtonClick;
                
                mYesNoDialog.SetData(message);
                mYesNoDialog.SetActive(true);
            }
            else
            {
                if(mHintState == HintState.NONE || mHintState == HintState.HIDED)
                {
                    mGameManager.ShowHint(mHintState == HintState.HIDED);
                    mHintState = HintState.ACTIVE;
                }
                else if(mHintState == HintState.ACTIVE)
                {
                    mGameManager.HideHint();
                    mHintState = HintState.HIDED;
                }
            }
        }

        // Refreshes the button icon after every press, since the state or the cooldown may have
        // changed.
        InitHintGUI();
    }

    /// <summary>
    /// Chooses the hint button textures: in NONE, the timer icon while the cooldown runs and the
    /// timer is not bought, otherwise the ready icon; in HIDED, the used icon; in ACTIVE, the hide
    /// icon.
    /// </summary>
    private void InitHintGUI()
    {
        if(mHintState == HintState.NONE)
        {
            int timeout = 3600;
            DateTime now = DateTime.Now;
            DateTime unixBegin = new DateTime(2012, 1, 1);
            // Same cooldown formula as OnHintPressed; zero or less means the free hint is
            // available.
            int restSeconds = timeout - (int)((now - unixBegin.AddSeconds(OptionsManager.Instance.mLastHintUseTime)).TotalSeconds);

            if (restSeconds > 0 && !OptionsManager.Instance.mTimerUnlocked)
            {
                mHintButton.SetTextures(mHintTimerNorm,
                                        mHintTimerPressed,
                                        null);

            }
            else
            {
                mHintButton.SetTextures(mHintNorm,
                                        mHintPressed,
                                        null);
            }
            
        }
        else if(mHintState == HintState.HIDED)
        {
            mHintButton.SetTextures(mHintUsedNorm,
                                    mHintUsedPressed,
                                    null);
        }
        else if(mHintState == HintState.ACTIVE)
        {
            mHintButton.SetTextures(mHintHideNorm,
                                    mHintHidePressed,
                                    null);
        }
    }

    /// <summary>
    /// Toggles the pause menu. Opening it records the start time and sets mMenuActivated so Update
    /// freezes time after the animation; closing it restores time and adds the paused span to
    /// mPauseTime.
    /// </summary>
    private void SwitchMenu()
    {
        // Ignores toggles during the show animation, so the menu cannot close before time has been
        // frozen.
        if (mMenuActivated)
        { 
            return; 
        }
        
        mMenuActive = !mMenuActive;
        mMenu.gameObject.SetActiveRecursively(mMenuActive);
        // Listeners get the new menu state as the argument of OnLevelPause.
        mGameManager.BroadcastMessage("OnLevelPause", mMenuActive, SendMessageOptions.DontRequireReceiver);
        
        if(!mMenuActive)
        {
            Time.timeScale = 1.0f;
            mPauseTime += DateTime.Now - mPauseStart;
        }
        else
        {
            mMenu.PlayAnimation("GameScreenAnim");

            SoundSystem.Instance.PlaySound(mMenu.mShowSound);
            mPauseStart = DateTime.Now;
            mMenuActivated = true;
        }
    }
}
