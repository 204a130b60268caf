/*
 * Drives an Animation component on a child object by making weighted random picks from
 * inspector-configured AnimationData lists grouped by State. Init must run before
 * PlayAnimation(State), since it finds the Animation and builds the per-state map that
 * GenerateAnimation reads. While in IDLE, Update replays a fresh idle pick whenever one ends,
 * layers additive FOR_BLEND clips on top after each clip's delay, and plays a FOR_CLICK clip at
 * the next blend opportunity after a touch hits mTouchCollider. Each touch hit is also reported to
 * AchievementManager, and mOnChangeAnimation hears whether each newly played clip allows head
 * rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationManager : MonoBehaviour 
{
    public delegate void OnChangeAnimation(bool _headRotate);

    [Serializable]
    public enum State
    {
        NONE,
        IDLE,
        ON_TRIGGER_ENTER,
        ON_TRIGGER_EXIT,
        FOR_BLEND,
        FOR_CLICK
    }

    [Serializable]
    public class AnimationData
    {
        public string mId;
        public State mState;
        public float mWeight;
        public float mCrossfadeLenght;
        public float mBlendDelay;
        public bool mWithBlendAnimations;
        public bool mWithHeadRotation;
        public bool mDontPlayTwice;
        public bool mPlayOnClick;
    }

    /// <summary>
    /// Each mId must name a clip on the Animation; entries with mPlayOnClick go to the FOR_CLICK
    /// list instead of their own state's list.
    /// </summary>
    public List<AnimationData> mAnimationDatas;

    private Animation mAnimation;

    private Dictionary<State, List<AnimationData>> mAnimationDatasMap;

    private State mCurState;
    private AnimationData mCurAnimationData;
    /// <summary>
    /// The blend clip now running; while null, the delay since mBlendAnimDoneTime is counting
    /// toward the next blend.
    /// </summary>
    private AnimationData mCurBlendAnimationData;

    /// <summary>
    /// Last picks per category, read by GenerateAnimation to honour mDontPlayTwice; every state
    /// other than FOR_BLEND and FOR_CLICK shares mLastAnimationId.
    /// </summary>
    private string mLastBlendAnimationId;
    private string mLastClickAnimationId;
    private string mLastAnimationId;

    /// <summary>
    /// Time.time at which the last blend clip stopped; the start of the wait before the next blend.
    /// </summary>
    private float mBlendAnimDoneTime;

    public Collider mTouchCollider;

    public AchievementManager.CatPosition mCatLocation;

    /// <summary>
    /// Set by a touch hit and consumed in Update, which then plays a click clip instead of a blend
    /// clip.
    /// </summary>
    private bool mClickAnimation = false;

    public OnChangeAnimation mOnChangeAnimation;

    public void Init()
    {
        mAnimation = GetComponentInChildren<Animation>();

        if (mAnimation == null)
        {
            Debug.LogError("No Animation component for object : " + name);
            return;
        }

        mAnimationDatasMap = new Dictionary<State, List<AnimationData>>();

        InitAnimations();
    }

    public void Update()
    {
        // Touches are ignored while the time scale is 0.5 or lower, e.g. when paused at 0.
        if (Time.timeScale > 0.5f && mTouchCollider != null)
        {
            CheckTouch();
        }
        
        if (mCurState == State.NONE)
        {
            return;
        }

        // Only IDLE gets replay and blend handling; clips played for other states run once or hold
        // their last frame.
        if (mCurAnimationData != null && mCurState == State.IDLE)
        {
            // IDLE clips use WrapMode.Once, so when one finishes a new weighted pick is made here.
            if (!mAnimation.IsPlaying(mCurAnimationData.mId))
            {
                PlayAnimation(mCurState);
            }

            if (mCurAnimationData.mWithBlendAnimations)
            {
                if (mCurBlendAnimationData == null)
                {
                    // With mBlendDelay 4 and a blend that ended at time 10, the next blend or
                    // click clip starts once Time.time passes 14.
                    if (Time.time - mBlendAnimDoneTime > mCurAnimationData.mBlendDelay)
                    {
                        if (!mClickAnimation)
                        {
                            mCurBlendAnimationData = GenerateAnimation(State.FOR_BLEND);

                            if (mCurBlendAnimationData != null)
                            {
                                mAnimation.CrossFade(mCurBlendAnimationData.mId, mCurBlendAnimationData.mCrossfadeLenght);
                            }
                        }
                        else
                        {
                            // The click clip goes through PlayAnimation, so it replaces
                            // mCurAnimationData; once it stops, the IsPlaying check above picks a
                            // new IDLE clip. An empty FOR_CLICK list gives null and nothing plays.
                            mCurBlendAnimationData = GenerateAnimation(State.FOR_CLICK);
                            mClickAnimation        = false;
                            PlayAnimation(mCurBlendAnimationData);
                        }
                    }
                }
                else
                {
                    // When the blend clip stops, it is cleared and its finish time is recorded to
                    // restart the delay.
                    mCurBlendAnimationData = !mAnimation.IsPlaying(mCurBlendAnimationData.mId) ? null : mCurBlendAnimationData;

                    if (mCurBlendAnimationData == null)
                    {
                        mBlendAnimDoneTime = Time.time;
                    }
                }
            }
        }
    }



    private void CheckTouch()
    {
        // Only touches that begin this frame count, each tested on its own.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                TouchDown(touch.position); 
            }
        }
    }

    private void TouchDown(Vector3 _position)
    {
        if (mTouchCollider == null || Camera.main == null)
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(_position);
        
        RaycastHit hit;
        // Collider.Raycast tests only mTouchCollider, up to 1000 units, so other colliders in
        // front do not block the hit.
        if (mTouchCollider.Raycast(ray, out hit, 1000))
        {
            AchievementManager.Instance.PushTheCat(mCatLocation);

            // Zeroing the finish time makes the delay check pass at once in most cases, so the
            // click clip plays as soon as no blend clip is running.
            mBlendAnimDoneTime = 0.0f;
            mClickAnimation    = true;
        }
    }

    public void PlayAnimation(State _state)
    {
        // The state is recorded even if no clip is picked; mCurAnimationData then keeps the
        // previous clip.
        mCurState = _state;
        PlayAnimation(GenerateAnimation(_state));
    }

    public void PlayAnimation(AnimationData _animData)
    {
        // A null pick leaves the current animation and listeners untouched.
        if (mAnimation == null || _animData == null)
        {
            return;
        }

        mCurAnimationData = _animData;

        if (mOnChangeAnimation != null)
        {
            mOnChangeAnimation(mCurAnimationData.mWithHeadRotation);
        }

        mAnimation.CrossFade(_animData.mId, _animData.mCrossfadeLenght);
    }

    public bool IsPlaying()
    {
        if (mCurAnimationData == null)
        {
            return false;
        }

        AnimationState state = mAnimation[mCurAnimationData.mId];

        // Judges by the state's time against its length rather than by Animation.IsPlaying.
        return state.time < state.length;
    }

    /// <summary>
    /// Filters the state's list, dropping mDontPlayTwice entries equal to the last pick of the same
    /// category, then makes a weighted random choice; the choice is stored as that category's last
    /// pick.
    /// </summary>
    private AnimationData GenerateAnimation(State _state)
    {
        List<AnimationData> animDatas;

        if (mAnimationDatasMap.TryGetValue(_state, out animDatas))
        {
            List<AnimationData> candidates = new List<AnimationData>();

            foreach (AnimationData anim in animDatas)
            {
                if (!anim.mDontPlayTwice)
                {
                    candidates.Add(anim);
                }
                else if (_state == State.FOR_BLEND)
                {
                    if (anim.mId != mLastBlendAnimationId)
                    {
                        candidates.Add(anim);
                    }
                }
                else if (_state == State.FOR_CLICK)
                {
                    if (anim.mId != mLastClickAnimationId)
                    {
                        candidates.Add(anim);
                    }
                }
                else if (anim.mId != mLastAnimationId)
                {
                    candidates.Add(anim);
                }
            }

            // The appended 0 keeps Max from throwing on an empty candidate list. With weights 1, 3
            // and 5, the draw lies in 0 to 5; a draw of 2.5 keeps the clips weighted 3 and 5, and
            // one of them is chosen uniformly, so heavier clips survive more draws.
            float maxWeight = candidates.Select(anim => anim.mWeight).Concat(new[] { 0.0f }).Max();

            float curWeight = UnityEngine.Random.Range(0.0f, maxWeight);

            List<AnimationData> tempList = candidates.Where(anim => anim.mWeight >= curWeight).ToList();

            // Empty when every entry was filtered out or the state has no entries; null is
            // returned without a log.
            if (tempList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, tempList.Count);

                AnimationData animData = tempList[index];

                if (_state == State.FOR_BLEND)
                {
                    mLastBlendAnimationId = animData.mId;
                }
                else if (_state == State.FOR_CLICK)
                {
                    mLastClickAnimationId = animData.mId;
                }
                else
                {
                    mLastAnimationId = animData.mId;
                }

                return animData;
            }

            return null;
        }

        // Reached only for a state with no map key at all; FOR_CLICK always has one.
        Debug.LogError("Can't find animations for state : " + _state + " for object : " + name);

        return null;
    }

    private void InitAnimations()
    {
        // Guarantees a FOR_CLICK key so a click pick never logs an error even when no clip is
        // marked mPlayOnClick.
        if (!mAnimationDatasMap.ContainsKey(State.FOR_CLICK))
        {
            mAnimationDatasMap.Add(State.FOR_CLICK, new List<AnimationData>());
        }

        foreach (AnimationData animData in mAnimationDatas)
        {
            // The key is added before the clip check, so a state whose clips are all missing ends
            // up with an empty list.
            if (!mAnimationDatasMap.ContainsKey(animData.mState))
            {
                mAnimationDatasMap.Add(animData.mState, new List<AnimationData>());
            }

            if (mAnimation.GetClip(animData.mId) == null)
            {
                UnityEngine.Debug.LogError("There is no animations with id : " + animData.mId + " for object " + name);
                continue;
            }


            AnimationState state = mAnimation[animData.mId];
            // Blend clips sit on layer 0 as additive motion; all other clips play on layer 1 above
            // them.
            state.layer          = (animData.mState == State.FOR_BLEND) ? 0 : 1;
            state.blendMode      = (animData.mState == State.FOR_BLEND) ? AnimationBlendMode.Additive : state.blendMode;


            // Trigger clips hold their last frame; every other clip plays once and stops.
            if (animData.mState == State.ON_TRIGGER_ENTER || animData.mState == State.ON_TRIGGER_EXIT)
            {
                state.wrapMode = WrapMode.ClampForever;
            }
            else
            {
                state.wrapMode = WrapMode.Once;
            }

            // A click clip takes its layer and wrap settings from its mState but is picked only
            // from FOR_CLICK.
            if (animData.mPlayOnClick)
            {
                mAnimationDatasMap[State.FOR_CLICK].Add(animData);
            }
            else
            {
                mAnimationDatasMap[animData.mState].Add(animData);
            }
        }
    }
}
