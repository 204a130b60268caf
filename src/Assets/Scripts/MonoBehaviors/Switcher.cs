/*
 * Each frame, every newly begun touch is cast as a ray from Camera.main against this object's own
 * collider, out to 1000 units. A hit flips the state of each target and then calls mClicked.
 */
using UnityEngine;

// A level object that switches its targets when the player taps it.
[RequireComponent(typeof(Collider))]
public class Switcher : MonoBehaviour
{
	public Switchable[] mTargets;
	public System.Action mClicked;

	public void Update()
	{
		// Touches are ignored while the time scale is below 0.5, for example when it is 0 during a
		// pause.
		if (Time.timeScale < 0.5f)
			return;

		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
				TouchDown(touch.position);
		}
	}

	private void TouchDown(Vector3 _position)
	{
		RaycastHit hit;
		if (!collider.Raycast(Camera.main.ScreenPointToRay(_position), out hit, 1000))
			return;

		foreach (Switchable target in mTargets)
			target.Switch(!target.mCurState);

		if (mClicked != null)
			mClicked();
	}
}
