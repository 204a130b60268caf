/*
 * Starts asynchronous scene loads one at a time and reports their progress. A load stays "in
 * progress" for mWaitAfterLoad seconds after the scene arrives. Reloading the current scene only
 * sets a flag and opens a short timed window.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour 
{
	#region PrivateVars

	private AsyncOperation mLoadProgress;
	private GameObject mLevelObject;
	private float mLoadDoneTime = 0;
	
	private static bool mReload = false;

	private static float mWaitAfterLoad = 1.25f;
	private static float mReloadTime = 0.2f;
	private static float mAnimPlayTime = 1f;
	#endregion
	
	#region MonoBeh
	
	public void Update()
	{
		if (mLoadProgress == null)
			return;
		
		// Example: if the scene arrives at t=12, mLoadProgress is cleared from t=13.25 onward, and
		// LoadLevel then accepts a new request.
		if (mLoadDoneTime > 0 && (Time.time - mLoadDoneTime) >= mWaitAfterLoad)
		{
			mLoadProgress = null;
		}
	}
	#endregion

	public void LoadLevel(string _levelName) 
	{
		if (mLoadProgress != null)
		{
			Debug.LogError("Try to load scene while prev scene was not loaded");
			return;
		}
		
		mReload = false;
		mLoadDoneTime = 0;
		mLoadProgress = Application.LoadLevelAsync(_levelName);
	}
	
	public void ReloadLevel(string _levelName) 
	{
		// Loads nothing. IsInLoadProgress then stays true for mReloadTime + mAnimPlayTime, which
		// is 1.2 s with the defaults.
		if (_levelName == Application.loadedLevelName)
		{
			mReload = true;
			mLoadDoneTime = Time.time;
		}
	}
	
	public void UnloadCurLevel() 
	{
		if (mLevelObject != null)
		{
			Destroy(mLevelObject);
			mLevelObject = null;
		}
	}
	
	public float GetLoadProgress() 
	{
		if (mLoadProgress == null)
		{
			if(mReload)
				return 1.0f;
			else
				return 0;
		}
		return mLoadProgress.progress;
	}
	
	public bool IsInLoadProgress()
	{
		if (!mReload)
			return (mLoadProgress != null);
		else
			return (Time.time - mLoadDoneTime) < (mReloadTime + mAnimPlayTime);
	}
	
	public static float GetWaitTime()
	{
		if (!mReload)
			return mWaitAfterLoad;
		else
			return mReloadTime;
	}
	
	public static bool GetIsReload()
	{
		return mReload;
	}
	
	private void OnLevelWasLoaded(int _level)
	{
		// Ignores scene loads not started through LoadLevel. The object named "level" becomes the
		// one UnloadCurLevel destroys.
		if (mLoadProgress == null)
			return;
		
		mLoadDoneTime = Time.time;
		mLevelObject = GameObject.Find ("level");
	}
}
