using UnityEngine;

/// <summary>
/// On the flying level's main camera. It follows the player, or an event's target while an event
/// runs, keeps the view inside the level (horizontally 0 to the level length, or a blockage's
/// narrower bound while one is set; vertically 0 to levelHeight) and zooms: with the player's speed
/// in normal play, or over a set time when asked, raising CameraZoomCompleteEvent when that ends.
/// </summary>
public class GameCameraController : MonoBehaviour
{
	public event System.Action CameraZoomCompleteEvent;

	/// <summary>
	/// Height of the level in world units; the player keeps to a share of it and the view never
	/// shows below 0 or above it.
	/// </summary>
	public float levelHeight = 100f;
	[HideInInspector]
	public float levelLength;
	public bool lockZoom;
	public bool isLockFollowX = true;
	public bool isZoomBasedOnPlayerVelocity = true;

	/// <summary>
	/// Viewport point where the player is kept in normal play: a little left of centre, to show
	/// what lies ahead.
	/// </summary>
	public Vector2 playerAnchor = new Vector2(0.3f, 0.5f);
	public float followSpeed = 4f;
	/// <summary>
	/// A full ZoomCameraIn ends at this share of the starting size; speed zoom adds up to
	/// velocityZoomOut of it at velocityZoomSpeed or faster.
	/// </summary>
	public float zoomInScale = 0.6f;
	public float velocityZoomOut = 0.2f;
	public float velocityZoomSpeed = 20f;

	private Camera cachedCamera;
	private float baseSize;
	private PlayerController player;
	private Transform target;
	private Vector2 targetAnchor;
	private Vector2 targetOffset;
	private bool keepWithinBounds = true;
	private bool eventCamera;
	private Vector2 levelBounds;
	private Vector2 temporaryBounds;
	private bool hasTemporaryBounds;
	private bool zooming;
	private float zoomFrom;
	private float zoomTo;
	private float zoomTime;
	private float zoomElapsed;

	/// <summary>
	/// Horizontal limits of the whole level; a blockage's temporary bound is kept apart, so setting
	/// this after the blockage has set its own does not undo it.
	/// </summary>
	public Vector2 LevelHorizontalBounds
	{
		get { return levelBounds; }
		set { levelBounds = value; }
	}

	/// <summary>
	/// Lowest (x) and highest (y) camera height that keeps the view inside 0 to levelHeight at the
	/// current zoom.
	/// </summary>
	public Vector2 AdjustedVerticalBounds
	{
		get
		{
			float halfHeight = cachedCamera.orthographicSize;
			if (levelHeight > halfHeight * 2f)
				return new Vector2(halfHeight, levelHeight - halfHeight);
			return new Vector2(levelHeight * 0.5f, levelHeight * 0.5f);
		}
	}

	/// <summary>
	/// World centre of the view.
	/// </summary>
	public Vector3 Centre
	{
		get { return transform.position; }
	}

	protected void Awake()
	{
		cachedCamera = GetComponent<Camera>();
		baseSize = cachedCamera.orthographicSize;
	}

	protected void Start()
	{
		// Looked up in Start, so a player built after the camera is found too; the first frame then
		// starts on the player rather than gliding there.
		player = FindObjectOfType<PlayerController>();
		ResetTarget();
		if (target != null)
			transform.position = DesiredPosition();
	}

	protected void LateUpdate()
	{
		UpdateZoom();

		if (target == null)
			return;

		Vector3 desired = DesiredPosition();
		Vector3 position = transform.position;
		float t = Mathf.Clamp01(followSpeed * Time.deltaTime);
		position.x = (isLockFollowX && !eventCamera) ? desired.x : Mathf.Lerp(position.x, desired.x, t);
		position.y = Mathf.Lerp(position.y, desired.y, t);
		transform.position = position;
	}

	/// <summary>
	/// Follows an event's target with it at the given viewport point; withinBounds keeps the
	/// horizontal bounds while on it.
	/// </summary>
	public void SwitchTarget(Transform newTarget, Vector2 anchor, bool withinBounds)
	{
		target = newTarget;
		targetAnchor = anchor;
		targetOffset = Vector2.zero;
		keepWithinBounds = withinBounds;
	}

	/// <summary>
	/// Back to following the player.
	/// </summary>
	public void ResetTarget()
	{
		SwitchTarget((player != null) ? player.transform : null, playerAnchor, true);
	}

	/// <summary>
	/// Centres the view on a transform plus a world offset, e.g. the loop-the-loop.
	/// </summary>
	public void SetFollowTarget(Transform newTarget, Vector2 offset)
	{
		SwitchTarget(newTarget, new Vector2(0.5f, 0.5f), true);
		targetOffset = offset;
	}

	/// <summary>
	/// While an event runs the camera glides on both axes and the speed zoom rests.
	/// </summary>
	public void SetEventCamera(bool isEventCamera)
	{
		eventCamera = isEventCamera;
	}

	public void SetHorizontalBoundaries(float min, float max)
	{
		temporaryBounds = new Vector2(min, max);
		hasTemporaryBounds = true;
	}

	public void ResetHorizontalBoundaries()
	{
		hasTemporaryBounds = false;
	}

	/// <summary>
	/// Zooms in over time seconds; amount 1 reaches zoomInScale of the starting size, 0.5 half way.
	/// </summary>
	public void ZoomCameraIn(float time, float amount = 1f)
	{
		StartZoom(Mathf.Lerp(baseSize, baseSize * zoomInScale, amount), time);
	}

	/// <summary>
	/// Zooms out over time seconds; amount 1 is back to the starting size.
	/// </summary>
	public void ZoomCameraOut(float time, float amount)
	{
		StartZoom(Mathf.Lerp(baseSize * zoomInScale, baseSize, amount), time);
	}

	private void StartZoom(float size, float time)
	{
		zoomFrom = cachedCamera.orthographicSize;
		zoomTo = size;
		zoomTime = time;
		zoomElapsed = 0f;
		zooming = true;
	}

	private void UpdateZoom()
	{
		if (zooming)
		{
			zoomElapsed += Time.deltaTime;
			float t = (zoomTime > 0f) ? Mathf.Clamp01(zoomElapsed / zoomTime) : 1f;
			cachedCamera.orthographicSize = Mathf.Lerp(zoomFrom, zoomTo, t * t * (3f - 2f * t));

			if (t >= 1f)
			{
				zooming = false;
				// Handlers remove themselves while this runs.
				if (CameraZoomCompleteEvent != null)
					CameraZoomCompleteEvent();
			}
		}
		else if (isZoomBasedOnPlayerVelocity && !lockZoom && !eventCamera && player != null)
		{
			float speed = Mathf.Clamp01(Mathf.Abs(player.Velocity.x) / velocityZoomSpeed);
			float size = baseSize * (1f + velocityZoomOut * speed);
			cachedCamera.orthographicSize = Mathf.Lerp(cachedCamera.orthographicSize, size, Mathf.Clamp01(followSpeed * Time.deltaTime));
		}
	}

	private Vector3 DesiredPosition()
	{
		float halfHeight = cachedCamera.orthographicSize;
		float halfWidth = halfHeight * cachedCamera.aspect;
		float x = target.position.x + targetOffset.x + (0.5f - targetAnchor.x) * 2f * halfWidth;
		float y = target.position.y + targetOffset.y + (0.5f - targetAnchor.y) * 2f * halfHeight;

		// The blockage's bound wins while set; unset level bounds fall back to 0 to levelLength.
		Vector2 bounds = hasTemporaryBounds ? temporaryBounds : ((levelBounds.y > levelBounds.x) ? levelBounds : new Vector2(0f, levelLength));
		if (keepWithinBounds && bounds.y > bounds.x)
		{
			if (bounds.y - bounds.x > halfWidth * 2f)
				x = Mathf.Clamp(x, bounds.x + halfWidth, bounds.y - halfWidth);
			else
				x = (bounds.x + bounds.y) * 0.5f;
		}

		Vector2 vertical = AdjustedVerticalBounds;
		y = Mathf.Clamp(y, vertical.x, vertical.y);

		return new Vector3(x, y, transform.position.z);
	}
}
