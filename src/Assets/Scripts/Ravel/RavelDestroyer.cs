/*
 * Zeroes the velocity of ravel-layer bodies entering this trigger, stopping the ball there.
 */
using UnityEngine;

[AddComponentMenu("Functionl Items/Ravel Destroyer")]
public class RavelDestroyer : MonoBehaviour
{
    public void OnTriggerEnter(Collider _collider)
    {
        if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
        {
            _collider.rigidbody.velocity = Vector3.zero;
        }
    }
}
