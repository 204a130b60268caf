/*
 * Turns a spine bone toward a look point on the horizontal plane, on top of the pose the animation
 * sets, by at most mMaxAngleDelta degrees. Update refreshes the look direction from an optional
 * target object. LateUpdate measures the signed angle between the body's forward vector and that
 * direction and adds it to the chosen axis of the bone. Past the limit, or while rotation is
 * locked, the offset fades out over mRotDuration.
 */
using UnityEngine;

[AddComponentMenu("Core/BodyRotate")]
public class BodyRotate : MonoBehaviour {

    public enum Axis {
        NONE,
        X_AXIS,
        Y_AXIS,
        Z_AXIS
    }

    public GameObject mSpineBone;
    public Axis mAxis = Axis.NONE;
    public float mBaseAngleOffset = 0f;
     
    private Vector3 mLookPoint;
    private Vector3 mLookDirection;
    private GameObject mTargetObject;

    public float mRotDuration = 0.6f;
    public float mMaxAngleDelta = 45f;
    private float mStartRotateTime  = -1f;

    private bool mLockRotate = false;
    private float mLastAngle;
    private float mTargetAngle;
    private float mLockRotateAngle;

    private Animation mAnimation;

    public void Start() {
        mAnimation = GetComponentInChildren<Animation>();
        if (mAnimation == null) {
            Debug.LogError("No Animation component for object : " + name);
        }
    }

    public void Update() {
        if (mLockRotate || mAnimation == null)
            return;
		
        if (mTargetObject != null) {
            LookAt(mTargetObject.transform.position);
        }        
    }

    public void LateUpdate() {
        if (mAnimation == null)
            return;

        if (mSpineBone != null) {
            float angle = 0f;
            bool shouldTurn = false;      
            if (!mLockRotate) {
                Vector3 curLook = this.transform.forward;
                curLook.y = 0f;
                Vector3 resVector = Vector3.Cross(curLook, mLookDirection);
                // The y component of the cross product tells which side the target is on, and a
                // positive y makes the angle negative.
                int angleSign = (resVector.y > 0) ? -1 : 1;
                angle = Vector3.Angle(curLook, mLookDirection) * angleSign;
                // Past the limit the angle is clamped to plus or minus mMaxAngleDelta and faded
                // out. The fade timer restarts only on the first frame past the limit, which is
                // marked by mTargetAngle being reset to 0.
                if (Mathf.Abs(angle) > mMaxAngleDelta) {
                    shouldTurn = true;
                    angle = (mMaxAngleDelta) * angleSign;
                    if (mTargetAngle != 0f) {
                        mTargetAngle = 0f;
                        mStartRotateTime = Time.time;
                    }
                } else {
                    mTargetAngle = angle;
                }
            } else {
                angle = mLockRotateAngle;
            }

            // multiplier rises from 0 to 1 over mRotDuration from mStartRotateTime and is inverted
            // when fading out. Example: 0.3 s into a 0.6 s fade, a 45-degree clamp adds 22.5
            // degrees.
            float multiplier = (Time.time - mStartRotateTime) / mRotDuration;
            multiplier = (multiplier > 1f) ? 1f : multiplier;

            if (mLockRotate || shouldTurn) {
                multiplier = 1f - multiplier;
            }
            AddAngle(angle * multiplier);            
        }
    }

    public void SetTargetObject(GameObject _target) {
        mTargetObject = _target;
    }

    public void LookAt(Vector3 _lookPoint) {
        // Passing the same point again skips recomputing the direction.
        if (mLookPoint == _lookPoint)
            return;
        mLookPoint = _lookPoint;
        mLookDirection = (mLookPoint - this.transform.position).normalized;
        mLookDirection.y = 0f;
    }

    public void LockRotation(bool _lockRotate) {
        // The fade timer restarts when the lock state changes, or on the first call if no timer
        // has started yet.
        if (mLockRotate != _lockRotate || mStartRotateTime < 0f)
            mStartRotateTime = Time.time;
        if (_lockRotate == false && mLockRotate != _lockRotate)
            mLastAngle = 0f;
        mLockRotate = _lockRotate;
        // Locking keeps the last applied angle, so LateUpdate fades out from where the bone was.
        if (mLockRotate)
            mLockRotateAngle = mLastAngle;
    }

    private void AddAngle(float _angle) {
        // Adds to the bone's current local angles, which the animation has already set this frame,
        // and records the offset in mLastAngle. With Axis.NONE nothing is added.
        Vector3 rot = mSpineBone.transform.localEulerAngles;
        mLastAngle = _angle;
        switch (mAxis) {
            case Axis.X_AXIS:
                rot.x += _angle;
                break;
            case Axis.Y_AXIS:
                rot.y += _angle;
                break;
            case Axis.Z_AXIS:
                rot.z += _angle;
                break;
        }
        mSpineBone.transform.localRotation = Quaternion.Euler(rot);
    }
}
