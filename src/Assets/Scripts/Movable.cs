using UnityEngine;

/// <summary>
/// Movabala object between way points
/// </summary>
[AddComponentMenu("Functionl Items/Movable Object")]
public class Movable : Switchable
{
	// Object speed
	public float mSpeed = 1.0f;
	
	// Move destination
	private Vector3 mMoveTo;
	
	// waypoint array
	public GameObject[] mWayPoints = null;
	
	// current waypoint index
	private int mCurrentWayPoint = 0;
	
	// move direction - 1 or -1
	private int mMoveDirection = 1;
	
	// reset waypoints with turn off
	private enum MoveType
	{
		MOVE,
		STOP
	}
	
	// time to stop
	public float mTimeToStop = 0.0f;
	System.DateTime mStopTime;
	
	// I know, yeals -)
	private MoveType mMoveType = MoveType.MOVE;
	
	// waypoint type
	public bool mCicleWayPoints = false;
	
	private class SaveState
	{
		public Vector3 mMoveTo;
		public int mCurrentWayPoint;
		public int mMoveDirection;
		public MoveType mMoveType;
		public Vector3 mPosition;
	}
	
	private SaveState mStartState = null;
	
	public void Start ()
	{
		// Fewer than two waypoints is only logged. With none, the next access of index 0 throws.
		if (mWayPoints.Length < 2)
		{
			Debug.LogError("Not enought way points!");
		}
		
		// Init point
		mMoveTo = (mWayPoints[0].transform.position - gameObject.transform.position).normalized;
		mCurrentWayPoint = 0;
		mMoveDirection = 1;
		mMoveType = MoveType.MOVE;
		
		// Save current state
		base.Switch(mCurState);
		
		// Snapshot restored by SetDefaultState.
		mStartState = new SaveState();
		mStartState.mCurrentWayPoint = mCurrentWayPoint;
		mStartState.mMoveDirection = mMoveDirection;
		mStartState.mMoveTo = mMoveTo;
		mStartState.mMoveType = mMoveType;
		mStartState.mPosition = transform.position;
	}
	
	// Update is called once per frame
	public void FixedUpdate ()
	{
		if (!mCurState)
		{
			return;
		}
		
		// do anything if we need at all -)
		if (mMoveType == MoveType.MOVE)
		{
			//if waypoint not ready
			gameObject.transform.Translate(mMoveTo * Time.deltaTime * mSpeed, Space.World);
		      
			// have we goten to waypoin
			Vector3 distance = mWayPoints[mCurrentWayPoint].transform.position - gameObject.transform.position;
			// mMoveTo is a unit direction, not a position. A dot product of zero or less means the
			// waypoint was reached or passed, so overshooting in one step still counts.
			if (Vector3.Dot(mMoveTo, distance) <= 0)
			{	
				// new waypoint number
				StopMovement();
			}
		}
	}
	
	private void StopMovement()
	{
		mCurrentWayPoint += mMoveDirection;
		
		// Whay the heck is hapening here?
		if ((mCurrentWayPoint >= mWayPoints.Length) || (mCurrentWayPoint < 0))
		{
			// do wee need cicle waypoints?
			if (mCicleWayPoints)
			{
				// Cycling wraps forward only. The direction is never reversed in this mode.
				mCurrentWayPoint = 0;
			}
			else
			{
				// reberse move ment
				mMoveDirection = mMoveDirection * (-1);
				// Ping-pong: with 3 waypoints, index 3 flips the direction to -1 and gives 3 - 2 =
				// 1. Going back, -1 becomes 1 the same way.
				mCurrentWayPoint = mCurrentWayPoint + 2 * mMoveDirection;
			}
		}
		
		// where to go
		mMoveTo = (mWayPoints[mCurrentWayPoint].transform.position - gameObject.transform.position).normalized;	
	}
	
	public override void SetDefaultState()
	{
		base.SetDefaultState();
		
		// Reset waypoints to zero position
		mCurrentWayPoint = mStartState.mCurrentWayPoint;
		mMoveDirection = mStartState.mMoveDirection;
		mMoveTo = mStartState.mMoveTo;
		mMoveType = mStartState.mMoveType;
		transform.position = mStartState.mPosition;
	}
}
