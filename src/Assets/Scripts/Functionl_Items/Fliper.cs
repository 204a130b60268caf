using UnityEngine;

[AddComponentMenu("Functionl Items/Switchable Items/Fliper")]
public class Fliper : Switchable
{
	// Angle to flip
	public Vector3 mFlipAngle = Vector3.one;
	public float mFlipDuration = 1.0f;
	
	// When object change its state
	private float mChangeTime = 0.0f;
	
	// Holder for switcher
	public GameObject mHolder = null;
	
	// Orientation to flip
	private Vector3 mTargetAngle = Vector3.zero;
	private Vector3 mStartAngle = Vector3.zero;
	private Vector3 mDefaultAngle = Vector3.zero;
		
	// Flipper state
	public bool mOneWay = false;
	private bool mInFlip = false;
	
	public void Start()
	{
		mDefaultAngle = mHolder.transform.eulerAngles;
	}
	
	// Set fliper state
	public override void Switch(bool _on)
	{
		// Switch requests are ignored while a flip is in progress, so the state and target cannot
		// change mid-flip.
		if (mInFlip)
		{
			return;
		}
		
		base.Switch(_on);
		
		// Save start angle
		mStartAngle = mHolder.transform.eulerAngles;
		
		// Directon for flip
		if (mCurState || mOneWay)
		{
			// A one-way flipper always adds the angle, so it keeps turning the same way whatever
			// the state.
			mTargetAngle = mStartAngle + mFlipAngle;
		}
		else
		{
			mTargetAngle = mStartAngle - mFlipAngle;
		}
		
		if (SoundSystem.Instance != null)
		{
			SoundSystem.Instance.PlaySound("Rotation", false);
		}
		
		// We are in flip now
		mChangeTime = Time.time;
		mInFlip = true;
	}
	
	public void Update()
	{
		if (mInFlip)
		{
			if (Time.time - mChangeTime < mFlipDuration)
			{
				if (mCurState || mOneWay)
				{
					// Linear interpolation from the start angle. For example, with a 90 degree
					// angle and a 1 s duration, 0.5 s in gives start + 45.
					mHolder.transform.eulerAngles = mStartAngle + mFlipAngle * (Time.time - mChangeTime) / mFlipDuration;
				}
				else
				{
					mHolder.transform.eulerAngles = mStartAngle - mFlipAngle * (Time.time - mChangeTime) / mFlipDuration;
				}
			}
			else
			{
				mInFlip = false;
				// Snaps to the exact target, since the last interpolated frame usually falls short
				// of it.
				mHolder.transform.eulerAngles = mTargetAngle;
			}
		}
	}
	
	public override void SetDefaultState()
	{
		// The reset is skipped only when nothing moved. A one-way flipper can be rotated even when
		// its state matches the default.
		if (mCurState == mDefaultState && !mInFlip && !mOneWay)
		{
			return;
		}
		
		// current state was changed
		base.SetDefaultState();
		
		// Reset to default angle
		mInFlip = false;
		mHolder.transform.eulerAngles = mDefaultAngle;
	}
}
