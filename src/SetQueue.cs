/*
 * Adds m_Queue to the material's render queue once at Start, then removes this component.
 */
using UnityEngine;

public class SetQueue : MonoBehaviour
{
    public int m_Queue = 0;

	void Start () 
    {
        renderer.material.renderQueue += m_Queue;

        Destroy(this);
	}
}
