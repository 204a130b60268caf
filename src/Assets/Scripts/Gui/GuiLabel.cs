/*
 * Draws one text label inside the element's rectangle, using a GUIStyle that is created when
 * unassigned and given the shared font from Core when one is set.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Gui/Label")]
public class GuiLabel : GuiElement {
    /// <summary>
    /// Style for drawing text.
    /// </summary>
    public GUIStyle mTextStyle;
    //------------------------------------------------------------------//
    /// <summary>
    /// Text to show.
    /// </summary>
    public string mText = "Text";
    public bool mShowAlways = false;

    //--------------------Debug-----------------------------------------//
    public bool mDrawDebugRect = true;

    
    private void Start() {        
        base.Start();
                
        if (mTextStyle == null) {
            mTextStyle = new GUIStyle();
        }
        if (Core.CurrentFont != null) {
            mTextStyle.font = Core.CurrentFont;
        }

        Resize();
    }


    private void OnGUI() {
        GUI.depth = mDrawOrder;

        if (Event.current.type == EventType.repaint) {
            // Text is drawn only on repaint events, and only while the element is clickable or
            // mShowAlways forces it; a null or empty string draws nothing.
            if (Clickable || mShowAlways) {
                if (!string.IsNullOrEmpty(mText))
                    GUI.Label(mRect, mText, mTextStyle);
            }
        }
    }
}
