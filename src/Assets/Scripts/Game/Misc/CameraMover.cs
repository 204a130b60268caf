/*
 * Pans a camera rig over objects on the "Floor" layer as the left mouse button drags. Each drag
 * step converts the previous and current pointer positions to floor hits, shifts the look point by
 * their difference, clamps it to mFloatZone and sets a target position that Update eases toward.
 * Reset, called from Awake, measures the rig's horizontal direction and distance from the floor
 * point at screen centre, and every move keeps that offset. Hold suspends drag input.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour 
{
	public Vector3 mLookTo;
	public float mDistance;

	public Vector3 mNextCamPosition;

	public Vector3 mLookPoint;

	private Vector3? mMousePrevPos;
	public float mSpeed = 3.0f;

	private Camera mCamera;

	public Rect mFloatZone;

	private bool mHold;

	public void MoveTo(Vector3 _toPoint)
	{
		// A zone with zero width and height turns off all moves.
		if (mFloatZone.width != 0 || mFloatZone.height != 0)
		{
			Vector3 pos = _toPoint;
			
			pos.x = pos.x > mFloatZone.x + mFloatZone.width ? mFloatZone.x + mFloatZone.width : pos.x;
			pos.x = pos.x < mFloatZone.x ? mFloatZone.x : pos.x;
			
			// z is first raised to y + height, then lowered to y, so the zone works with a
			// negative height: y 10 and height -20 keep z between -10 and 10.
			pos.z = pos.z < mFloatZone.y + mFloatZone.height ? mFloatZone.y + mFloatZone.height : pos.z;
			pos.z = pos.z > mFloatZone.y ? mFloatZone.y : pos.z;
			
			mLookPoint = pos;
			// The look point is kept at the rig's height, so the offset below is purely
			// horizontal.
			mLookPoint.y = transform.position.y;
						
			mNextCamPosition = mLookPoint + mLookTo * mDistance;
		}
	}

	public void SetData(Rect _floatZone)
	{
		mFloatZone = _floatZone;
	}

	public void Awake()
	{
		mCamera = GetComponentInChildren<Camera>();

		Reset();
	}

	public void Hold(bool _hold)
	{
		mHold = _hold;

		mMousePrevPos = null;
	}

	public void Reset()
	{
		// With no floor under the screen centre, the previous offsets and target are kept.
		Vector3? start = GetGroundCollision(new Vector2(Screen.width / 2, Screen.height / 2));
		if (start == null)
		{
			return;
		}

		mLookPoint = (Vector3) start;
		mLookTo    = transform.position - mLookPoint;
		mLookTo.y  = 0;
		mDistance  = mLookTo.magnitude;
		mLookTo.Normalize();
		mNextCamPosition = transform.position;
	}

	void Update()
	{
		if (transform.position != mNextCamPosition)
		{
			// Each frame covers deltaTime * mSpeed of the remaining gap, then snaps once within
			// about 0.032 units (squared distance 0.001).
			transform.position = Vector3.Lerp(transform.position, mNextCamPosition, Time.deltaTime * mSpeed);

			if ((transform.position - mNextCamPosition).sqrMagnitude <= 0.001f)
			{
				transform.position = mNextCamPosition;
			}
		}
	}

	Vector3? GetGroundCollision(Vector2 _pos)
	{
		Ray        ray     = mCamera.ScreenPointToRay(_pos);
		RaycastHit[] hits = Physics.RaycastAll(ray);
	
		foreach (RaycastHit hit in hits)
		{
			if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
			{
				return hit.point;
			}
		}

		return null;
	}

	private void OnGUI()
	{
		// Presses while held start no drag; Hold also clears the previous position, so a drag in
		// progress stops.
		if (Event.current.type == EventType.MouseDown && Event.current.button == 0)
		{
			if (mHold)
			{
				return;
			}

			mMousePrevPos = Input.mousePosition;
		}

		if (Event.current.type == EventType.MouseUp && Event.current.button == 0)
		{
			mMousePrevPos = null;
		}

		if (Event.current.type == EventType.MouseDrag && Event.current.button == 0)
		{
			if (mHold)
			{
				return;
			}

			if (mMousePrevPos != null)
			{
				Vector3? curGroundPos = GetGroundCollision(Input.mousePosition);
				Vector3? prevGroundPos = GetGroundCollision(mMousePrevPos.Value);

				if (prevGroundPos != null && curGroundPos != null)
				{
					// The look point moves against the pointer's floor motion: if the floor point
					// under the pointer goes from x 0 to x 1, the look point shifts by -1 in x.
					MoveTo(mLookPoint + (prevGroundPos.Value - curGroundPos.Value));
				}

				// The previous position advances even when a floor hit failed, so the next step
				// starts from here.
				mMousePrevPos = Input.mousePosition;
			}
		}
	}
}
