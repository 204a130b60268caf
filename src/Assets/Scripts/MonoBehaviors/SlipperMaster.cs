using UnityEngine;

// A level object whose animation a tutorial plays on cue.
[RequireComponent(typeof(Animation))]
public class SlipperMaster : MonoBehaviour
{
	public void PlayAnimation()
	{
		animation.Play();
	}
}
