/*
 * Edits the sound, music and notification options, restores purchases, and resets all progress
 * behind a hold-to-confirm dialog. Checkbox changes go straight to OptionsManager and are saved at
 * once. Any other click records its id as selection for the next screen. ResetGame arms two dialog
 * handlers: pressing Yes starts a timer in DialogButtonClickBegin, and Update resets the profiles
 * once Yes has been held for mHoldResetDuration. Releasing early clears the timer in
 * DialogButtonClick. Restore locks the screen until InAppPurchase reports completion.
 */
using UnityEngine;

public class OptionsScreen : BaseGameScreen
{
    private GuiCheckBox mSoundCheckBox;
    private GuiCheckBox mMusicCheckBox;
    private GuiCheckBox mNotificationCheckBox;
    private YesNoDialog mYesNoDialog;
    private AppStoreConnectionDialog mConnectionDialog;

    private bool mLockGUI; // in IAB process

	/// <summary>
	/// Time.time when Yes was pressed; zero means no hold is in progress.
	/// </summary>
	private float mHoldResetStartTime;
	private float mHoldResetDuration = 3.0f;

    public OptionsScreen()
	{
		mPrefabId = "Prefabs/GUI/Screens/OptionsScreen";
		// OEM builds load a different prefab.
		if (OptionsManager.CurrentBuildType == OptionsManager.BuildType.OEM)
		{
			mPrefabId = "Prefabs/GUI/Screens/OptionsScreenOEM";
		}
    }

    public void    Start()
    {
        base.Start();
        
        // All three checkboxes must exist in the prefab, because they are read right after without
        // a null check.
        foreach (GuiCheckBox one in mCurrentObject.GetComponentsInChildren<GuiCheckBox>())
        {
            if (one.name == "SoundCheckBox") { mSoundCheckBox = one; }
            else if (one.name == "MusicCheckBox") { mMusicCheckBox = one; }
            else if (one.name == "NotificationCheckBox") { mNotificationCheckBox = one; }
        }

        mYesNoDialog = mCurrentObject.GetComponentInChildren<YesNoDialog>();

        mSoundCheckBox.mChecked = OptionsManager.Instance.mSoundOn;
        mMusicCheckBox.mChecked = OptionsManager.Instance.mMusicOn;
        mNotificationCheckBox.mChecked = OptionsManager.Instance.mNotificationsOn;

        mConnectionDialog = mCurrentObject.GetComponentInChildren<AppStoreConnectionDialog>();
        if (mConnectionDialog == null)
            Debug.LogError("no AppStoreConnectionDialog in screen");
    }
    
    public void    OnGUI()
    {
        base.OnGUI();

        if (mLockGUI)
            return;
    }
    
    public void	Update()
    {
        base.Update();
                
        // check hold reset dialog button timer
        if (mYesNoDialog != null && mYesNoDialog.Active && mHoldResetStartTime != 0f)
        {
            // Example: Yes is pressed at 10.0 s, so the reset runs on the first Update from 13.0 s
            // on, provided the dialog is still shown and Yes has not been released.
            float elapsedTime = Time.time - mHoldResetStartTime;
            if (elapsedTime >= mHoldResetDuration)
            {
                ProfileManager.Instance.ResetProfiles();

                // Both handlers are removed so the next ResetGame click starts from a fresh
                // subscription.
                mYesNoDialog.OnButtonClick -= DialogButtonClick;
				mYesNoDialog.OnButtonClickBegin -= DialogButtonClickBegin;
                mYesNoDialog.SetActive(false);

				mHoldResetStartTime = 0f;
                // After a reset the screen closes as if Back had been pressed.
                mScreenData.AddData("selection", "Back");
                CloseScreen();
            }
        }
    }
    
	// set reset timer when clicking on "Yes" buttons
	private void DialogButtonClickBegin(bool _result)
	{
		// Only the Yes button arms the timer.
		if (_result)
		{
			mHoldResetStartTime = Time.time;
		}
	}
	
	// stop reset timer when releasing
    private void DialogButtonClick(bool _result)
	{
		// Releasing before the time is up cancels the reset. Both handlers are dropped, so another
		// hold needs another ResetGame click.
		mHoldResetStartTime = 0f;
        mYesNoDialog.OnButtonClick -= DialogButtonClick;
        mYesNoDialog.OnButtonClickBegin -= DialogButtonClickBegin;
    }
    
    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);

        mScreenData = new GameScreenData();
    }

    public override void OnChecked(string _buttonId, bool _checked)
    {
        if (mLockGUI)
            return;

        if (_buttonId == "SoundCheckBox") { OptionsManager.Instance.mSoundOn = _checked; }
        else if (_buttonId == "MusicCheckBox") 
        { 
            OptionsManager.Instance.mMusicOn = _checked; 
        }
        else if (_buttonId == "NotificationCheckBox") 
        { 
            OptionsManager.Instance.mNotificationsOn = _checked; 
        }

        // Music follows mMusicOn after any checkbox change, not only the music one.
        if (OptionsManager.Instance.mMusicOn) { SoundSystem.Instance.PlayAllMusic(); }
        else { SoundSystem.Instance.StopAllMusic(); }

        // Options are saved on every change.
        OptionsManager.Instance.SaveOptions();

        base.OnChecked(_buttonId, _checked);
    }

    public override bool OnClick(string _buttonId)
    {
        if (mLockGUI)
            return false;

        // The id is stored as selection before the branches, so it is also set for ResetGame and
        // Restore, which keep the screen open.
        mScreenData.AddData("selection", _buttonId);

		if (_buttonId == "ResetGame") 
        {
			// Clears any leftover hold so the timer runs only after a new press of Yes.
			mHoldResetStartTime = 0f;
            mYesNoDialog.OnButtonClick += DialogButtonClick;
			mYesNoDialog.OnButtonClickBegin += DialogButtonClickBegin;
            mYesNoDialog.SetData("All progress will be lost. Are you sure you want to reset game? (hold \"Yes\" button for 3 seconds to reset the progress)");
            mYesNoDialog.SetActive(true);
            return true;
        }

        if (_buttonId == "Restore") 
        {
            if (mConnectionDialog != null)
                mConnectionDialog.SetActive(true);

            // Stays locked until OnOperationComplete runs.
            mLockGUI = true;
            
            InAppPurchase.Instance.mOnOperationComplete += OnOperationComplete;
            InAppPurchase.Instance.Restore();
            return true;
        }

        // Any other button closes the screen, leaving its id as the selection.
        CloseScreen();
        return true;
    }

    public override void OnEscape()
    {
        base.OnEscape();
        mScreenData.AddData("selection", "Back");
        CloseScreen();
    }

    private void OnOperationComplete()
    {
        mLockGUI = false;
        InAppPurchase.Instance.mOnOperationComplete -= OnOperationComplete;
        
        if (mConnectionDialog != null)
            mConnectionDialog.SetActive(false);
    }
}
