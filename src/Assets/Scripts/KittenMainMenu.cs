using UnityEngine;

public class KittenMainMenu : MonoBehaviour
{
	public delegate void VoidDelegate();
	public VoidDelegate mOnKittenMainMenu = null;

	/// <summary>
	/// After a hit, touches are ignored for mMaxWaitTime (2.5 s). Since this starts at 0, the first
	/// 2.5 s of play also ignore touches.
	/// </summary>
	float mLastTouchTime = 0;
	float mMaxWaitTime = 2.5f;
	
	public void Update()
	{
		// Do not allow too much frequency touches by user
		if (Time.time - mLastTouchTime > mMaxWaitTime)
		{
			CheckTouch();
		}
	}
	
	private void CheckTouch()
	{
		// Check Object To Move
		foreach (Touch _touch in Input.touches)
		{
			if (_touch.phase == TouchPhase.Began)
			{
				TouchDown(_touch.position);
			}
		}
	}

	private void TouchDown(Vector3 _position)
	{
		// Nothing to do without a camera
		if(Camera.main == null)
		{
			return;
		}

		// On touch down we have: screen coords and touch phase
		Ray _ray = Camera.main.ScreenPointToRay(_position);
		// Only this object's collider is tested, up to 1000 units along the ray.
		RaycastHit hit = new RaycastHit();
		
		// If user press on dot
		if (collider.Raycast(_ray, out hit, 1000))
		{
			AchievementManager.Instance.PushTheCat(AchievementManager.CatPosition.EPISODE_SCREEN);	
			
			// The cooldown starts only on a hit. Misses don't delay further touches.
			mLastTouchTime = Time.time;
			
			if (mOnKittenMainMenu != null)
			{
				mOnKittenMainMenu();
			}
		}
	}
}
