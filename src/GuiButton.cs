/*
 * Draws a button through a GuiAnimation, tinted with mColor or mDisabledColor, and handles mouse
 * presses in OnGUI. A press inside the rect plays mPressSound, shows the pressed texture and calls
 * the screen's OnClickBegin. A later release inside the rect calls OnClick with the object's name.
 * SetTextures and SetEnabled choose which of the normal, pressed and disabled textures the
 * animation shows.
 */
using UnityEngine;

[AddComponentMenu("Gui/Button")]
[ExecuteInEditMode]
public class GuiButton : GuiElement
{
    public string mPressSound;
    public string mText = "Caption";
    public Texture mTexture;
    public Texture mPressedTexture;
    public Texture mDisabledTexture;
    public GuiAnimation mAnimation = new GuiAnimation();
    public GUIStyle mTextStyle;
    public Color mColor = Color.white;
    public Color mDisabledColor = Color.gray;

    bool mPressed;

    void OnGUI()
    {
        GUI.depth = mDrawOrder;

	    // Dynamic elements recompute their rect on every repaint. PlayAnimation sets mIsDinamic
	    // while an animation runs, so the rect follows the animated transform.
	    if (mIsDinamic && Event.current.type == EventType.Repaint)
	    {
	        Resize();
	    }

	    if (Event.current.type == EventType.Repaint)
	    {
	        // Saves and restores GUI.color so that the tint doesn't leak into other GUI drawing.
	        Color _col = GUI.color;
	        GUI.color = !mEnabled ? mDisabledColor : mColor;
	        mAnimation.Draw(mRect);
	        GUI.color = _col;
	        // The caption is hidden while Clickable is false, which is the case during element
	        // animations.
	        if (!string.IsNullOrEmpty(mText) && Clickable)
	        {
	            GUI.Label(mRect, mText, mTextStyle);
	        }
	    }

	    if (Event.current.type == EventType.MouseDown && mEnabled && Clickable)
	    {
	        if (mRect.Contains(Event.current.mousePosition))
	        {
	            mPressed = true;
	            // Using the event stops other GUI elements from handling the same press.
	            Event.current.Use();

                SoundSystem.Instance.PlaySound(mPressSound);

	            if (mPressedTexture != null)
	            {
	                mAnimation.SetTexture(mPressedTexture);
	            }

                if (mCurrentGameScreen)
                {
                    mCurrentGameScreen.OnClickBegin(name);
                }
	        }
	    }
	    else if (Event.current.type == EventType.MouseUp)
	    {
	        // A release only counts when the press began on this button. Releasing outside the
	        // rect just clears the pressed state without a click.
	        if (mEnabled && mPressed && Clickable)
	        {
	            mPressed = false;
	            if (mPressedTexture != null)
	            {
	                mAnimation.SetTexture(mTexture);
	            }

	            if (mRect.Contains(Event.current.mousePosition))
	            {
	                Event.current.Use();
	                if (mCurrentGameScreen)
	                {
	                    mCurrentGameScreen.OnClick(name);
	                }
	            }
	        }
	    }
    }

    public void SetTextures(Texture _norm, Texture _press, Texture _disabled = null)
    {
        mTexture = _norm;
        mPressedTexture = _press;
        mDisabledTexture = _disabled;

        // Shows the texture that matches the current state. The disabled check runs last, so it
        // wins over the other two.
        if (!mPressed && mEnabled && mTexture != null)
        {
            mAnimation.SetTexture(mTexture);
        }

        if (mPressed)
        {
            mAnimation.SetTexture(mPressedTexture);
        }

        if (!mEnabled)
        {
            mAnimation.SetTexture(mDisabledTexture != null ? mDisabledTexture : mTexture);
        }
    }

    public void SetEnabled(bool _enabled)
    {
        // Skips repeated calls unless an animation is playing. During playback the base method
        // only records the target state, so a call that looks redundant must still pass through.
        if( mEnabled == _enabled && !AnimationPlaying )
            return;

        // While an animation plays, mEnabled stays unchanged here, and the texture below follows
        // the current value.
        base.SetEnabled(_enabled);

        if (!mEnabled && mDisabledTexture != null)
        {
            mAnimation.SetTexture(mDisabledTexture);
        }

        if (mEnabled && mTexture != null)
        {
            mAnimation.SetTexture(mTexture);
        }
    }

    void Start()
    {
        base.Start();

        if (mTextStyle == null)
        {
            mTextStyle = new GUIStyle();
        }

        if (Core.CurrentFont != null)
        {
            mTextStyle.font = Core.CurrentFont;
        }

        mAnimation.SetTexture(mTexture);

        Resize();
    }

    void Update()
    {
        base.Update();

        // Disabled buttons keep their current animation frame.
        if (mEnabled == false)
            return;

        mAnimation.Update();
    }
}
