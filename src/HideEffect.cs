/*
 * Fades a full-screen GUITexture overlay in and back out. HideBegin raises its alpha from 0 toward
 * 0.5 over about a quarter second, and once the overlay reaches 0.5 it fades back to 0. The
 * texture is kept across scene loads. If no texture is assigned, the component removes itself.
 */
using UnityEngine;

public class HideEffect : MonoBehaviour
{
    enum EffectState
    {
        NONE,
        NORMAL,
        HIDDEN,
    }

    const float mHideDuration = 0.25f;

    public GUITexture mGuiTexture;

    Color mCurColor;
    Color mHiddenColor;
    Color mNormalColor;
    EffectState mEffectState;
    float mStartHideTime;

    public void Start()
    {
        if (mGuiTexture == null)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(mGuiTexture);

        mNormalColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        mHiddenColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

        mGuiTexture.color = mNormalColor;
        // The overlay is sized to the screen only once, at Start.
        mGuiTexture.pixelInset = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
    }

    public void Update()
    {
        if (mEffectState == EffectState.NORMAL)
        {
            if (mGuiTexture.color != mNormalColor)
            {
                // The elapsed fraction reaches 1 after 0.25 s, and at that point Lerp lands
                // exactly on the target color.
                mGuiTexture.color = Color.Lerp(mGuiTexture.color, mNormalColor, (Time.time - mStartHideTime) / mHideDuration);
            }
        }
        else if (mEffectState == EffectState.HIDDEN)
        {
            if (mGuiTexture.color != mHiddenColor)
            {
                mGuiTexture.color = Color.Lerp(mGuiTexture.color, mHiddenColor, (Time.time - mStartHideTime) / mHideDuration);
            }
            else
            {
                // Reaching the hidden color switches to NORMAL and restarts the timer for the fade
                // back.
                HideEnd();
            }
        }
    }

    public void HideBegin()
    {
        mEffectState = EffectState.HIDDEN;
        mStartHideTime = Time.time;
    }

    void HideEnd()
    {
        mEffectState = EffectState.NORMAL;
        mStartHideTime = Time.time;
    }
}
