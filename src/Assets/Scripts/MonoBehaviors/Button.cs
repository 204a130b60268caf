/*
 * Switches every linked Switchable when an object on the Ravel layer enters its trigger, and plays
 * a glow animation on itself and its targets when a touch ray hits its collider. Start merges
 * mTargetObject and the mTargetObjects array into mAllObjects, which the trigger, touch and
 * level-reset handlers all iterate. Touches are polled in Update only while the time scale is
 * above 0.5.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Functionl Items/Switchable Items/Button")]
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Animation))]
public class Button : MonoBehaviour {
    /// <summary>
    /// Switchable вместо Animated ради штуки сзатрагивающей можно гулять двери и тд
    /// </summary>
    public Switchable mTargetObject;
    public Switchable[] mTargetObjects;
    private List<Switchable> mAllObjects;
    public Collider mTouchCollider;

    public void Start() {
        if (mTouchCollider == null) {
            mTouchCollider = this.gameObject.collider;
        }


        // The glow clip is set to additive blending so that it layers over other animations.
        if (this.gameObject.animation != null)
            this.gameObject.animation["ObjectGlowSlave"].blendMode = AnimationBlendMode.Additive;

        mAllObjects = new List<Switchable>();
        if (mTargetObject != null)
            mAllObjects.Add(mTargetObject);
        foreach (var target in mTargetObjects) {
            mAllObjects.Add(target);
        }
    }

    public void OnLevelReset() {
        foreach (var toBeReset in mAllObjects) {
            if (toBeReset.mButtonResetable) {
                toBeReset.SetDefaultState();
            }
        }
    }

    private void CheckTouch() {
        for (int i = 0; i < Input.touches.Length; ++i) {
            Touch temp = Input.touches[i];
            // Only touches that began this frame count, so a held finger triggers once.
            if (temp.phase == TouchPhase.Began) {
                TouchDown(temp.position);
            }
        }
    }
    public void OnTriggerEnter(Collider _collider) {
        if (_collider.gameObject.layer != LayerMask.NameToLayer("Ravel")) {
            return;
        }
        foreach (var tempTarget in mAllObjects) {
            // Each target flips relative to its own current state, so targets that were in
            // different states stay different.
            tempTarget.Switch(!tempTarget.mCurState);
        }
        if (animation != null) {
            this.animation.Play();
        }
    }
    private void TouchDown(Vector3 _position) {
        if (mTouchCollider == null)
            return;
        Ray ray = Camera.main.ScreenPointToRay(_position);
        RaycastHit hit;
        // The ray is tested only against this button's touch collider, out to a distance of 1000.
        if (mTouchCollider.Raycast(ray, out hit, 1000)) {
            AchievementManager.Instance.AchievementDone("ACHIEVEMENT_ID_PLACEHOLDER");
            if (this.gameObject.animation != null)
                if(!this.gameObject.animation.IsPlaying("ObjectGlowSlave"))
                this.gameObject.animation.PlayQueued("ObjectGlowSlave", QueueMode.PlayNow);
            foreach (var tempTarget in mAllObjects) {
                tempTarget.PlayAnimation("ObjectGlowSlave");
            }
        }
    }
    public void Update() {
        if (Time.timeScale > 0.5f) {
            CheckTouch();
        }
    }
}
