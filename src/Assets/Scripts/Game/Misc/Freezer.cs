/*
 * Records the object's world position and rotation at Awake and, each LateUpdate, restores
 * whichever the lock flags select, undoing movement made earlier in the frame.
 */
using UnityEngine;

public class Freezer : MonoBehaviour 
{
	public bool mLockPos;
	public bool mLockRot;

	private Vector3 mPos;
	private Vector3 mRot;

	public void Awake()
	{
		mPos = transform.position;
		mRot = transform.eulerAngles;
	}
	
	public void LateUpdate()
	{
		if (mLockPos)
		{
			transform.position = mPos;
		}
		
		if (mLockRot)
		{
			transform.eulerAngles = mRot;
		}
	}
}
