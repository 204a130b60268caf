/*
 * Draws a background texture, or an empty box when there is none, in the element's rectangle, and
 * when mListenClick is set it marks mouse-down events inside the rectangle as used. Drawing goes
 * through GUI calls, or through Graphics.DrawTexture when a material is set. It shows the whole
 * texture, the fixed mSourceRect or the cropped mScreenRect that Resize computes. In full-screen
 * mode Resize sizes the rectangle to the screen and crops the texture coordinates when the scaled
 * image is larger than the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Gui/Panel")]
public class GuiPanel : GuiElement {
    public bool mUseSourceRect = false;
    public Rect mSourceRect;
    public bool mListenClick = true;
    public bool mFullScreen = false;
    public Texture mTexture;
    private Rect mScreenRect;
    private bool mUseTexCoord = false;
    public Color mColor = Color.white;
    public Material mMaterial;

    private void OnGUI() {
        GUI.depth = mDrawOrder;
        // Dynamic panels recompute their layout on every repaint, before they draw.
        if (mIsDinamic && Event.current.type == EventType.Repaint) {
            Resize();
        }
        if (Event.current.type == EventType.repaint) {
            if (mTexture != null) {
                GUI.color = mColor;
                if (mMaterial == null) {
                    if (mUseSourceRect) {
                        GUI.DrawTextureWithTexCoords(mRect, mTexture, mSourceRect);
                    } else {
                        if (!mUseTexCoord)
                            GUI.DrawTexture(mRect, mTexture);
                        else
                            GUI.DrawTextureWithTexCoords(mRect, mTexture, mScreenRect);
                    }
                } else {
                    if (mUseSourceRect) {
                        Graphics.DrawTexture(mRect, mTexture, mSourceRect, 0, 0, 0, 0, mColor, mMaterial);
                    } else {
                        if (!mUseTexCoord)
                            Graphics.DrawTexture(mRect, mTexture,  mMaterial);
                        else
                            Graphics.DrawTexture(mRect, mTexture, mScreenRect, 0,0,0,0,mColor,  mMaterial);
                    }
                } 
            } else {
                GUI.Box(mRect, GUIContent.none);
            }
        }

        // Если не заменить Event.current.Use(), интерфейс становится недоступным
        if (Event.current.type == EventType.mouseDown && mListenClick && mEnabled) {
            if (mRect.Contains(Event.current.mousePosition)) {
                Event.current.Use();
            }
        }
    }

    private void Start() {
        base.Start();
        Resize();
    }
    public override void Resize() {
        mUseTexCoord = false;
        if (mFullScreen) {
            // The rectangle ends up as wide as the longer screen side and as tall as the shorter
            // one.
            int biggerSide = (Screen.height <= Screen.width) ? Screen.width : Screen.height;
            int smallerSide = (Screen.height >= Screen.width) ? Screen.width : Screen.height;
            base.Resize();
            mRect.x = 0;
            mRect.y = 0;
            // The rectangle first takes the texture's native size, scaled by ScaleRect, so that it
            // can be compared with the screen.
            mRect.width = (mTexture != null) ? mTexture.width : 0;
            mRect.height = (mTexture != null) ? mTexture.height : 0;
            ScaleRect(ref mRect); // другие разрешения
            mScreenRect.y = mScreenRect.x = 0.0f;
            mScreenRect.height = mScreenRect.width = 1.0f;
            // картинка шире экрана
            if (mRect.width > biggerSide) {
                mUseTexCoord = true;
                // This is the visible fraction of the texture. A 2048-pixel-wide scaled image on a
                // 1024-pixel screen gives width 0.5, and the centring below sets x to 0.25, which
                // shows the middle half.
                mScreenRect.width = Screen.width / mRect.width;
            }
            // картинка выше экрана
            if (mRect.height > smallerSide) {
                mUseTexCoord = true;
                mScreenRect.height = Screen.height / mRect.height;
            }
            // центрируем, если картинка не растянута на весь экран
            if (mUseTexCoord) {
                mScreenRect.x = 0.5f - mScreenRect.width / 2f;
                mScreenRect.y = 0.5f - mScreenRect.height / 2f;
            }

            mRect.width = biggerSide;
            mRect.height = smallerSide;
            // The transform's position shifts the panel in units of the screen's sides.
            mRect.x += biggerSide * this.transform.position.x;
            mRect.y += smallerSide * this.transform.position.y;
        } else {
            base.Resize();
        }
    }
}
