/*
 * Each time the screen orientation changes, the object is turned by the difference between the new
 * and old orientation rotations, then eased back to identity every frame at a rate set by delay.
 */
using UnityEngine;

public class DelayedOrientation : MonoBehaviour {
	public ScreenOrientation orientation;
	private ScreenOrientation lastOrientation;
	public float delay = 1.0f;
	
	public Quaternion RotationForOrientation(ScreenOrientation orientation) {
		switch (orientation) {
		case ScreenOrientation.Portrait:
			return Quaternion.identity;
		case ScreenOrientation.LandscapeLeft:
			return Quaternion.Euler(0, 0, 90);
		case ScreenOrientation.PortraitUpsideDown:
			return Quaternion.Euler(0, 0, 180);
		case ScreenOrientation.LandscapeRight:
			return Quaternion.Euler(0, 0, 270);
		default:
			return this.transform.rotation;
		}
	}
	
	public void Awake() {
		orientation = ScreenOrientation.Portrait;
		lastOrientation = orientation;
	}
	
	public void Update() {
		this.orientation = Screen.orientation;
		if (lastOrientation != orientation) {
			// From Portrait to LandscapeLeft this is Euler(0,0,90) times the inverse of identity,
			// adding 90 degrees about Z.
			transform.rotation *= RotationForOrientation(orientation) * Quaternion.Inverse(RotationForOrientation(lastOrientation));
			lastOrientation = orientation;
		}
		// Max stops a zero delay from dividing by zero; Lerp clamps the huge factor to 1, so the
		// rotation snaps to identity.
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime/Mathf.Max(delay, Mathf.Epsilon));
	}
}
