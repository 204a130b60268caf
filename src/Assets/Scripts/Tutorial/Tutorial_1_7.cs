/*
 * Replays a hand hint and, on each play, triggers the first and second SlipperMaster animations at
 * fixed delays. The first tap hides the whole tutorial object.
 */
using UnityEngine;

public class Tutorial_1_7 : MonoBehaviour
{
    public Animation mHandAnimation;

    public SlipperMaster mFirst;
    public SlipperMaster mSecond;

    private SlipperMaster mFirstTmp;
    private SlipperMaster mSecondTmp;

    private float mStartTime;

    public string mAnimationName = "Take 001";

    public float mFirstTime = 0.33f;
    public float mSecondTime = 2.1f;

    private void Start()
    {
        if (mHandAnimation != null)
        {
            mFirstTmp = mFirst;
            mSecondTmp = mSecond;
            mStartTime = Time.time;
            mHandAnimation.Play(mAnimationName);
        }
    }

    public void OnGUI()
    {
        if (Time.timeScale < 0.5f)
            return;

        // Example: a cycle that starts at 10 s fires the first slipper at 10.33 s and the second
        // at 12.1 s. Nulling the copy makes each fire once per cycle, even though OnGUI runs
        // several times a frame.
        if (mFirstTmp != null && (mStartTime + mFirstTime) <= Time.time)
        {
            mFirstTmp.PlayAnimation();
            mFirstTmp = null;
        }

        if (mSecondTmp != null && (mStartTime + mSecondTime) <= Time.time)
        {
            mSecondTmp.PlayAnimation();
            mSecondTmp = null;
        }

        if (mHandAnimation != null && !mHandAnimation.isPlaying)
        {
            // Calling Start again restarts the hand animation and re-arms both slipper triggers.
            Start();
        }

        if (Event.current.type == EventType.MouseDown && mHandAnimation != null)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
