/*
 * Each frame, Update moves the yaw mAngle toward mCurRoom·mStepAngle at mTurnSpeed, unless a drag
 * holds it. Arriving fires mOnRoomSeted, and a door's "Open" animation finishing fires
 * mOnDoorOpened. Both callbacks get the room minus one, which is the episode index, or -1 for the
 * main menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The main_menu scene: the camera turns between the main menu (room 0) and the episode doors (room n: episode n-1).
public class MainMenuManager : MonoBehaviour
{
	public Camera mCamera;
	public List<EpisodeDoor> mDoors;		// in episode order
	public float mStepAngle = 45.0f;		// yaw from one room to the next
	public float mTurnSpeed = 90.0f;		// degrees per second
	public GameObject mHelpEffect;

	public Action<int> mOnDoorOpened;
	public Action<int> mOnRoomSeted;

	private Vector3 mStartAngles;
	private int mCurRoom;
	private float mAngle;
	private bool mTurning;
	private bool mDragging;
	private Animation mOpening;

	public Camera CurCamera
	{
		get { return mCamera; }
	}

	public void Start()
	{
		mStartAngles = mCamera.transform.eulerAngles;
	}

	public void Update()
	{
		if (!mDragging)
			mAngle = Mathf.MoveTowards(mAngle, mCurRoom * mStepAngle, mTurnSpeed * Time.deltaTime);

		mCamera.transform.eulerAngles = mStartAngles + new Vector3(0, mAngle, 0);

		// MoveTowards lands exactly on its target, so this exact comparison is met on arrival.
		if (mTurning && !mDragging && mAngle == mCurRoom * mStepAngle)
		{
			mTurning = false;
			if (mOnRoomSeted != null)
				mOnRoomSeted(mCurRoom - 1);
		}

		if (mOpening != null && !mOpening.IsPlaying("Open"))
		{
			mOpening = null;
			DoorOpened();
		}
	}

	public void LookAtRoom(int _room, bool _immediately)
	{
		mCurRoom = _room;
		mTurning = true;
		if (_immediately)
			mAngle = mCurRoom * mStepAngle;
	}

	public void LookAtMainMenu()
	{
		LookAtRoom(0, false);
	}

	public void LookAtPrevRoom()
	{
		if (PrevEnabled())
			LookAtRoom(mCurRoom - 1, false);
	}

	public void LookAtNextRoom()
	{
		if (NextEnabled())
			LookAtRoom(mCurRoom + 1, false);
	}

	public bool PrevEnabled()
	{
		// Stopping at room 1 keeps the arrows among the doors, away from the main menu.
		return mCurRoom > 1;
	}

	public bool NextEnabled()
	{
		return mCurRoom < mDoors.Count;
	}

	public bool IsStay()
	{
		return !mTurning && !mDragging;
	}

	// The camera follows a drag, within the doors
	public void SetCameraOffsetAngle(float _angle)
	{
		mDragging = true;
		// The drag is clamped to yaws of 45° to 270° with six doors, so it never reaches room 0.
		mAngle = Mathf.Clamp(mCurRoom * mStepAngle + _angle, mStepAngle, mDoors.Count * mStepAngle);
	}

	public void ReleaseCameraOffsetAngle()
	{
		mDragging = false;
		// A drag left at 100° snaps to room 2, since 100 / 45 ≈ 2.2 rounds to 2.
		LookAtRoom(Mathf.RoundToInt(mAngle / mStepAngle), false);
	}

	public void CurRoomSelected(bool _available)
	{
		// This needs a door room, 1 or higher; room 0 would index -1.
		Animation door = mDoors[mCurRoom - 1].animation;
		if (_available && door != null && door["Open"] != null)
		{
			door.Play("Open");
			mOpening = door;
		}
		else
		{
			// When the door is unavailable or has no "Open" clip, the callback fires at once, with
			// no animation.
			DoorOpened();
		}
	}

	public void PlayHelpEffect()
	{
		if (mHelpEffect != null)
			mHelpEffect.SetActive(true);
	}

	public List<EpisodeDoor> GetEpisodeDoors()
	{
		return mDoors;
	}

	private void DoorOpened()
	{
		if (mOnDoorOpened != null)
			mOnDoorOpened(mCurRoom - 1);
	}
}
