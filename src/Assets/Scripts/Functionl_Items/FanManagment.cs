/*
 * Runs a fan's looping clip, its scrolling renderer and its child Fan component together from the
 * switch state. Start applies mFanSpeed and a start offset, then stops everything if the switch
 * starts off. Stop records the clip time before halting, and Play seeks back to it, so the blades
 * resume where they stopped rather than restarting.
 */
using UnityEngine;

[AddComponentMenu("Functionl Items/Switchable Items/Fan")]
public class FanManagment : Switchable
{
	// Start Delay (from 0.0f to 1.0f)
	public float mStartDelay = 0.0f;
	
	// Rotation speed
	public float mFanSpeed = 1.0f;
	
	// Fan rotation animation
	public Animation mAnimation = null;
	
	// Rotation state name ( = clip name)
	private string mState = null;
	
	// Current animation time
	private float mTime = 0.0f;
	
	// Fan depth renderer
	private Renderer mRenderer = null;
	
	// Fan collider
	private Collider mFanCollider = null;
	
	// Fan
	private Fan mFan = null;
	
	// Use this for initialization
	private void Start()
	{
		mState = mAnimation.clip.name;
		
		mRenderer = GetComponentInChildren<ScrollingUVs>().renderer;
		mFanCollider = GetComponentInChildren<Fan>().collider;
		mFan = mFanCollider.gameObject.GetComponent<Fan>();
		
		mAnimation[mState].speed = mFanSpeed;
		// mStartDelay is a fraction of the clip length: a 2 s clip with delay 0.25 starts at 0.5
		// s, which desynchronises several fans placed together.
		mAnimation[mState].time = mAnimation[mState].length * mStartDelay;
		mAnimation.Sample();
		
		if (!mCurState)
		{
			Stop();
		}
	}
	
	public override void Switch(bool _on)
	{
		base.Switch(_on);
		
		if (_on)
		{
			Play();
		}
		else
		{
			Stop();
		}
	}
	
	public override void SetDefaultState()
	{
		base.SetDefaultState();
		
		mAnimation[mState].time = mAnimation[mState].length * mStartDelay;
		mTime = mAnimation[mState].time;
		
		if (mCurState)
		{
			Play();
		}
		else
		{
			Stop();
		}
	}
	
	private void Stop()
	{
		// The time is read before Animation.Stop because stopping rewinds the state, and Play
		// needs the saved value to resume.
		mTime = mAnimation[mState].time;
		mAnimation.Stop(mState);
		mRenderer.enabled = false;
		mFan.Stop();
	}
	
	private void Play()
	{
		mAnimation[mState].time = mTime;
		mAnimation.Sample();
		mAnimation.Play(mState);
		mRenderer.enabled = true;
		mFan.Play();
	}
}
