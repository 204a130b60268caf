using UnityEngine;

/// <summary>
/// Rotate object around y axis
/// </summary>
[AddComponentMenu("Functionl Items/Rotate Object")]
public class Rotator : Switchable
{
	
	// Rotation speed
	public float mSpeed = 5.0f;
	
	private void Update ()
	{
		if (mCurState)
		{
			// mSpeed is in degrees per second around world up, independent of frame rate.
			transform.Rotate(Vector3.up, mSpeed * Time.deltaTime, Space.World);
		}
	}
}
