/*
 * Base class for GUI elements. Resize turns the authored mGuiRect into a screen rect: it scales by
 * Core.YRate, offsets by the transform position as a fraction of the screen, and scales about the
 * centre by the local scale times the accumulated scale of ancestor elements. A root element
 * pushes scales down its hierarchy and resizes every descendant. The class also runs legacy
 * Animation clips. While a clip plays, the element and all its descendants share the PLAYING state
 * and are made non-clickable and dynamic, and their enabled and dynamic flags are saved, then
 * restored when the clip stops.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Gui/Element")]
public class GuiElement : MonoBehaviour
{
    public enum ElementState
    {
        NONE,
        STABLE,
        PLAYING,
    }

    public bool mEnabled = true;
    public string mShowSound;
    public string mHideSound;
    public int mDrawOrder = 16;
    public Rect mGuiRect;
    public bool mPlayAnimationAutomaticly = true;

    #region Base
    /// <summary>
    /// Set through SetData; buttons and check boxes report their clicks to it.
    /// </summary>
    protected BaseGameScreen mCurrentGameScreen;    
    protected Animation mGuiAnimation;

    protected Rect mRect;
    public bool mIsDinamic;

    /// <summary>
    /// Stays NONE until Start or an animation sets it, and SetState copies it to every descendant.
    /// </summary>
    ElementState mState;
    /// <summary>
    /// The enabled value to apply when an animation stops; SetEnabled writes here during playback.
    /// </summary>
    bool mTargetEnabled = true;
    bool mTargetDinamic;
    #endregion

    #region NGUI
    /// <summary>
    /// The product of the ancestors' local scales, assigned by SetChildGuiScale; a root element
    /// keeps one.
    /// </summary>
    public Vector3 ParentScale
    {
        get;
        set;
    }

    /// <summary>
    /// The rect after scaling but before the alignment shift; children measure their offset from
    /// its centre.
    /// </summary>
    public Rect ScaledRect
    {
        get;
        set;
    }

    /// <summary>
    /// The alignment shift of the parent element, written by the parent's Resize before the child
    /// resizes.
    /// </summary>
    public Vector3 ParentDeltaPos
    {
        get;
        set;
    }

    public bool AnimationPlaying
    {
        get { return mState == ElementState.PLAYING; }
    }
    #endregion

    #region Witch Craft
    /// <summary>
    /// These give direct access to the computed rect, and the next Resize overwrites them.
    /// </summary>
    public float X
    {
        get { return mRect.x; }
        set { mRect.x = value; }
    }

    public float Y
    {
        get { return mRect.y; }
        set { mRect.y = value; }
    }

    public float Width
    {
        get { return mRect.width; }
        set { mRect.width = value; }
    }

    public float Height
    {
        get { return mRect.height; }
        set { mRect.height = value; }
    }

    public bool Clickable;
    public string mStartAnimation;
    public string mEndAnimation;
    #endregion

    public void Awake()
    {
        Clickable = true;
        ParentScale = Vector3.one;
        mGuiAnimation = gameObject.GetComponent<Animation>();
    }

    /// <summary>
    /// Without an Animation component the element becomes STABLE at once. With one, it stays NONE
    /// until a clip plays, and the start clip only plays in play mode.
    /// </summary>
    public void Start()
    {
        if (mGuiAnimation == null)
        {
            SetState(ElementState.STABLE);
        }
        else
        {
            mTargetEnabled = mEnabled;
            mTargetDinamic = mIsDinamic;
            
            if (!string.IsNullOrEmpty(mStartAnimation) && mPlayAnimationAutomaticly && Application.isPlaying)
                PlayAnimation(mStartAnimation);
        }
    }

    public void SetData(BaseGameScreen _gameScreen)
    {
        mCurrentGameScreen = _gameScreen;
    }

    /// <summary>
    /// Both axes use YRate, so proportions are kept. For example, with YRate 2 the rect
    /// (10,20,100,50) becomes (20,40,200,100).
    /// </summary>
    protected void ScaleRect(ref Rect _rect)
    {
        _rect.x *= Core.YRate;
        _rect.y *= Core.YRate;
        _rect.width *= Core.YRate;
        _rect.height *= Core.YRate;        
    }

    public virtual void Resize()
    {
        mRect = mGuiRect;
        ScaleRect(ref mRect);

        // The transform position is read as a screen fraction. For example, x 0.5 on a 1024-wide
        // screen adds 512.
        mRect.x += Screen.width * transform.position.x;
        mRect.y += Screen.height * transform.position.y;

        Vector3 _scale = transform.localScale;
        _scale.Scale(ParentScale);
        // Scales about the rect's centre. For example, width 100 at scale 2 moves x left by 50 and
        // gives width 200.
        mRect.x -= (mRect.width * _scale.x / 2 - mRect.width / 2);
        mRect.y -= (mRect.height * _scale.y / 2 - mRect.height / 2);
        mRect.width *= _scale.x;
        mRect.height *= _scale.y;

        ScaledRect = mRect;

        List<GuiElement> _guiChildList = new List<GuiElement>();

        for (int i = 0, imax = transform.GetChildCount(); i < imax; ++i)
        {
            GuiElement _childGui = transform.GetChild(i).GetComponent<GuiElement>();
            if (_childGui != null)
            {
                _guiChildList.Add(_childGui);
            }
        }

        #region Delta-pos for Align
        GuiElement _parentGui = null;
        if (transform.parent != null)
        {
            _parentGui = transform.parent.GetComponent<GuiElement>();
        }

        // A root element starts the recursion that assigns ParentScale to each descendant and
        // resizes it.
        if (_parentGui == null)
        {
            ParentScale = Vector3.one;
            SetChildGuiScale(this);
        }
        else
        {
            // The delta moves the child so that its distance from the parent's centre is
            // multiplied by ParentScale. For example, with the parent centre at 500, the child
            // centre at 600 and scale 2: the offset is -100, the scaled offset is -200 and the
            // delta is -100. x then grows by 100, putting the centre at 700, which is 200 from the
            // parent.
            Vector3 _scaledOffset = new Vector3(
                    (_parentGui.ScaledRect.x + _parentGui.ScaledRect.width / 2 - (ScaledRect.x + ScaledRect.width / 2)) * ParentScale.x,
                    (_parentGui.ScaledRect.y + _parentGui.ScaledRect.height / 2 - (ScaledRect.y + ScaledRect.height / 2)) * ParentScale.y);
            Vector3 _offset = new Vector3(
                (_parentGui.ScaledRect.x + _parentGui.ScaledRect.width / 2 - (ScaledRect.x + ScaledRect.width / 2)),
                (_parentGui.ScaledRect.y + _parentGui.ScaledRect.height / 2 - (ScaledRect.y + ScaledRect.height / 2)));
            Vector3 _deltaPos = new Vector3();
            _deltaPos.x = _scaledOffset.x - _offset.x;
            _deltaPos.y = _scaledOffset.y - _offset.y;

            mRect.x -= (_deltaPos.x + ParentDeltaPos.x);
            mRect.y -= (_deltaPos.y + ParentDeltaPos.y);

            // Children receive this element's own delta, which they apply on their next Resize.
            // That is why a parent must resize before its children.
            foreach (GuiElement _childGui in _guiChildList)
            {
                _childGui.ParentDeltaPos = _deltaPos;
            }
        }
        #endregion
    }

    /// <summary>
    /// Walks the hierarchy depth-first, resizing each child before recursing into it, so each child
    /// sees its parent's delta. For example, a root at scale 2 with a child at scale 0.5 gives the
    /// grandchild a ParentScale of 1.
    /// </summary>
    void SetChildGuiScale(GuiElement _parentGui)
    {
        List<GuiElement> _guiChildList = new List<GuiElement>();

        for (int i = 0, imax = _parentGui.transform.GetChildCount(); i < imax; ++i)
        {
            GuiElement _childGui = _parentGui.transform.GetChild(i).GetComponent<GuiElement>();            
            if (_childGui != null)
            {
                _guiChildList.Add(_childGui);
            }
        }

        foreach (GuiElement _childGui in _guiChildList)
        {
            _childGui.ParentScale = _parentGui.ParentScale;
            Vector3 _scaleVec = _childGui.ParentScale;
            _scaleVec.Scale(_parentGui.transform.localScale);
            _childGui.ParentScale = _scaleVec;
            _childGui.Resize();
            SetChildGuiScale(_childGui);
        }
    }

    /// <summary>
    /// Polls every frame for the clip to finish, then runs the stop logic.
    /// </summary>
    public void Update()
    {
        if (mState == ElementState.PLAYING)
        {
            if ((mGuiAnimation != null) && (!mGuiAnimation.isPlaying))
            {
                StopAnimation();
            }
        }
    }

    public void StopAnimation()
    {
        if (mGuiAnimation != null)
        {
            mGuiAnimation.Stop();
            SetState(ElementState.STABLE);
            RestoreTarget();
            Clickable = true;
            // GetComponentsInChildren includes this element itself along with all its descendants.
            GuiElement[] _childList = GetComponentsInChildren<GuiElement>();
            foreach (GuiElement _gui in _childList)
            {
                _gui.Clickable = true;
            }
        }
    }

    /// <summary>
    /// The current flags must be saved before PlayAnimation forces them to non-clickable and
    /// dynamic, so that RestoreTarget brings back the values from before the clip.
    /// </summary>
    protected void SaveTarget()
    {
        mTargetEnabled = mEnabled;
        mTargetDinamic = mIsDinamic;

        GuiElement[] _gui = GetComponentsInChildren<GuiElement>();

        foreach (GuiElement _g in _gui)
        {
            _g.mTargetEnabled = _g.mEnabled;
            _g.mTargetDinamic = _g.mIsDinamic;
        }
    }

    protected void RestoreTarget()
    {
        mEnabled = mTargetEnabled;
        mIsDinamic = mTargetDinamic;

        GuiElement[] _gui = GetComponentsInChildren<GuiElement>();

        foreach (GuiElement _g in _gui)
        {
            _g.mEnabled = _g.mTargetEnabled;
            _g.mIsDinamic = _g.mTargetDinamic;
        }
    }

    /// <summary>
    /// Gives the whole subtree one state, so children report AnimationPlaying during a parent's
    /// clip.
    /// </summary>
    protected void SetState(ElementState _state)
    {
        mState = _state;
        GuiElement[] _childList = GetComponentsInChildren<GuiElement>();
        foreach (GuiElement _gui in _childList)
        {
            _gui.mState = _state;
        }
    }

    /// <summary>
    /// Disabled elements don't animate. If a clip is already playing, it is stopped, which restores
    /// the flags, and then the new clip starts.
    /// </summary>
    public void PlayAnimation(string _animationName)
    {
        if( !mEnabled )
            return;

        if (mGuiAnimation != null)
        {
            if (mState == ElementState.NONE || mState == ElementState.STABLE)
            {
                if (mGuiAnimation.GetClip(_animationName) != null)
                {
                    mGuiAnimation.Play(_animationName);
                    SetState(ElementState.PLAYING);

                    SaveTarget();

                    Clickable = false;
                    mIsDinamic = true;
                    GuiElement[] _childList = GetComponentsInChildren<GuiElement>();
                    foreach (GuiElement _gui in _childList)
                    {
                        _gui.Clickable = false;
                        _gui.mIsDinamic = true;
                    }
                }
                else
                {
                    Debug.LogError("animation clip named " + _animationName + " not found!");
                }
            }
            else if (mState == ElementState.PLAYING)
            {
                StopAnimation();
                PlayAnimation(_animationName);
            }
            else
            {
                Debug.LogError("animation named " + mGuiAnimation.name + " failed");
            }
        }
    }

    /// <summary>
    /// While a clip plays, only the target changes; RestoreTarget applies it when the clip stops.
    /// </summary>
    public virtual void SetEnabled(bool _enabled)
    {
        if (mState == ElementState.PLAYING)
        {
            mTargetEnabled = _enabled;
        }
        else
        {
            mTargetEnabled = mEnabled = _enabled;
        }
    }
}
