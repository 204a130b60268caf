/*
 * Slows ravel-layer bodies inside this trigger by scaling their velocity by mPower on entry and on
 * every stay step, and zeroes it once the speed is low enough.
 */
using UnityEngine;

[AddComponentMenu("Functionl Items/Scotch")]
public class Scotch : MonoBehaviour
{
	public float mPower = 0.99f;
	public float mStopLimit = 0.04f;
	
	public void OnTriggerEnter(Collider _collider)
    {
		if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
		{
            _collider.gameObject.rigidbody.velocity *= mPower;
			Check(_collider.gameObject.rigidbody);
        }
    }	
	
	public void OnTriggerStay(Collider _collider)
    {
        if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
        {
            _collider.gameObject.rigidbody.velocity *= mPower;
			Check(_collider.gameObject.rigidbody);
        }
    }
    
	public void Check(Rigidbody _rigid)
    {
		// The check uses squared speed, so 0.04 stops the body below 0.2 units per second.
		if (_rigid.velocity.sqrMagnitude < mStopLimit)
		{
			_rigid.velocity = Vector3.zero;
		}
    }
}
