/*
 * A child trigger that, when something enters it, disables its parent's collider and sends the
 * parent, shrinking, to the entering object over half a second, then destroys itself.
 */
using UnityEngine;

[RequireComponent (typeof(Collider2D))]
public class MoveTrigger : MonoBehaviour {
	public System.Action completeAction;

	protected void Awake() {
		gameObject.layer = LayerMask.NameToLayer("Collidable");
	}

	protected void OnTriggerEnter2D(Collider2D other) {
		Collider2D c = transform.parent.GetComponent<Collider2D>();

		// The parent's enabled collider acts as a one-time guard.
		if (c != null && c.enabled == true){
			c.enabled = false;

			MoveToTransform mtt = transform.parent.gameObject.AddComponent<MoveToTransform>();
			mtt.scale = true;

			if (completeAction != null){
				mtt.MoveToTarget(other.transform, 0.5f, completeAction);
			}
			else {
				mtt.MoveToTarget(other.transform, 0.5f);
			}

			Destroy(gameObject);
		}
	}
}
