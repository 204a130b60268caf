/*
 * Turns on the assigned camera and projector at Start, so both fields must be set in the
 * inspector.
 */
using UnityEngine;

public class ShadowProjectorHack : MonoBehaviour {
	
	[SerializeField]
	private Camera cam;
	
	[SerializeField]
	private Projector proj;
	
	private void Start() {
		cam.enabled = true;
		proj.enabled = true;
	}
}
