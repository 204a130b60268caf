/*
 * Implements a check box that flips mChecked when the mouse is released inside its rect. It draws
 * one of four textures chosen by the pressed and checked flags, places its caption beside the box,
 * and reports each change to the screen's OnChecked with the object's name.
 */
using UnityEngine;

[AddComponentMenu("Gui/Check Box")]
[ExecuteInEditMode]
public class GuiCheckBox : GuiElement
{
    public string mPressSound;
    public Texture mTexture;
    public Texture mCheckedImage;
    public Texture mPressedImage;
    public Texture mPressedImage2;
    public bool mChecked;
    public GUIStyle mTextStyle;
    public string mText = "Option";
    public bool mDrawDebugRect = true;
    public Rect mTextPosition;

    Rect mTextRect;    
    bool mPressed;

    /// <summary>
    /// A missing texture is drawn as an empty box so that the element stays visible.
    /// </summary>
    void DrawTexture(Texture _texture)
    {
        if (_texture != null)
        {
            GUI.DrawTexture(mRect, _texture);

        }
        else
        {
            GUI.Box(mRect, GUIContent.none);
        }
    }

    void OnGUI()
    {
        GUI.depth = mDrawOrder;

        if (Event.current.type == EventType.Repaint)
        {
            // The pressed and checked flags pick one of four images: pressed-checked, pressed,
            // checked or normal.
            if (mPressed && mChecked)
            {
                DrawTexture(mPressedImage2);
            }
            else if (mPressed && !mChecked)
            {
                DrawTexture(mPressedImage);
            }
            else if (mChecked)
            {
                DrawTexture(mCheckedImage);
            }
            else
            {
                DrawTexture(mTexture);
            }

            if (!string.IsNullOrEmpty(mText) && Clickable)
            {
                GUI.Label(mTextRect, mText, mTextStyle);
            }
        }

        if (Event.current.type == EventType.MouseDown && mEnabled && Clickable)
        {
            if (mRect.Contains(Event.current.mousePosition))
            {
                mPressed = true;
                Event.current.Use();

                SoundSystem.Instance.PlaySound(mPressSound);
            }
        }
        else if (Event.current.type == EventType.MouseUp)
        {
            // Toggling needs both the press and the release on this box. A release elsewhere only
            // clears mPressed.
            if (mEnabled && mPressed && Clickable)
            {
                mPressed = false;

                if (mRect.Contains(Event.current.mousePosition))
                {
                    Event.current.Use();

                    mChecked = !mChecked;

                    if (mCurrentGameScreen)
                    {
                        mCurrentGameScreen.OnChecked(name, mChecked);
                    }

                    // The press sound plays on mouse down and again when the box toggles.
                    SoundSystem.Instance.PlaySound(mPressSound);
                }
            }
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

        Resize();
        // CalcTextRect reads mRect, so it must run after Resize. It is only called here, so the
        // caption keeps its Start position.
        CalcTextRect();
    }

    void CalcTextRect()
    {
        mTextRect = mRect;
        // The caption starts mTextPosition.x past the box's right edge and is centred on the box's
        // height. For example, a box 40 high with text 20 high adds 10 before scaling by
        // Core.YRate.
        mTextRect.x += (mGuiRect.width + mTextPosition.x) * Core.YRate;
        mTextRect.y += (mTextPosition.y) * Core.YRate;
        mTextRect.y += ((mGuiRect.height - mTextPosition.height) / 2) * Core.YRate;
        mTextRect.width = (mTextPosition.width) * Core.YRate;
        mTextRect.height = (mTextPosition.height) * Core.YRate;
    }
}
