/*
 * Moves this object to a set distance in front of the camera tagged TransitionCamera and scales it
 * to that camera's visible area. The scaled flag means this happens only once.
 */
using UnityEngine;

public class ScaleToScreen : MonoBehaviour {
	protected Camera cam;
	protected Transform cachedTransform;
	protected float oldAspect;
	private bool scaled = false;
	public float distanceFromCamera = 1f;
	public void Start () {
		cam = GameObject.FindGameObjectWithTag("TransitionCamera").GetComponent<Camera>();
		cachedTransform = transform;
	}

	public void Update () {
		if (cam == null) { Debug.Log("Camera was null"); return;}
		if (oldAspect != cam.aspect && scaled==false) {
			float distFromCamTotal = cam.nearClipPlane + distanceFromCamera;
			cachedTransform.position = (cam.transform.position + cam.transform.forward * distFromCamTotal);
			// Half the visible frustum height at that distance is tan(fov/2)·distance. For fov 60
			// and distance 1.3, this is 0.577·1.3 ≈ 0.75.
			float visibleHeight = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * distFromCamTotal;
			// With a positive height, this holds only when aspect is above 1. Otherwise the width
			// gets an extra factor of 3.5.
			if (visibleHeight * cam.aspect > visibleHeight) {
				cachedTransform.localScale = new Vector3(visibleHeight * cam.aspect, visibleHeight, 1f);
			} else {
				cachedTransform.localScale = new Vector3(visibleHeight * cam.aspect * 3.5f, visibleHeight, 1f);
			}
			oldAspect = cam.aspect;
			scaled = true;
		}
	}
}//eo:class
