/*
 * Main menu that passes most button ids to the next screen as selection and asks before quitting.
 * Escape opens a yes/no dialog; Yes sets mNeedExit and records the time, and Update quits the
 * application 0.3 seconds later. Achievements and Leaderboards open the social overlays and keep
 * the menu open.
 */
using UnityEngine;

public class StartScreen : BaseGameScreen
{
    private ProfileManager.Profile mCurPlayer;

    private GameObject mAchievementsButton;
    private GameObject mLeaderbordsButton;

    private YesNoDialog mYesNoDialog;
		
	bool			mNeedExit;
	float			mTime;

    public StartScreen() { mPrefabId = "Prefabs/GUI/Screens/StartScreen"; }

    public void    Start()
    {
        base.Start();
        
        mAchievementsButton = mCurrentObject.transform.Find("Board/Achievements").gameObject;
        mLeaderbordsButton = mCurrentObject.transform.Find("Board/Leaderboards").gameObject;
        
        mYesNoDialog = mCurrentObject.GetComponentInChildren<YesNoDialog>();
    }

    public override void OnEscape()
    {
        base.OnEscape();

        // The handler removes itself on the first answer, so each Escape subscribes it again.
        mYesNoDialog.OnButtonClick += DialogButtonClick;
        mYesNoDialog.SetActive(true);
    }
    
    private void DialogButtonClick(bool _result)
    {
        mYesNoDialog.OnButtonClick -= DialogButtonClick;

        if (_result)
        {
            Debug.Log("App quit");

            mNeedExit = true;
            mTime  = Time.time;
	}
	}
	
	public void	Update ()
	{
		base.Update();

			if (mNeedExit && mTime + 0.3 < Time.time)
			Application.Quit();
		}
		
    public override void SetData(GameScreenData _data, GameObject[] _screens)
		{
        base.SetData(_data, _screens);

        mScreenData = new GameScreenData();
    }

    public override bool OnClick(string _buttonId)
    {
        if (_buttonId == "Achievements") { SocialManager.ShowAchievementsGUI(); return true; }
            
        if (_buttonId == "Leaderboards") { SocialManager.ShowLeaderboardGUI(); return true; }
        
        mScreenData.AddData("selection", _buttonId);

        CloseScreen();
        return true;
    }
}
