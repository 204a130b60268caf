/*
 * Controls a cat that reacts to the ravel. Touching a ravel-layer collider marks it caught, and
 * RavelLost marks it lost. Each plays a reaction animation through AnimationManager and hides the
 * sleep effects. Update waits until that animation ends, then reports the outcome once through
 * mOnRavel. Until then, Update alternates the base sleep particles with a randomly chosen custom
 * effect. BodyRotate aims at the ravel, or at the main camera after a catch, and Reset restores
 * the idle state for another attempt.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kitten : MonoBehaviour
{
	/// <summary>
	/// Receives true for a catch and false for a loss, only after the reaction animation has
	/// finished.
	/// </summary>
	public delegate void OnRavel(bool _catched);
	public OnRavel mOnRavel = null;
	/// <summary>
	/// Fires at the moment of contact, before the reaction animation plays.
	/// </summary>
	public System.Action mOnRavelCatched;
	
	// Sleep effect (particle system)
	public GameObject mSleepEffect = null;
	ParticleEmitter mSleepParticles = null;
	
	// Custom cat sleep effects
	[System.Serializable]
	public class SleepEffects
	{
		public ParticleEmitter mParticles = null;
		public float mLength = 0;
	}
	public List<SleepEffects> mSleepCustomEffects = new List<SleepEffects>();
	
	// Sleep cat behaviour
	public float mMinTime = 0.0f;
	/// <summary>
	/// Bounds in seconds of the random wait between custom sleep effects.
	/// </summary>
	public float mMaxTime = 0.0f;
	public bool mOffOnCustomPlay = false;
	
	// Cat animation manager
	AnimationManager mAnimationManager = null;
		
	// Catch ravel event
	bool mRavelCatched = false;
	
	// Lost ravel event
	bool mRavelLosted = false;
	
	// Ravel event (catched or lost)
	bool mRavelDone = false;
	
	// Ravel game object
	Ravel mRavel = null;
	
	// Rotation control
	BodyRotate mBodyRotate = null;
	
	//Sleep effect
	float mNextSwitch;
	/// <summary>
	/// mCustomPlay stays true until the chosen effect's particles have all died out, while
	/// mCustomIsOn is true only while that effect is still emitting.
	/// </summary>
	bool mCustomPlay = false;
	int mcustomIndex = 0;
	bool mCustomIsOn = false;
		
	public void Start()
	{
		mAnimationManager = GetComponentInChildren<AnimationManager>();
		
		if (mAnimationManager == null)
		{
			Debug.LogError("Can't find AnimationManager for Kitten");
			return;
		}
		
		// Find Ravel object
		mRavel = FindObjectOfType(typeof(Ravel)) as Ravel;
		if (mRavel == null)
		{
			Debug.LogError("Can't find Ravel Object on Level!");
			return;
		}
		
		// Get BodyRotate component
		mBodyRotate = GetComponent<BodyRotate>();
		if (mBodyRotate != null)
		{
			mBodyRotate.SetTargetObject(mRavel.gameObject);
		}
		
		// Init animation manager
		mAnimationManager.Init();
		
		// Add event for cat animation
		mAnimationManager.mOnChangeAnimation += OnChangeAnimation;
		
		// Play idle animation
		mAnimationManager.PlayAnimation(AnimationManager.State.IDLE);
		
		// Sleep effect
		if (mSleepEffect != null)
		{
			mSleepParticles = mSleepEffect.GetComponent<ParticleEmitter>();
		}
		
		mNextSwitch = Time.time + Random.Range(mMinTime, mMaxTime);
	}
	
	public void Update()
	{
		// Once the outcome is reported, nothing runs until Reset clears this flag, so mOnRavel
		// fires once per attempt.
		if (mRavelDone) 
		{
			return;
		}
		
		// Ravel event
		if (mRavelCatched || mRavelLosted) 
		{
			if (!mAnimationManager.IsPlaying())
			{
				mRavelDone = true;
				
				if (mOnRavel != null)
				{
					// If both flags are set, the catch wins, because the callback receives
					// mRavelCatched.
					mOnRavel(mRavelCatched);
				}
			}
		}
		else
		{
			if (mSleepParticles != null && mSleepCustomEffects.Count > 0 && mNextSwitch < Time.time)
			{
				 //Add custom effect
				if (!mCustomPlay)
				{
					mcustomIndex = Random.Range(0, mSleepCustomEffects.Count);
					// The custom effect emits for mLength seconds, and then the next due frame
					// switches it off.
					mNextSwitch = Time.time + mSleepCustomEffects[mcustomIndex].mLength;
					mCustomPlay = true;
					mSleepCustomEffects[mcustomIndex].mParticles.emit = true;
					
					if (mOffOnCustomPlay)
					{
						mSleepParticles.emit = false;
					}
					
					mCustomIsOn = true;
				}
				else
				{	
					//Turn off
					if (mCustomIsOn)
					{
						mSleepCustomEffects[mcustomIndex].mParticles.emit = false;
						mCustomIsOn = false;
					}
					
					// mNextSwitch has already passed, so this check repeats every frame until the
					// last custom particle fades. Only then does a new random wait start.
					if(mSleepCustomEffects[mcustomIndex].mParticles.particles.Length == 0)
					{
						if (mOffOnCustomPlay)
						{
							mSleepParticles.emit = true;
						}
						
						mNextSwitch = Time.time + Random.Range(mMinTime, mMaxTime);
						mCustomPlay = false;
					}
				}
			}
		}
	}
	
	// Is called from level scene
	public void Reset()
	{
		mRavelDone = false;
		mRavelCatched = false;
		mRavelLosted = false;
		
		mAnimationManager.PlayAnimation(AnimationManager.State.IDLE);
		
		if (mSleepEffect != null)
		{
			mSleepEffect.active = true;
		
			foreach(SleepEffects se in mSleepCustomEffects)
			{
				se.mParticles.gameObject.active = true;
				se.mParticles.ClearParticles();
			}
		}
		
		if (mBodyRotate != null)
		{
			mBodyRotate.SetTargetObject(mRavel.gameObject);
		}
	}
	
	public void OnTriggerEnter(Collider _collider)
	{
		// Only the first catch counts until Reset.
		if (mRavelCatched)
		{
			return;
		}
		
		if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
		{
			Ravel ravel = _collider.gameObject.GetComponent<Ravel>();
			if (ravel != null)
			{
				if (mOnRavelCatched != null)
				{
					mOnRavelCatched();
				}
				
				// Ravel Catched
				mRavelCatched = true;
				
				// Cat animation
				mAnimationManager.PlayAnimation(AnimationManager.State.ON_TRIGGER_ENTER);
								
				if (mSleepEffect != null)
				{
					mSleepEffect.active = false;
				
					foreach(SleepEffects se in mSleepCustomEffects)
					{
						se.mParticles.gameObject.active = false;
					}
				}
				
				// Look at camera
				if(mBodyRotate != null)
				{
					mBodyRotate.SetTargetObject(Camera.main.gameObject);
				}
				
				// Disable Ravel
				ravel.Reset();
				// Ravel.Reset clears its caught flag, so SetCatched must come after it. That flag
				// stops the ravel's Update and makes ForceAvailable false.
				ravel.SetCatched();
				
				if (SoundSystem.Instance != null)
				{
					SoundSystem.Instance.PlaySound("KittenRavelGet");
				}
			}
		}
	}
	
	public void RavelLost()
	{
		if (mRavelLosted)
		{
			return;
		}
		
		// Ravel Lost
		mRavelLosted = true;
				
		// Cat animation
		mAnimationManager.PlayAnimation(AnimationManager.State.ON_TRIGGER_EXIT);
		
		if (mSleepEffect != null)
		{
			mSleepEffect.active = false;
			
			foreach(SleepEffects se in mSleepCustomEffects)
			{
				se.mParticles.gameObject.active = false;
			}
		}
		
		if (SoundSystem.Instance != null)
		{
			SoundSystem.Instance.PlaySound("KittenRavelLost");
		}
	}
	
	// Call back from animation manager
	private void OnChangeAnimation(bool _headRotate)
	{
		// Lock rotation when playing animation
		if (mBodyRotate != null)
		{
			// The body stays free to turn only when the new animation allows head rotation.
			mBodyRotate.LockRotation(!_headRotate);
		}
	}
}
