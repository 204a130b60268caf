/*
 * Destroys its game object m_TimeToDie seconds after Start runs.
 */
using UnityEngine;

public class SelfDestructTimer : MonoBehaviour
{
    public float m_TimeToDie = 1.0f;

	void Start () 
    {
        Destroy(gameObject, m_TimeToDie);
	}
}
