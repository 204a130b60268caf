/*
 * Renders a string of digits, minus signs and the letters m and s as a row of textures instead of
 * font glyphs. Start loads one texture per supported character from Resources under mTexturePath
 * and then calls Resize, which lays the characters out in mToDraw, shifts the origin to honour
 * mAnchor and lays them out again. OnGUI only blits those precomputed rectangles tinted by mColor,
 * so a new mText shows only after Resize runs again.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Gui/Number")]
public class GuiNumbers : GuiElement {
    /// <summary>
    /// Cash for textures with numbers
    /// </summary>
    private Dictionary<char, Texture2D> mTextures = new Dictionary<char, Texture2D>();

    /// <summary>
    /// How many pixels in the space character.
    /// </summary>
    public int mSpaceWidth = 10;

    /// <summary>
    /// Which symbols we need to draw.
    /// </summary>
    public string mText = string.Empty;

    /// <summary>
    /// Color of symbols.
    /// </summary>
    public Color mColor = Color.white;

    public string mTexturePath = "GUI/NewGui/numbers/";

    /// <summary>
    /// How many pixels between symbols.
    /// </summary>
    public int mSymbolOffset = 0;

    /// <summary>
    /// Where written text will be anchored.
    /// </summary>
    public TextAnchor mAnchor = TextAnchor.UpperLeft;

    /// <summary>
    /// Pairs a glyph texture with the screen rectangle that Reset computes for it.
    /// </summary>
    private class TexInfo {
        public Texture2D mTexture;
        public Rect mRect;
    }
    /// <summary>
    /// Symbols with coordinates.
    /// </summary>
    private List<TexInfo> mToDraw = new List<TexInfo>();

    /// <summary>
    /// Total width of written symbols.
    /// </summary>
    private float mTotalWidth = 0f;

    /// <summary>
    /// Height of numbers.
    /// </summary>
    private float mFontHeight = 0;

    /// <summary>
    /// Draw a debug rect if true.
    /// </summary>
    public bool mDrawDebugRect = true;

    private void Start() {
        base.Start();

        int i = 0;
        object tempTex = null;
        // Digits 0 to 9 load from files named by the digit, and a missing file leaves that
        // character undrawable. mFontHeight ends as the height of the last digit texture found,
        // and stays 0 if none loads.
        for (i = 0; i < 10; i++) {
            tempTex = Resources.Load(mTexturePath + i.ToString());
            if (tempTex != null) {
                Texture2D tempTex2d = tempTex as Texture2D;
                mTextures.Add(i.ToString()[0], tempTex2d);
                mFontHeight = tempTex2d.height;
            }
        }

        tempTex = Resources.Load(mTexturePath + "minus");
        if (tempTex != null) {
            mTextures.Add('-', tempTex as Texture2D);
        }

        // Other characters map to textures in the same folder: minus becomes '-', min becomes 'm'
        // and sec becomes 's'.
        tempTex = Resources.Load(mTexturePath + "min");
        if (tempTex != null) {
            mTextures.Add('m', tempTex as Texture2D);
        }

        tempTex = Resources.Load(mTexturePath + "sec");
        if (tempTex != null) {
            mTextures.Add('s', tempTex as Texture2D);
        }

        Resize();
    }

    private void OnGUI() {
        GUI.depth = mDrawOrder;

        if (Event.current.type == EventType.repaint) {
            Color tempColor = GUI.color;
            GUI.color = mColor;
            for (int i = 0; i < mToDraw.Count; i++) {
                TexInfo temp = mToDraw[i];
                GUI.DrawTexture(temp.mRect, temp.mTexture);
            }
            GUI.color = tempColor;
        }
    }

    /// <summary>
    /// Reset coordinates of numbers.
    /// </summary>
    private void Reset() {
        // Glyph widths scale by the local x scale combined with the parent scale, and by
        // Core.YRate for screen units.
        Vector3 scale = this.transform.localScale;
        scale.Scale(ParentScale);

        mToDraw.Clear();

        float startPos = mRect.x;
        mTotalWidth = 0.0f;
        // A character with a texture gets a rectangle at the running x position with the element's
        // height, a space advances by mSpaceWidth, and any other character is skipped with no gap.
        // mTotalWidth is kept without Core.YRate. Example: two 20-pixel glyphs with offset 2 and
        // scale 1 add 22 each, giving a total width of 44.
        for (int i = 0; i < mText.Length; i++) {
            if (mTextures.ContainsKey(mText[i])) {
                TexInfo temp = new TexInfo();
                temp.mTexture = mTextures[mText[i]];
                temp.mRect = new Rect(startPos, mRect.y, temp.mTexture.width * Core.YRate * scale.x, mRect.height);
                startPos += (temp.mTexture.width * Core.YRate * scale.x);
                startPos += (mSymbolOffset * Core.YRate);
                mTotalWidth += (temp.mTexture.width * scale.x + mSymbolOffset);
                mToDraw.Add(temp);
            }
            if (mText[i] == ' ') {
                startPos += mSpaceWidth * Core.YRate;
                mTotalWidth += (mSpaceWidth + mSymbolOffset);
            }
        }
    }

    public override void Resize() {
        base.Resize();

        // The anchored rectangle only positions the glyphs, and the original is restored at the
        // end so that repeated calls do not drift.
        Rect tempRect = mRect;

        // This first pass only measures mTotalWidth, which the horizontal anchoring below needs.
        Reset();

        if (mAnchor == TextAnchor.MiddleLeft || mAnchor == TextAnchor.MiddleCenter || mAnchor == TextAnchor.MiddleRight)
            mRect.y += (mRect.height - mFontHeight * Core.YRate) / 2f;
        if (mAnchor == TextAnchor.LowerCenter || mAnchor == TextAnchor.LowerLeft || mAnchor == TextAnchor.LowerRight)
            mRect.y += (mRect.height - mFontHeight * Core.YRate);

        // Example for the centre anchors: rect width 200, mTotalWidth 60 and YRate 1 shift x by
        // 100 - 30 = 70, which centres the row.
        if (mAnchor == TextAnchor.LowerCenter || mAnchor == TextAnchor.MiddleCenter || mAnchor == TextAnchor.UpperCenter)
            mRect.x += mRect.width / 2f - (mTotalWidth / 2f) * Core.YRate;
        if (mAnchor == TextAnchor.LowerRight || mAnchor == TextAnchor.MiddleRight || mAnchor == TextAnchor.UpperRight)
            mRect.x += mRect.width - mTotalWidth * Core.YRate;


        // The second pass lays the glyphs out again from the shifted origin.
        Reset();

        mRect = tempRect;
    }
}
