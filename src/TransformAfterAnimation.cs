/*
 * Sets a uniform local scale of mScale after each frame's updates, overriding any scale an
 * animation set during that frame.
 */
using UnityEngine;

public class TransformAfterAnimation : MonoBehaviour
{
	public float mScale = 1.0f;

	void LateUpdate() 
	{
        transform.localScale = new Vector3(mScale, mScale, mScale);
    }
}
