/*
 * Plays a looping hand hint until the first tap, then lets the loop finish once and fades it with
 * an additive QueuedAlpha clip. Start subscribes to the Kitten's ravel event and starts the loop
 * right away. Any later ravel report with false starts the loop again.
 */
using UnityEngine;

public class Tutorial_1_1 : MonoBehaviour
{
    public Animation mHandAnimation;

    private Animation mTemtAnimation;

    private Kitten mKitten;

    private string mAnimationName = "HandTutor1";

    private void Start()
    {
        mKitten = FindObjectOfType(typeof(Kitten)) as Kitten;

        mKitten.mOnRavel += OnRavel;

        OnRavel(false);
    }

    private void OnRavel(bool _done)
    {
        if (!_done)
        {
            mAnimationName = "HandTutor1";
            mTemtAnimation = mHandAnimation;
            if (mTemtAnimation != null)
            {
                mTemtAnimation[mAnimationName].wrapMode = WrapMode.Loop;
                mTemtAnimation.Play(mAnimationName);
            }
        }
    }

    public void OnGUI()
    {
        // Taps are ignored while the game is paused or running below half speed.
        if (Time.timeScale < 0.5f)
            return;

        if (Event.current.type == EventType.MouseDown && mTemtAnimation != null)
        {
            mAnimationName = "HandTutor1";
            mTemtAnimation[mAnimationName].wrapMode = WrapMode.Once;

            mAnimationName = "QueuedAlpha";
            mTemtAnimation[mAnimationName].blendMode = AnimationBlendMode.Additive;
            mTemtAnimation.PlayQueued(mAnimationName, QueueMode.PlayNow);

            mAnimationName = "HandTutor1";

            // Nulling the reference means only the first tap after each loop start stops it.
            mTemtAnimation = null;
        }
    }
}
