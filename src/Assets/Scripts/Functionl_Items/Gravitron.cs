using UnityEngine;

[AddComponentMenu("Functionl Items/Gravitron")]
public class Gravitron : MonoBehaviour
{
	/// <summary>
	/// Scales the attraction together with mMass.
	/// </summary>
	private const float mGravityConst = 0.066725f;
	
	// Mass of gravitron trigger
	public float mMass = 1.0f;
	
	// Velosity speed for ravel
	public float mAngularSpeed = 3.14f;
	
	// Flag for more realistic behaviour
	public bool mRetroactiveEffect = false;
	
	// Flag for const speed straight to gavitron
	public bool mConstEffect = false;
	
	// Powerful effect :)
	public float mForceMultuply = 1.0f;
	
	// Gravitron collider radius for time concider
	private float mColiderRadius = 1.0f;
	
	// Ravel object
	private Ravel mRavel = null;
	private GameObject mRavelObject = null;
	
	public void Start()
	{
		mRavel = null;
		
		// Get SphereCollider radius
		if (collider is SphereCollider)
		{
			mColiderRadius = (collider as SphereCollider).radius;
		}
		
		// Get CapsuleCollider radius (in most of the cases its the same)
		if (collider is CapsuleCollider)
		{
			mColiderRadius = (collider as CapsuleCollider).radius;
		}
		
		// Square: optimization (no math.sqrt for each frame)
		mColiderRadius = mColiderRadius * mColiderRadius;
	}
	
	public void FixedUpdate()
	{
		if (mRavel != null)
		{
			// Gravity mass depends of distance
			Vector3 gravityVector = transform.position - mRavelObject.transform.position;
			// Magnitude is const * mass / distance squared. For example, mass 1 at distance 2
			// gives 0.066725 / 4.
			Vector3 gravityForce = gravityVector.normalized * (mGravityConst * mMass / gravityVector.sqrMagnitude);
			
			if (mRetroactiveEffect)
			{
				// Real gravitational attraction
				float distance = gravityVector.sqrMagnitude / mColiderRadius;
				gravityForce *= distance;
			}
			
			if (mRavel != null)
			{
				// When force is available, velocity is also multiplied by mForceMultuply every
				// fixed step. Values above 1 therefore compound: 1.01 over 50 steps is about
				// 1.64x.
				if (mRavel.ForceAvailable())
				{
					if (mConstEffect)
					{
						// forceK is 1 at the centre and 0 at the edge, so the turn rate grows as
						// the ravel nears the centre.
						float forceK = 1.0f - gravityVector.sqrMagnitude / mColiderRadius;
						
						// A magnitude delta of 0 keeps the speed unchanged and only turns the
						// direction.
						mRavelObject.rigidbody.velocity = Vector3.RotateTowards(
							mRavelObject.rigidbody.velocity, gravityVector.normalized,
							mAngularSpeed * forceK * Time.deltaTime, 0.0f);
					}
					else
					{
						mRavelObject.rigidbody.AddForce(gravityForce, ForceMode.Force);
					}
					
					// Fake =)
					mRavelObject.rigidbody.velocity *= mForceMultuply;
				}
			}
		}
	}
	
	public void OnTriggerEnter(Collider _collider)
	{
		// Only one ravel is tracked at a time. Others are ignored until it exits.
		if (mRavelObject != null)
		{
			return;
		}
		
		if (_collider.gameObject.layer == LayerMask.NameToLayer("Ravel"))
		{
			mRavelObject = _collider.gameObject;
			// If no Ravel is found in the children, mRavel stays null and FixedUpdate does
			// nothing.
			mRavel = mRavelObject.GetComponentInChildren<Ravel>();
		}
	}
	
	public void OnTriggerExit(Collider _collider)
	{
		if (mRavelObject == null)
		{
			return;
		}
		
		if (_collider.gameObject == mRavelObject)
		{
			mRavelObject = null;
			mRavel = null;
		}
	}
}
