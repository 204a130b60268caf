/*
 * Stretches a textured object from a start point to a target point, both shifted by mOffset. Its
 * texture is tiled by length, tinted from mColorMin to mColorMax as the length nears mMaxDistance,
 * and scrolled faster when longer. SetData supplies the maximum distance.
 */
using UnityEngine;

public class DragEffect : MonoBehaviour
{
    public float mTileSize = 1.0f;
    public string mTextureName = "_MainTex";
    public Color mColorMin = Color.blue;
    public Color mColorMax = Color.red;
    public Vector3 mOffset;
    public Vector2 mUVAnimationRate;

    private float mMaxDistance;
    private float mCurDistance;
    private Vector3 mStartPos;
    private Vector3 mTargetPos;
    private Vector2 mUVOffset;

    public void Awake()
    {
    }

    public void Update()
    {
        // The scroll speed scales with the fraction of the maximum distance that is in use.
        mUVOffset += mUVAnimationRate * (mCurDistance / mMaxDistance) * Time.deltaTime;
        renderer.material.SetTextureOffset(mTextureName, mUVOffset);
    }

    public void SetData(float _maxDistance)
    {
        mMaxDistance = _maxDistance;
    }

    public void SetTargetPos(Vector3 _targetPos)
    {
        mTargetPos = _targetPos;
        mTargetPos += mOffset;
        // Points the local x axis from the target back toward the start, then stretches the x
        // scale to the full distance.
        transform.right = -(mTargetPos - mStartPos).normalized;

        Vector3 scale = transform.localScale;
        scale.x = (mTargetPos - mStartPos).magnitude;
        transform.localScale = scale;

        InitEffect();
    }

    public void SetStartPos(Vector3 _startPos)
    {
        mStartPos = _startPos;
        mStartPos += mOffset;
        renderer.transform.position = mStartPos;

        InitEffect();
    }

    void InitEffect()
    {
        mCurDistance = (mTargetPos - mStartPos).magnitude;
        // The texture repeats once per tile length. For example, a distance of 3 with mTileSize 1
        // repeats it three times.
        renderer.material.SetTextureScale(mTextureName, new Vector2(mCurDistance / mTileSize, 1.0f));

        // For example, a distance of 2 with a maximum of 4 gives the color halfway between min and
        // max.
        renderer.material.color = Color.Lerp(mColorMin, mColorMax, mCurDistance / mMaxDistance);
    }
}
