/*
 * Base for game screens that run an opening and a closing phase around a prefab instance and
 * report completion to listeners. SetData loads and instantiates the prefab named by mPrefabId and
 * hands this screen to every GuiElement under it. Start then sorts those elements into start and
 * close lists. During each phase one element is kept in mToAnimationCheck, and Update ends the
 * phase once that element stops playing. Ending the close phase calls OnCloseAnimationDone, which
 * passes mScreenData to the handlers. Subclasses override the click, escape, menu and check hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseGameScreen : MonoBehaviour
{
    public delegate void OnScreenDone(GameScreenData _screenData);

    protected string mPrefabId;
    protected UnityEngine.Object mCurrentPrefab = null;
    protected GameObject mCurrentObject = null;
	
	/// <summary>
	/// Input data given in SetData and read through Data; mScreenData below is the separate result
	/// passed to done handlers, and it stays null here unless a subclass sets it.
	/// </summary>
	GameScreenData mData = null;
	protected GameScreenData mScreenData;

    protected List<GuiElement> mToCloseAnimation = null;
	protected List<GuiElement> mToStartAnimation = null;
	
	protected bool mAnimationClosePlaying = false;
	protected bool mAnimationStartPlaying = false;

    private OnScreenDone mOnScreenDone = null;
	
	protected GameScreenData Data { get { return mData; } }

    /// <summary>
    /// Last active element found when a phase begins; if none was active it stays null, and Update
    /// then ends the phase on the next frame.
    /// </summary>
    private GuiElement mToAnimationCheck = null;

    #region mono game methods
    #region visible methods
    public void Start()
	{
		mToCloseAnimation = new List<GuiElement>();
		mToStartAnimation = new List<GuiElement>();
		GuiElement[] guis = mCurrentObject.GetComponentsInChildren<GuiElement>();
		foreach (GuiElement gui in guis)
		{
			if (!string.IsNullOrEmpty(gui.mEndAnimation))
			{
				mToCloseAnimation.Add(gui);
			}
			if (!string.IsNullOrEmpty(gui.mStartAnimation))
			{
				mToStartAnimation.Add(gui);
			}
		}

        PlayStartAnimation();
	}

    public void Update()
	{
		if (mAnimationClosePlaying)
		{
            if (mToAnimationCheck == null || mToAnimationCheck.AnimationPlaying == false)
            {
			    OnCloseAnimationDone();
            }
		}

		if (mAnimationStartPlaying)
		{
            if (mToAnimationCheck == null || mToAnimationCheck.AnimationPlaying == false)
            {
                OnStartAnimationDone();
            }
		}
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{	// this is for Android
			OnEscape();
		}
		else if (Input.GetKeyUp(KeyCode.Menu))
		{
			OnMenu();
		}
	}
	
	public void OnGUI()
	{
	}	
	
	#endregion

    #region misc game methods

    public virtual void OnStartAnimationDone()
	{
		mAnimationStartPlaying = false;
	}
	
	public virtual void OnCloseAnimationDone()
	{
		mAnimationClosePlaying = false;
		if (mOnScreenDone != null)
		{
			mOnScreenDone(mScreenData);		
		}
	}

    public void ClearHandlers()
    {
        mOnScreenDone = null;
    }

    public void AddScreenDoneHandler(OnScreenDone _handler)
    {
        // Handlers accumulate through += until ClearHandlers, and each one is invoked with
        // mScreenData when the close phase ends.
        mOnScreenDone += _handler;
    }
	
	protected virtual void CloseScreen()
	{		
		PlayCloseAnimation();				
	}
	
	void PlayCloseAnimation()
	{
		// Repeated close requests during the closing phase return here, so the animations are not
		// restarted and the handlers are not notified twice.
		if (mAnimationClosePlaying)
		{
			return;
		}

		mAnimationClosePlaying = true;
        mToAnimationCheck = null;
		
		foreach (GuiElement gui in mToCloseAnimation)
		{
			// Inactive elements are skipped, so the last active element in list order becomes the
			// one Update waits on.
			if (gui.gameObject.active)
			{
                mToAnimationCheck = gui;
				gui.PlayAnimation(gui.mEndAnimation);
			}
		}
	}
	
	void PlayStartAnimation()
	{
		mAnimationStartPlaying = true;
        mToAnimationCheck = null;
		
		foreach (GuiElement gui in mToStartAnimation)
		{
			if (gui.gameObject.active)
			{
                mToAnimationCheck = gui;
			}
		}
	}
	
	public virtual void SetData(GameScreenData _data, GameObject[] _screens)
	{
		mData = _data;

		// A screen without a prefab id keeps only the data, and mCurrentObject stays null.
		if (string.IsNullOrEmpty(mPrefabId) == true)
		{	// without prefab
			return;
		}
			

       mCurrentPrefab = Resources.Load(mPrefabId);
       mCurrentObject = UnityEngine.Object.Instantiate(mCurrentPrefab) as GameObject;

		GuiElement[] guis = mCurrentObject.GetComponentsInChildren<GuiElement>();
		foreach (GuiElement gui in guis)
		{
			gui.SetData(this);
		}
	}

    public virtual void UninitScreen()
    {
        if (mCurrentObject != null)
        {
            Destroy(mCurrentObject);
        }
        mCurrentPrefab = null;
        mCurrentObject = null;
    }
	
    #endregion

	public virtual bool OnClick(string _buttonId)
	{
		return false;
	}

    public virtual bool OnClickBegin(string _buttonId)
    {
        return false;
    }
		
	public virtual void OnEscape()
	{
	}
		
	public virtual void OnMenu()
	{
    }

    public virtual void OnChecked(string _buttonId, bool _checked)
    {
    }

    public virtual void OnChecked(string _buttonId, int _index)
    {
    }
	#endregion	
}
