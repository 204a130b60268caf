/*
 * Tracks a ball's flight after its first kick. Update drops marker objects along the path, and it
 * times how long the ball has moved slower than mMinSpeed, calling mOnLoss once that exceeds
 * mMaxStayTime. Before the kick, its velocity is zeroed every frame so it stays put. Markers from
 * the previous attempt survive Reset and are destroyed one per frame after the next kick.
 * Gravitron checks ForceAvailable before pushing, Kitten calls Reset and SetCatched, and the trail
 * is destroyed and rebuilt with its saved settings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ravel.
/// </summary>
public class Ravel : MonoBehaviour
{
    public delegate void OnLoss();
    public OnLoss mOnLoss = null;

    public float mMaxWaypointDelta = 0.8f;
    
    public GameObject mCollisionEffectPrefab = null;
	
	public GameObject mWaypointObject = null;
	public GameObject mHintWaypointObject = null;

    private bool mKicked = false;
    /// <summary>
    /// Starting as lost keeps ForceAvailable false until Reset runs.
    /// </summary>
    private bool mLosted = true;
    private bool mBlocked = false;
    private bool mCatched = false;
    private Vector3 mLastVelocity = Vector3.zero;
    
    private Queue<GameObject> mWaypointObjects = null;
    private Vector3 mLastWaypointPos = Vector3.zero;
	/// <summary>
	/// Cap on markers in the queue; AddWaypoint adds nothing once the count reaches it.
	/// </summary>
	private const int mMaxWaipointCount = 318;
	/// <summary>
	/// Markers from the earlier attempt that are still waiting to be destroyed.
	/// </summary>
	private int mPrevWaypointCount = 0;

    private GameObject mThreadGameObject = null;
    private TrailRenderer mThread = null;

    private float mThreadTime = 0;
    private float mThreadStartWidth = 0;
    private float mThreadEndWidth = 0;
    private Material mThreadMaterial = null;

    private float mStayBeginTime = 0.0f;
    private float mMaxStayTime = 3.0f;
    private float mMinSpeed = 0.1f;
	private Vector3 mLastPos = Vector3.zero;
	
	private Vector3 mVelocity = Vector3.zero;
	private Vector3 mAngularVelocity = Vector3.zero;
	private bool mPaused = false;
	
    public void Start()
    {
        mWaypointObjects = new Queue<GameObject>();
        
        mThread = GetComponentInChildren<TrailRenderer>();
        if (mThread != null)
        {
            mThreadGameObject = mThread.gameObject;
        }
    }

    public void Update()
    {
		if(mCatched)
		{
			return;
		}
	
        if (mKicked)
        {
            if (mLastVelocity.magnitude < mMinSpeed)
            {
                // Zero means the slow-motion timer has not started.
                if (mStayBeginTime == 0.0f)
                {
                    mStayBeginTime = Time.time;
                }
                else
                {
					if(mPaused)
					{
						// Pausing zeroes velocity, so the ball reads as stopped. Shifting the
						// start time forward by each frame's delta keeps paused time out of the
						// loss check.
						mStayBeginTime += Time.deltaTime;
					}
					
                    if (Time.time - mStayBeginTime > mMaxStayTime)
                    {
                        Lost();
                    }
                }
            }
            else
            {
                if (mStayBeginTime != 0.0f)
                {
                    mStayBeginTime = 0.0f;
                }
                
                float distance = (transform.position - mLastWaypointPos).magnitude;
                // With mMaxWaypointDelta 0.8, a marker is placed each time the ball gets more than
                // 0.8 units from the last one.
                if (distance > mMaxWaypointDelta)
                {
                    AddWaypoint(transform.position);
                }
            }

			// Old markers sit at the queue's front, so dequeuing removes them first. Ten leftovers
			// are gone ten frames after the kick.
			if(mPrevWaypointCount > 0 && mWaypointObjects.Count > 0)
			{
            	Destroy(mWaypointObjects.Dequeue());
				mPrevWaypointCount--;
			}
			
            // Speed comes from the position change per frame, not from the rigidbody, so it also
            // reflects moves made by other scripts.
            mLastVelocity = (transform.position - mLastPos) / Time.deltaTime;
            mLastPos = transform.position;
        }
        else
        {
            mStayBeginTime = 0.0f;

            // Don't allow to move before kick
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
    }

    public void OnCollisionEnter(Collision _collision)
    {
        if (_collision.gameObject.layer == LayerMask.NameToLayer("Floor") ||
                _collision.gameObject.layer == LayerMask.NameToLayer("Kitten"))
        {
            return;
        }

        // The effect spawns at the first contact point of any collision that is not with the floor
        // or the cat.
        Instantiate(mCollisionEffectPrefab, _collision.contacts[0].point, Quaternion.identity); 
        
        if (SoundSystem.Instance != null)
        {
            SoundSystem.Instance.PlayCollideSound(_collision.collider);
        }
    }
    
    public Queue<GameObject> GetWaypoints()
    {
        return mWaypointObjects;
    }

    public void ClearWaypoints()
    {   
        if (mWaypointObjects != null)
        {   
            foreach (GameObject obj in mWaypointObjects)
            {
                Destroy(obj);
            }
            
            mWaypointObjects.Clear();
        }  
    }

    public void Reset()
    {
		mLosted = false;
		mKicked = false;
		mCatched = false;
		mLastVelocity = Vector3.zero;
        
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        
        // The marker queue is left intact here, and Kick later schedules those markers for
        // removal.
        mLastWaypointPos = Vector3.zero;
		
		mPrevWaypointCount = 0;
        mStayBeginTime = 0.0f;
    }
	
	public void Pause()
    {
		mPaused = true;
		// The velocities are stored so Resume can restore the motion exactly.
		mVelocity = rigidbody.velocity;
		mAngularVelocity = rigidbody.angularVelocity;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
    }
	
	public void Resume()
	{
		mPaused = false;
		rigidbody.velocity = mVelocity;
		rigidbody.angularVelocity = mAngularVelocity;
	}

    public bool ForceAvailable()
    {
        if (mCatched || mLosted)
            return false;

        if (!mKicked)
            return false;

        return true;
    }

    public void Kick(Vector3 _force)
    {
        // A zero force leaves the ball unkicked, and only one kick is accepted per Reset.
        if (_force == Vector3.zero || mKicked)
        {
            return;
        }
        
		// Snapshot of the markers from the last attempt, drained by Update.
		mPrevWaypointCount = mWaypointObjects.Count;
        mKicked = true;
        mLastWaypointPos = transform.position;
        EnableThread();

        AddForce(_force);
    }

    public void AddForce(Vector3 _force)
    {
        if (_force == Vector3.zero)
        {
            return;
        }

        rigidbody.AddForce(_force);
    }

    public void SetSpeed(Vector3 _speed)
    {
        rigidbody.velocity = _speed;
    }

    /// <summary>
    /// True from the kick onward, and also while the ball is caught.
    /// </summary>
    public bool IsBlocked()
    {
        return mKicked || mCatched;
    }
    
    public void SetCatched()
    {
        mCatched = true;
    }
    
    public bool IsKicked
    {
        get { return mKicked; }
    }

    public bool IsCatched
    {
        get { return mCatched; }
    }

    public void DisableThread()
    {
        if (mThread == null)
        {
            return;
        }

        // The trail settings are copied before the component is destroyed so EnableThread can
        // rebuild an identical, empty trail.
        mThreadTime = mThread.time;
        mThreadStartWidth = mThread.startWidth;
        mThreadEndWidth = mThread.endWidth;
        mThreadMaterial = mThread.material;

        Destroy(mThread);
        mThread = null;
    }

    public void EnableThread()
    {
        // Does nothing if a trail already exists, or if none was found at Start.
        if (mThread != null || mThreadGameObject == null)
        {
            return;
        }

        mThread = mThreadGameObject.AddComponent<TrailRenderer>();
        mThread.time = mThreadTime;
        mThread.startWidth = mThreadStartWidth;
        mThread.endWidth = mThreadEndWidth;
        mThread.material = mThreadMaterial;
    }

    private void AddWaypoint(Vector3 _pos)
    {
        if (mWaypointObjects.Count == mMaxWaipointCount)
        {
            return;
        }

        mLastWaypointPos = _pos;
        mWaypointObjects.Enqueue(Instantiate(mWaypointObject, mLastWaypointPos, Quaternion.identity) as GameObject);
    }

    private void Lost()
    {
        if (mLosted)
        {
            return;
        }

        mLosted = true;

        if (mOnLoss != null)
        {
            mOnLoss();
        }
    }
}
