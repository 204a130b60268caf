/*
 * Pushes an object on the Ravel layer along the negative of the transform's right axis with force
 * mPower on each physics step while it stays in the trigger. The push applies only while the Ravel
 * component allows force and Stop has not been called.
 */
using UnityEngine;

[AddComponentMenu("Functionl Items/Scotch")]
public class Fan : MonoBehaviour
{
    private Ravel mRavel;
    private GameObject mRavelObject;
    public float mPower = 10f;
    private bool mStoped = false;

    public void FixedUpdate() {
        if (mRavel == null || mStoped)
            return;
        if (mRavel.ForceAvailable()) {
            mRavelObject.rigidbody.AddForce(-transform.right * mPower);
        }
    }

    public void OnTriggerEnter(Collider _collider)
    {
        // Only one object is tracked, and later entrants are ignored until it exits.
        if (mRavelObject != null) {
            return;
        }
        if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
        {
            mRavelObject = _collider.gameObject;
            mRavel = mRavelObject.GetComponentInChildren<Ravel>();
            if (mRavel.ForceAvailable() && !mStoped) {
                mRavelObject.rigidbody.AddForce(-transform.right * mPower);
            }
        }        
    }

    public void OnTriggerExit(Collider _collider)
    {
        if (mRavelObject == null)
        {
            return;
        }
        // Exits by other colliders leave the tracked object in place.
        if (_collider.gameObject == mRavelObject)
        {
            mRavelObject = null;
            mRavel = null;
        }
    }

    public void Stop() {
        mStoped = true;
    }

    public void Play() {
        mStoped = false;
    }
}
