/*
 * Computes the main orthographic camera's visible world rectangle, centred on the origin: size 5
 * at aspect 1.6 gives 16 by 10.
 */
using UnityEngine;

public class CameraControllerTest : MonoBehaviour {

	private Camera gameCamera;
	private Rect _screenExtents = new Rect();
	public Rect ScreenExtents {
		get {
			if (gameCamera == null) gameCamera = Camera.main;
			float halfWidth = gameCamera.orthographicSize * gameCamera.aspect;
			float halfHeight = gameCamera.orthographicSize;
			_screenExtents.Set(-halfWidth, -halfHeight, halfWidth * 2f, halfHeight * 2f);
			return _screenExtents;
		}
	}
}
