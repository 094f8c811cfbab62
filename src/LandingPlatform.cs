using UnityEngine;

[RequireComponent (typeof(Collider2D))]
public class LandingPlatform : MonoBehaviour {
	public Transform landingTransform;

	private Vector2 startPosition;
	private PlayerController player;

	/// <summary>
	/// Fires the landing event on entry, then disables every Collider2D on the object so it does
	/// not fire a second time.
	/// </summary>
	protected void OnTriggerEnter2D(Collider2D other) {
		// Lands on the platform's own position unless a landingTransform is set.
		Vector2 landingLocation = new Vector2(transform.position.x, transform.position.y);
		if (landingTransform != null){
			landingLocation.x = landingTransform.position.x;
			landingLocation.y = landingTransform.position.y;
		}

		player = other.gameObject.GetComponent<PlayerController>();

		LandingEvent landingEvent = GetComponent<LandingEvent>();
		if (landingEvent != null){
			landingEvent.Fire(player, landingLocation);
		}
		else {
			Debug.LogError(name + " has no landing event component.");
		}

		// disable all collider2D components, which should be just one
		// disable rather than destroy, they might want to reactivate it at some point
		Collider2D[] colliders = transform.GetComponents<Collider2D>();
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled = false;
		}
	}
}
