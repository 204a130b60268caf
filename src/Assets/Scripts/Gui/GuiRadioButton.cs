/*
 * Draws a vertical column of radio buttons, one per entry in mText, each with a text label, and
 * tracks which one is checked. Start fills in defaults and calls Resize and then CalcTextRect,
 * which builds the button and label rectangles centred vertically in mRect. Only Start calls
 * CalcTextRect, so later changes to mText or size need another call. A mouse-down over a button or
 * its label stores that index in mChecked and reports it to mCurrentGameScreen under this object's
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Gui/Radio Button")]
public class GuiRadioButton : GuiElement {
    /// <summary>
    /// Picture of the button.
    /// </summary>
    public Texture mTexture;
    /// <summary>
    /// An image that overlays a button if it is checked
    /// </summary>
    public Texture mCheckedImage;
    /// <summary>
    /// Style of the text for buttons.
    /// </summary>
    public GUIStyle mTextStyle;
    /// <summary>
    /// Buttons names.
    /// </summary>
    public List<string> mText;
    /// <summary>
    /// Text position and size relative to the button.
    /// </summary>
    public Rect mTextPosition;
    /// <summary>
    /// Button width.
    /// </summary>
    public float mButtonWidth;
    /// <summary>
    /// Button height.
    /// </summary>
    public float mButtonHeight;
    /// <summary>
    /// Y offset between the buttons.
    /// </summary>
    public float mButtonsOffset;
    /// <summary>
    /// Index of the checked button.
    /// </summary>
    public int mChecked;

    private List<Rect> mTextRects;
    private List<Rect> mButtonRects;

    /// <summary>
    /// Draw debug rect if true.
    /// </summary>
    public bool mDrawDebugRect = true;

    private void OnGUI() {
         GUI.depth = mDrawOrder; 
        if (Event.current.type == EventType.repaint) {
            for (int i = 0; i < mButtonRects.Count; i++) {
                if (mTexture != null) {
                    GUI.DrawTexture(mButtonRects[i], mTexture);
                } else {
                    GUI.Box(mButtonRects[i], GUIContent.none);
                }
                // The checked overlay is drawn after the button texture so that it sits on top.
                if (mChecked == i) {
                    if (mCheckedImage != null) {
                        GUI.DrawTexture(mButtonRects[i], mCheckedImage);
                    }
                }
            }
            for (int i = 0; i < mTextRects.Count; i++) {
                // Labels are hidden while the element is not clickable.
                if (!string.IsNullOrEmpty(mText[i]) && Clickable)
                    GUI.Label(mTextRects[i], mText[i], mTextStyle);
            }
        } else if (Event.current.type == EventType.mouseDown && mRect.Contains(Event.current.mousePosition)) {
            // Clicks are first filtered by the whole element rectangle. If button rectangles
            // overlap, each matching index is reported in turn and the last one stays checked.
            for (int i = 0; i < mButtonRects.Count; i++) {
                if (mButtonRects[i].Contains(Event.current.mousePosition) || mTextRects[i].Contains(Event.current.mousePosition)) {
                    mChecked = i;
                    if (mCurrentGameScreen) {
                        mCurrentGameScreen.OnChecked(this.name, mChecked);
                    }
                }
            }
        }

    }

    private void Start() {
        base.Start();

        if (mText == null) {
            mText = new List<string>();
        }
        if (mTextStyle == null) {
            mTextStyle = new GUIStyle();
        }
        if (Core.CurrentFont != null) {
            mTextStyle.font = Core.CurrentFont;
        }

        Resize();

        CalcTextRect();
    }

    private void CalcTextRect() {
        // Button size is converted to screen units once, while mButtonsOffset is added as it is.
        Rect temp = new Rect(0, 0, mButtonWidth, mButtonHeight);
        ScaleRect(ref temp);
        // fullHeight is the total height of the column including gaps, and it is used to centre
        // the column. Example: 3 buttons of scaled height 40 with offset 10 give 120 + 20 = 140,
        // so the first button starts 70 above mRect's vertical centre.
        float fullHeight = temp.height * mText.Count;
        if (mText.Count > 1) {
            fullHeight += (mText.Count - 1) * mButtonsOffset;
        }

        mButtonRects = new List<Rect>();
        mTextRects = new List<Rect>();

        for (int i = 0; i < mText.Count; i++) {
            Rect tempRect = temp;
            tempRect.x = mRect.x;
            tempRect.y = mRect.y + mRect.height / 2f - fullHeight / 2f + temp.height * i;
            if (i > 0) {
                tempRect.y += (i) * mButtonsOffset;
            }

            mButtonRects.Add(tempRect);
            
        }

        foreach (var tempButtonRect in mButtonRects)        
        {
            Rect tempTextRect = tempButtonRect;
            // Labels are placed relative to each button using mTextPosition, whose values are
            // multiplied by Core.YRate. Each label sits mTextPosition.x to the right of the
            // button, is centred on the button's height and is shifted by mTextPosition.y.
            tempTextRect.x += (mButtonWidth + mTextPosition.x) * Core.YRate;
            tempTextRect.y += mTextPosition.y * Core.YRate;
            tempTextRect.y += (mButtonHeight - mTextPosition.height) / 2f * Core.YRate;
            tempTextRect.width = mTextPosition.width * Core.YRate;
            tempTextRect.height = mTextPosition.height * Core.YRate;
            mTextRects.Add(tempTextRect);
        }
    }
}
