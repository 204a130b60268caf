/*
 * Shows one logo picture with a fade-in, a hold and a fade-out, then closes; any click closes it
 * at once. Start loads the texture named by logoName and makes it transparent. Update then steps a
 * three-state machine. START raises alpha by the frame time, MIDDLE waits mPictureTime seconds of
 * wall-clock time, and END lowers alpha and closes at zero.
 */
using System;
using UnityEngine;

public class LogoScreen : BaseGameScreen
{
    private const double mPictureTime = 1; // seconds

    private GuiPanel mPanel;
    private DateTime mPictureEndTime;

    private enum State { START = 0, MIDDLE, END };
    /// <summary>
    /// Starts as START, the enum's zero value, since the field is never set before the first
    /// Update.
    /// </summary>
    private State mCurState;

    public LogoScreen() { mPrefabId = "Prefabs/GUI/Screens/LogoScreen"; }

    public override void SetData(GameScreenData _data, GameObject[] _screens)
    {
        base.SetData(_data, _screens);
    
        mScreenData = new GameScreenData();
        // The number entry is passed on to the next screen.
        mScreenData.TryAddData("number", Data.TryGetData<int>("number"));
    }

    public void    Start()
    {
        base.Start();

        mPanel = mCurrentObject.GetComponent<GuiPanel>();

        string logoName = Data.TryGetData<string>("logoName");

        string path = "GUI/LogoScreen/";
        mPanel.mTexture = Resources.Load(path + logoName) as Texture;
        mPanel.mColor.a = 0;
    }
    
    public void    Update()
    {
        base.Update();

        switch (mCurState)
        {
            case State.START:
                {
                    // Alpha climbs by elapsed seconds, so the fade-in lasts about one second at
                    // any frame rate. It is clamped to 1 before the hold starts.
                    mPanel.mColor.a += Time.deltaTime;
                    if (mPanel.mColor.a >= 1)
                    {
                        mPanel.mColor.a = 1;
                        mCurState = State.MIDDLE;
                        mPictureEndTime = DateTime.Now.AddSeconds(mPictureTime);
                    }
                }
                break;

            case State.MIDDLE:
                {
                    // The hold is measured with DateTime.Now rather than game time, so
                    // Time.timeScale does not stretch it.
                    if (DateTime.Now > mPictureEndTime)
                    {
                        mCurState = State.END;
                    }
                }
                break;
 
            case State.END:
                {
                    mPanel.mColor.a -= Time.deltaTime;
                    if (mPanel.mColor.a <= 0)
                    {
                        mPanel.mColor.a = 0;
                        CloseScreen();
                    }                    
                }
                break;
        }
    }

    public override bool OnClick(string _buttonId)
    {
        CloseScreen();
        return true;
    }
}
