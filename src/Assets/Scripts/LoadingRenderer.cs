/*
 * Animates a loading bar. The child button named ravel slides right by up to mDistance as progress
 * grows, and once progress reaches 1 it is disabled and the child button named kitten is enabled.
 * Update does nothing until SetLevelManager supplies the manager.
 */
using UnityEngine;

public class LoadingRenderer : MonoBehaviour {

    #region VARIABLES
    private LevelManager mLevelManager;
    private GuiButton mKittenButton;
    private GuiButton mRavelButton;
    private float mStartX;
    private float mDistance = 640f;
    private float mStartTime;
    private float mWaitTime;
    #endregion

    #region METHODS

    public void Start() {
        mKittenButton = transform.FindChild("kitten").gameObject.GetComponent<GuiButton>();
        mRavelButton = transform.FindChild("ravel").gameObject.GetComponent<GuiButton>();
        mStartX = mRavelButton.mGuiRect.x;

        mStartTime = Time.time;
        if (LevelManager.GetIsReload()) {
            mWaitTime = 0f;
        } else {
            mWaitTime = 0.75f;
        }
        mKittenButton.SetEnabled(false);
    }

    public void SetLevelManager(LevelManager _levelManager) {
        mLevelManager = _levelManager;
    }

    public void Update() {
        if (mLevelManager == null)
            return;

        // Progress moves toward the reported load progress over the wait time, which is shortened
        // by 0.75 seconds except on reload. Lerp clamps the time fraction at 1.
        float progress = Mathf.Lerp(0f, mLevelManager.GetLoadProgress(), (Time.time - mStartTime) / (LevelManager.GetWaitTime() - mWaitTime));
        mRavelButton.mGuiRect.x = mStartX + progress * mDistance;
        
        if (progress >= 1f && !mKittenButton.mEnabled) {
            mRavelButton.SetEnabled(false);
            mKittenButton.SetEnabled(true);
        } 
    }

    #endregion

}
