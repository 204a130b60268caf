using UnityEngine;


/// <summary>
/// Drags this object with the mouse, moving it by the drag distance as a fraction of screen size.
/// Check then clamps localPosition on the enabled axes.
/// </summary>
[AddComponentMenu("Gui/Scroller by Mouse")]
public class GuiScroller : MonoBehaviour {
    /// <summary>
    /// Can be scrolled horizontal or not.
    /// </summary>
    public bool mXScroll = false;
    /// <summary>
    /// Max Y offset.
    /// </summary>
    public float mMaxY;
    /// <summary>
    /// Max X offset.
    /// </summary>
    public float mMaxX;
    /// <summary>
    /// Min Y offset.
    /// Required negative.
    /// </summary>
    public float mMinY;
    /// <summary>
    /// Min X offset.
    /// Required negative.
    /// </summary>
    public float mMinX;
    /// <summary>
    /// Can be scrolled vertical or not.
    /// </summary>
    public bool mYScroll = true;

    /// <summary>
    /// Start position of scrolling object.
    /// </summary>
    private Vector3 mInitialPos;

    /// <summary>
    /// Was press?
    /// </summary>
    protected bool mPressed = false;

    /// <summary>
    /// Saves camera position at the start of scrolling.
    /// </summary>
    private Vector3 mPressPosition;

    public void Start() {
        mInitialPos = this.transform.position;
    }

    public void OnGUI() {
        // Any mouse press starts a drag. There is no area test.
        if (Event.current.type == EventType.mouseDown) {
            mPressed = true;
            mPressPosition = Input.mousePosition;
            mInitialPos = this.transform.position;
        }

        if (Event.current.type == EventType.mouseDrag && mPressed) {
            float mouseOffset;
            float y = mInitialPos.y;
            float x = mInitialPos.x;
            if (mYScroll) {
                // For example, dragging 108 px down on a 1080 px screen gives 0.1, and y grows by
                // 0.1. Dragging right makes x grow the same way.
                mouseOffset = mPressPosition.y - Input.mousePosition.y;
                mouseOffset /= Screen.height;
                y += mouseOffset;
            }
            if (mXScroll) {
                mouseOffset = mPressPosition.x - Input.mousePosition.x;
                mouseOffset /= Screen.width;
                x -= mouseOffset;
            }
            // The drag writes the world position while Check clamps localPosition. The two agree
            // only when the parent adds no offset or scale.
            this.transform.position = new Vector3(x, y, mInitialPos.z);

            Check();
        }

        // Releasing the mouse ends the drag and rebases the start position.
        if (Event.current.type == EventType.mouseUp) {
            mPressed = false;
            mInitialPos = this.transform.position;
        }
    }

    /// <summary>
    /// Check if camera in scrolling limits.
    /// </summary>
    /// <returns>True if camera in scrolling bount, else false.</returns>
    protected bool Check() {
        float newPosY, newPosX;
        bool result;

        newPosX = this.transform.localPosition.x;
        newPosY = this.transform.localPosition.y;
        result = false;
        if (mXScroll) {
            if (newPosX > mMaxX) {
                newPosX = mMaxX;
                result = true;
            }
            if (newPosX < mMinX) {
                newPosX = mMinX;
                result = true;
            }
        }
        if (mYScroll) {
            if (newPosY > mMaxY) {
                newPosY = mMaxY;
                result = true;
            }
            if (newPosY < mMinY) {
                newPosY = mMinY;
                result = true;
            }
        }
        if (result == true) {
            this.transform.localPosition = new Vector3(newPosX, newPosY, this.transform.localPosition.z);
            return false;
        }
        return true;
    }
}
