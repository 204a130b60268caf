/*
 * Shows an editable text field in the element's rectangle and strips every string in mBabSymbols
 * from edited text before storing it in mText.
 */
using System.Linq;

using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Gui/TextField")]
public class GuiTextField :  GuiElement
{
    /// <summary>
    /// Style for drawing text.
    /// </summary>
    public GUIStyle mTextStyle;
    //------------------------------------------------------------------//
    /// <summary>
    /// Text to show.
    /// </summary>
    public string mText = "Text";

    public string[] mBabSymbols;

    private void Start() {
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
    }


    private void OnGUI()
    {
        GUI.depth = mDrawOrder;

        string temp = GUI.TextField(mRect, mText, mTextStyle);

        if (temp != mText)
        {
            // Listed substrings are removed in turn, so with mBabSymbols "a" and "b" the typed
            // text "cab" becomes "c".
            temp = mBabSymbols.Aggregate(temp, (current, babSymbol) => current.Replace(babSymbol, string.Empty));
            mText = temp;
        }
    }
}
