/*
 * Plays a sprite-sheet animation from a texture split into mRows by mCells frames and draws the
 * current frame in the GUI. SetTexture resets playback to the first frame and computes the frame
 * size. Update then steps one cell every 1/mFramesPerSecond seconds, and Draw renders the frame's
 * texture rectangle, optionally through mMaterial.
 */
using UnityEngine;

[System.Serializable]
public class GuiAnimation
{
    public bool mDrawDebug = true;
    public bool mOneShot = false;

    public int mRows = 1;
    public int mCells = 1;
    public int mFramesPerSecond = 1;

    public Material mMaterial;

    Texture mTexture;

    int mCurCell;
    int mCurRow;

    Rect mCurRect;

    float mCellWidth;
    float mRowHeight;
    float mLastUpdate;
    float mTimeToSwitch;

    public void SetTexture(Texture _texture)
    {
        mCurCell = 0;
        mCurRow = 0;

        mLastUpdate = Time.time;

        mTexture = _texture;

        mTimeToSwitch = 1.0f / mFramesPerSecond;

        if (_texture == null)
            return;

        // For example, a 256x128 texture with 2 rows and 4 cells gives frames 64 wide and 64 high.
        mRowHeight = _texture.height / (float)mRows;
        mCellWidth = _texture.width / (float)mCells;

        CalcCurRect();
    }

    public void Update()
    {
        if (mCells == 1 && mRows == 1)
            return;

        if (mTexture == null)
            return;

        if (Time.time - mLastUpdate >= mTimeToSwitch)
        {
            // Frames advance left to right through a row, then move to the next row. After the
            // last row, playback wraps to row 0, unless mOneShot holds it on the final cell.
            mCurCell++;

            if (mCurCell >= mCells)
            {
                if (mOneShot && (mCurRow + 1) >= mRows)
                {
                    mCurCell = mCells - 1;
                }
                else
                {
                    mCurCell = 0;
                    mCurRow++;

                    if (mCurRow >= mRows)
                        mCurRow = 0;
                }
            }
         
            mLastUpdate = Time.time;

            CalcCurRect();
        }
    }

    public void Draw(Rect _screenRect)
    {
        if (mTexture == null)
        {
            if (mDrawDebug)
            {
                GUI.Box(_screenRect, GUIContent.none);
            }
            return;
        }

        // A single-frame sheet with no material draws the whole texture directly.
        if (mCells == 1 && mRows == 1 && mMaterial == null)
        {
            GUI.DrawTexture(_screenRect, mTexture);
            return;
        }

        if (mMaterial == null)
        {
            GUI.DrawTextureWithTexCoords(_screenRect, mTexture, mCurRect);
        }
        else
        {
            Graphics.DrawTexture(_screenRect, mTexture, mCurRect, 0, 0, 0, 0, mMaterial);
        }
    }

    void CalcCurRect()
    {
        // Texture coordinates start at the bottom, so row 0 maps to the top of the image. With 2
        // rows, row 0 gets y 0.5 and height 0.5.
        mCurRect = new Rect(
            mCellWidth * mCurCell / mTexture.width,
            (mRows - mCurRow - 1) * mRowHeight / mTexture.height,
            mCellWidth / mTexture.width,
            mRowHeight / mTexture.height);
    }


}
