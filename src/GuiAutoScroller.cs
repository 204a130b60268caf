/*
 * Scrolls the element along one axis by mSpeed per second while it isn't pressed. When the base
 * class's Check returns false, it snaps the local position to the start of its travel and pauses
 * for mPauseTime seconds. Pressing ends a pause at once.
 */
using UnityEngine;

[AddComponentMenu("Gui/Auto Scroller")]
public class GuiAutoScroller : GuiScroller
{
    public enum ScrollDirection
    {
        VERTICAL,
        HORIZONTAL,
    }

    public ScrollDirection mAutoScrollDirection = ScrollDirection.HORIZONTAL;
    public float mSpeed = 0.1f;
    public float mPauseTime = 3;

    bool mPause;
    float mEndTime;

    public void Update()
    {
        if (mPressed)
        {
            mPause = false;
        }

        if (mPause && mEndTime > Time.time)
        {
            return;
        }

        if (!mPressed)
        {
            mPause = false;

            float _y, _x;

            _y = transform.position.y;
            _x = transform.position.x;

            // The move is applied to the world position, while the reset below writes the local
            // position.
            if (mAutoScrollDirection == ScrollDirection.VERTICAL)
                _y += mSpeed * Time.deltaTime;
            else
                _x += mSpeed * Time.deltaTime;

            transform.position = new Vector3(_x, _y, transform.position.z);

            if (!Check())
            {
                _y = transform.localPosition.y;
                _x = transform.localPosition.x;

                if (mAutoScrollDirection == ScrollDirection.VERTICAL)
                {
                    // A negative speed restarts from the max limit and a positive speed restarts
                    // from the min limit, so scrolling always begins from the end it moves away
                    // from.
                    if (mSpeed < 0.0f)
                        _y = mMaxY;
                    else
                        _y = mMinY;
                }
                else
                {
                    if (mSpeed < 0.0f)
                        _x = mMaxX;
                    else
                        _x = mMinX;
                }

                transform.localPosition = new Vector3(_x, _y, transform.localPosition.z);

                mPause = true;
                mEndTime = Time.time + mPauseTime;
            }
        }
    }
}
