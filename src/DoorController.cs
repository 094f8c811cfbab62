using UnityEngine;

/// <summary>
/// The door of a swipe blockage. Once animating, it rises with the swipe (factor 0 closed, 1 raised
/// by openHeight) and drops back when let go, easing toward that height every frame.
/// </summary>
public class DoorController : MonoBehaviour
{
	public float openHeight = 10f;
	public float followSpeed = 10f;
	[HideInInspector]
	public bool animating;

	private Vector3 closedPosition;
	private float movementFactor;

	protected void Awake()
	{
		closedPosition = transform.localPosition;
	}

	protected void Update()
	{
		if (!animating)
			return;

		Vector3 target = closedPosition + Vector3.up * (openHeight * movementFactor);
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(followSpeed * Time.deltaTime));
	}

	public void SetMovmentFactor(float factor)
	{
		movementFactor = Mathf.Clamp01(factor);
	}

	public void ResetPosition()
	{
		movementFactor = 0f;
	}
}
