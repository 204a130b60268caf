/*
 * Drives one level of the kitten-and-ravel game: Start finds the scene's Ravel, Kitten and
 * GameCamera, wires their loss and catch callbacks, and picks a text style from screen size. Each
 * Update turns touches into a drag that sets a kick direction and strength, and kicks the ravel
 * when the finger lifts. Outcomes come back through callbacks that reset the level or report a win
 * through mOnLevelDone. The class also fades in a level description, reveals hint waypoint markers
 * one at a time, and times 30 kick-free seconds for an achievement.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Drag length bounds in world units: a drag shorter than the minimum cancels the kick in
	/// KickRavel, and a longer one is clamped to the maximum in CalcKickData.
	/// </summary>
	private const float mMinKickDelta = 1.0f;
	private const float mMaxKickDelta = 3.0f;
	
	/// <summary>
	/// Multiplies the clamped drag vector to give the force passed to Ravel.Kick.
	/// </summary>
	private const float mKickPowerKoeff = 25.0f;

	/// <summary>
	/// Seconds that must pass after a kick, with no loss, catch or reset clearing mTimeWatch,
	/// before the non-stop achievement fires.
	/// </summary>
	private const float TIME_NONSTOPABLE_TO_ACHIEVEMENT = 30;

    public delegate void OnLevelDone(bool _win, int _ravelsCount);

    public delegate void VoidDelegate();
	
	private float mLevelDescDuration = 5.0f;
	private float mLevelDescShowAndHideDuration = 0.67f;

	/// <summary>
	/// Zero means no description is showing; OnLevelBegin sets it, and OnGUI sets it back to zero
	/// once the full duration has passed.
	/// </summary>
	private float mLevelDescStartTime = 0;

    public string mLevelDesc;
    public Vector3 mStartCamPos;
    public Rect mCamFloatZone;

	public OnLevelDone mOnLevelDone;

	private float mCurKickDelta;
	private Vector3 mCurKickDirection;

	private Vector3 mStartDragKickPos;
	private Vector3 mCurDragKickPos;

    private Ravel mRavel;
    private Kitten mKitten;

    private Vector3 mStartRavelPos;

	private bool mRavelPressed;

	private DragEffect mDragEffect;
	private GameObject mDragEffectObject;

	private GameCamera mGameCamera;
	private CameraMover mMover;

	/// <summary>
	/// Hint path loaded once per level; ShowTargetWaypoints copies it into mCurWaypoints so it can
	/// be shown again on later hints.
	/// </summary>
	private Queue<Vector3> mTargetWaypoints;
	private float mWaypointShowDelay = 0.2f;
	private float mLastWaypointShowTime;

	private Queue<Vector3> mCurWaypoints;

    private GUIStyle mGUIStyle;

    private List<GameObject> mWaypointObjects;

    public int UsedRavels { get; set; }

    private bool mTimeWatch = false;
    private float mStartWatchTime = 0.0f;

    private bool mPaused = false;

    public VoidDelegate mOnShowHintHelp;

    public void Start()
    {
        mWaypointObjects = new List<GameObject>();

        mTargetWaypoints = WaypointManager.LoadWaypoints(Application.loadedLevelName);
        UsedRavels = 0;

        mRavel = FindObjectOfType(typeof(Ravel)) as Ravel;
        // Setup stops at the first missing object, so every later step relies on all three lookups
        // having succeeded.
        if (mRavel == null)
        {
            Debug.LogError("Can't find Ravel Object on Level!");
            return;
        }

        mKitten = FindObjectOfType(typeof(Kitten)) as Kitten;
        if (mKitten == null)
        {
            Debug.LogError("Can't find Kitten Object on Level!");
            return;
        }

        mGameCamera = FindObjectOfType(typeof(GameCamera)) as GameCamera;
        if (mGameCamera == null)
        {
            Debug.LogError("Can't find GameCamera on Level!");
            return;
        }

        mMover = mGameCamera.gameObject.GetComponentInChildren<CameraMover>();

		mDragEffectObject = Instantiate(Resources.Load("Prefabs/Effects/DragEffect")) as GameObject;
		if(mDragEffectObject == null)
		{
            Debug.LogWarning("Can't Load DragEffectObject on Level!");
		}
		else
		{
			mDragEffect = mDragEffectObject.GetComponent<DragEffect>();
			mDragEffect.SetData(mMaxKickDelta);
			mDragEffectObject.active = false;
		}

		mGameCamera.SetData(mRavel, mStartCamPos, mCamFloatZone);
		if(mMover != null)
			mMover.SetData(mCamFloatZone);

		mStartRavelPos = mRavel.gameObject.transform.position;

        string styleName = "LevelDesc";
        // Uses the smaller screen side: above 1024 picks the big style, 320 or less the small one,
        // and anything between keeps the default.
        int min = Screen.height >= Screen.width ? Screen.width : Screen.height;

        if (min > 1024)
        {
            styleName = "LevelDescBig";// like ipad
        }
        else
        {
            if (min <= 320)
            {
                styleName = "LevelDescSmall";// like Nokia
            }
        }

        mGUIStyle = (Resources.Load("GUISkin") as GUISkin).GetStyle(styleName);

        mKitten.mOnRavel += new Kitten.OnRavel(OnKittenRavel);
        mKitten.mOnRavelCatched += new System.Action(OnRavelCatched);
		mGameCamera.mOnLossRavel += new GameCamera.OnLossRavel(OnLossRavel);
        mRavel.mOnLoss += new Ravel.OnLoss(OnLossRavel);

        mRavel.Reset();
		mGameCamera.Reset();
	}
	
	public void OnGUI ()
	{
        // A time scale below 0.5 is treated as paused, so nothing is drawn.
        if (Time.timeScale < 0.5f) return;

		if(mLevelDescStartTime > 0.0f && Event.current.type == EventType.repaint)
        {
			float curDesqTime = Time.time - mLevelDescStartTime;
			if(curDesqTime <= mLevelDescDuration)
            {
                Color color = mGUIStyle.normal.textColor;
				if(curDesqTime < mLevelDescShowAndHideDuration)
                {
					// Fade-in: with 0.67 s the alpha at 0.335 s elapsed is 1 - 0.335/0.67 = 0.5.
					color.a = Mathf.Lerp(0.0f, 1.0f, 1.0f - (((mLevelDescShowAndHideDuration - curDesqTime) / mLevelDescShowAndHideDuration)));
                }
                else
                {
					float startHideTime = mLevelDescDuration - mLevelDescShowAndHideDuration;
					if(curDesqTime > startHideTime)
						color.a = Mathf.Lerp(1.0f, 0.0f, ((curDesqTime - startHideTime) / mLevelDescShowAndHideDuration));
					else
						color.a = 1.0f;
                }
                // Draws a black shadow 4 px right and 4 scaled px lower with the same alpha, then
                // the text itself in the style colour with the faded alpha written back.
                mGUIStyle.normal.textColor = new Color(0.0f, 0.0f, 0.0f, color.a);
				GUI.Label(new Rect(4, 154*Core.YRate, Screen.width, 64*Core.YRate), mLevelDesc, mGUIStyle);
                mGUIStyle.normal.textColor = color;
                GUI.Label(new Rect(0, 150*Core.YRate, Screen.width, 64*Core.YRate), mLevelDesc, mGUIStyle);
            }
            else
            {
                mLevelDescStartTime = 0;
            }
        }
    }

    public void ShowHint(bool _hintUsed)
    {
        if (!_hintUsed)
        {
            if (!OptionsManager.Instance.mTimerUnlocked)
            {
                // Stores the current time as seconds since a fixed epoch, and only while the timer
                // unlock has not been bought.
                OptionsManager.Instance.mLastHintUseTime = (float)(DateTime.Now - (new DateTime(2012, 1, 1))).TotalSeconds;
            }

            OptionsManager.Instance.SaveOptions();
        }

        AchievementManager.Instance.AchievementDone("YOUR_ACHIEVEMENT_ID_HINT");
        ShowTargetWaypoints();
    }

    public void HideHint()
    {
        if (mCurWaypoints != null)
            mCurWaypoints.Clear();

        foreach (GameObject obj in mWaypointObjects)
        {
            Destroy(obj);
        }
       
        mWaypointObjects.Clear();
    }

    private void ShowTargetWaypoints()
    {
        if (mTargetWaypoints == null)
        {
            return;
        }

        // Copies the queue so that dequeuing while revealing markers leaves the loaded path
        // intact.
        mCurWaypoints = new Queue<Vector3>(mTargetWaypoints);

        foreach (GameObject obj in mWaypointObjects)
        {
            Destroy(obj);
        }

        mWaypointObjects.Clear();

        // Shows the first marker at once; Update reveals the rest one every mWaypointShowDelay
        // seconds.
        ShowWaypoint();        
    }

    private void ShowWaypoint()
    {
        if (mCurWaypoints == null || mCurWaypoints.Count == 0)
        {
            return;
        }

        Vector3 pos = mCurWaypoints.Dequeue();

        mWaypointObjects.Add(Instantiate(mRavel.mHintWaypointObject, pos, Quaternion.identity) as GameObject);

        mLastWaypointShowTime = Time.time;
    }

    private void CheckTouch()
    {       
        foreach (Touch tt in Input.touches)
        {
			// A new touch can start a drag only while no drag is active; the finger is tracked
			// only if TouchDown hit the ravel.
			if(tt.phase == TouchPhase.Began && !mRavelPressed)
			{                
				if(TouchDown(tt.position))
					mFingerId = tt.fingerId;
			}
			// Release and move are handled only for the tracked finger.
			if(tt.fingerId == mFingerId && tt.phase == TouchPhase.Ended)
			{
				TouchUp();
			}
			if(mRavelPressed && tt.fingerId == mFingerId && tt.phase == TouchPhase.Moved)
				TouchMove(tt.position);
        }
    }

	private void TurnOffDescription()
	{
		if(mLevelDescStartTime > 0.0f)
        {
			float curDesqTime = Time.time - mLevelDescStartTime;
			if(curDesqTime <= mLevelDescDuration)
            {
				float startHideTime = mLevelDescDuration - mLevelDescShowAndHideDuration;
				// Moves the start time back so that the elapsed time equals the hide point,
				// skipping straight to the fade-out. For example, at 1 s elapsed the elapsed time
				// becomes 4.33 s. A description already fading is left as it is.
				if(curDesqTime < startHideTime)
                {
					mLevelDescStartTime = Time.time - startHideTime;
				}
            }
		}
	}

	/// <summary>
	/// Finger that began the current drag on the ravel, set by CheckTouch.
	/// </summary>
	public int mFingerId;
	private bool TouchDown(Vector3 _position)
	{
		TurnOffDescription();

		Ray ray = Camera.main.ScreenPointToRay(_position);

		RaycastHit[] hits = Physics.RaycastAll(ray, 1024.0f);

		foreach( RaycastHit hit in hits)
		{
			// Only a hit on the "RavelTouch" layer starts a drag. The start point is the ravel's
			// position flattened to y = 0, so the first CalcKickData sees a zero-length drag.
			if(hit.collider.gameObject.layer == LayerMask.NameToLayer("RavelTouch"))
			{
				if(mMover != null)
					mMover.Hold(true);

				mRavelPressed = true;
				mCurDragKickPos = mStartDragKickPos = new Vector3(mRavel.transform.position.x,0,mRavel.transform.position.z);
				mDragEffectObject.active = true;
				mDragEffect.SetStartPos(mStartDragKickPos);
                CalcKickData();

                return true;
			}
		}
        return false;
	}
	
	private void TouchUp()
	{
		// Without a drag, the camera mover's hold is released instead.
		if(mRavelPressed)
			KickRavel();
		else if(mMover != null)
			mMover.Hold(false);
		
		mRavelPressed = false;
		mDragEffectObject.active = false;

		// Clears the drag so a later drag cannot reuse stale start or direction values.
		mStartDragKickPos = Vector3.zero;
		mCurDragKickPos = Vector3.zero;
		mCurKickDirection = Vector3.zero;
	}
	
	private void TouchMove(Vector3 _position)
	{
        Ray ray = Camera.main.ScreenPointToRay(_position);

        RaycastHit[] hits = Physics.RaycastAll(ray, 1024.0f);

		foreach( RaycastHit hit in hits)
		{
            // Every Floor hit updates the drag point, so the last Floor hit in the array wins.
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
			{
                mCurDragKickPos = new Vector3(hit.point.x, 0, hit.point.z);
				CalcKickData();
			} 
		}
	}

    public void Update()
    {
        if (Time.timeScale < 0.5f) return;

        if (mTimeWatch)
        {
            // Fires only when a kick started the watch and no loss, catch or reset cleared it
            // within 30 s.
            if (Time.time - mStartWatchTime >= TIME_NONSTOPABLE_TO_ACHIEVEMENT)
            {
                if (mPaused)
                {
                    mStartWatchTime += Time.deltaTime;
                }
                mTimeWatch = false;

                AchievementManager.Instance.AchievementDone("YOUR_ACHIEVEMENT_ID_NONSTOP");
            }
        }

		if(mCurWaypoints != null && mCurWaypoints.Count > 0 && (Time.time - mLastWaypointShowTime) >= mWaypointShowDelay)
        {
			ShowWaypoint();
		}

        // Input is read only while the ravel is not blocked and the game is not paused.
        if (!mRavel.IsBlocked() &&  !mPaused)
        {
            CheckTouch();
        }
    }

    public void OnLevelBegin()
    {
        mLevelDescStartTime = Time.time;
        SoundSystem.Instance.PlayMusic("cat_gameplay_f");
    }

    public void OnLevelPause(bool _paused)
    {
        if (_paused)
        {
            SoundSystem.Instance.PauseMusic("cat_gameplay_f");
        }
        else
        {
            SoundSystem.Instance.PlayMusic("cat_gameplay_f");
        }
    }

    public void OnLevelEnd()
    {

    }
	
	public void OnDestroy()
	{
		if(mRavel != null)
			mRavel.mOnLoss = null;
        if (mGameCamera != null)
            mGameCamera.mOnLossRavel = null;
    }

    public void Pause()
    {
        mRavel.Pause();
        mPaused = true;
    }

    public void Resume()
    {
        mPaused = false;
        mRavel.Resume();
    }

    public void Reset()
    {
        // The hint help callback fires when the ravel is blocked and the used count is a multiple
        // of 8, which includes 0, 8 and 16.
        if (UsedRavels % 8 == 0 && mRavel.IsBlocked())
        {
            if (mOnShowHintHelp != null)
            {
                mOnShowHintHelp.Invoke();
            }
        }
        mTimeWatch = false;

		mKitten.Reset();
		mRavel.Reset();
		mRavel.DisableThread();
		mRavel.transform.position = mStartRavelPos;
		mGameCamera.Reset();

		if(mMover != null)
			mMover.Hold(false);
    }

	/// <summary>
	/// A full restart: unlike Reset it also clears the description, ravel counter, watch time and
	/// hint markers.
	/// </summary>
	public void Replay()
	{
        Reset();
		mLevelDescStartTime = 0.0f;
        UsedRavels = 0;
        mStartWatchTime = 0.0f;

		if(mCurWaypoints != null)
			mCurWaypoints.Clear();

		if(mWaypointObjects != null)
		{
			foreach (GameObject obj in mWaypointObjects)
				Destroy(obj);

			mWaypointObjects.Clear();
		}

		if(mRavel != null)
			mRavel.ClearWaypoints();

	}
	
	private void CalcKickData()
	{
        // Example: a drag from (0,0,0) to (4,0,3) has length 5, clamped to 3, with direction
        // (0.8,0,0.6). The effect target becomes (2.4,0,1.8), and KickRavel applies (60,0,45).
        mCurKickDirection = mCurDragKickPos - mStartDragKickPos;
		mCurKickDelta = mCurKickDirection.magnitude;
		mCurKickDelta = mCurKickDelta > mMaxKickDelta ? mMaxKickDelta : mCurKickDelta;
        
		mCurKickDirection.Normalize();

		mDragEffect.SetTargetPos(mStartDragKickPos + mCurKickDirection * mCurKickDelta);
	}

    private void IncreaseUsedRavel()
    {
        UsedRavels++;
    }

    private void OnLossRavel()
    {
        // The achievement needs exactly 33 ravels used at the moment of loss.
        if (UsedRavels == 33)
        {
            AchievementManager.Instance.AchievementDone("YOUR_ACHIEVEMENT_ID_LOSS");
        }

        mTimeWatch = false;
        mKitten.RavelLost();

        if(SoundSystem.Instance != null)
			SoundSystem.Instance.PlaySound("RavelLost");

    }

    private void OnRavelCatched()
    {
        mTimeWatch = false;
    }

    private void OnKittenRavel(bool _catched)
    {
        mTimeWatch = false;
        if (_catched)
        {
            if (SoundSystem.Instance != null)
                SoundSystem.Instance.PlaySound("RavelGet");

            if (mOnLevelDone != null)
            {
                mOnLevelDone(true, UsedRavels);
            }
        }
        else
        {
            Reset();
			// Sends OnLevelReset to this object and its children, and no listener is required.
			BroadcastMessage("OnLevelReset",SendMessageOptions.DontRequireReceiver);
        }
    }
	
	private void KickRavel()
    {
		// Drags shorter than one world unit are ignored, so the counter and the watch stay
		// unchanged.
		if(mCurKickDelta < mMinKickDelta)
			return;
			
        // The ray from the pointer position only gates the kick on hitting the Floor; the force
        // comes from the stored drag data.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits = Physics.RaycastAll(ray, 1024.0f);

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
            {
                IncreaseUsedRavel();
                mTimeWatch = true;
                mStartWatchTime = Time.time;

				mRavel.Kick(mCurKickDirection*mCurKickDelta*mKickPowerKoeff);

                if (SoundSystem.Instance != null)
                    SoundSystem.Instance.PlaySound("RavelKick");
                break;
            }
        }
	}
}
