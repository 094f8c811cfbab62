/*
 * Eases this object to one unit above a target transform over a set time, optionally shrinking it,
 * then calls a callback and removes itself. MoveToTarget records the start state and starts the
 * motion. Update reads the target's current position every frame, so a moving target is followed.
 */
using UnityEngine;

public class MoveToTransform : MonoBehaviour {
	public bool scale;

	private System.Action completeAction;

	private Transform target;

	private bool moving;
	private float moveTimer;
	private float moveTime;
	private Vector3 startPosition;

	private Vector3 startScale = Vector3.one;
	private Vector3 endScale = new Vector3(0.25f, 0.25f, 0.25f);

	protected void Update() {
		if (moving) {
			moveTimer += Time.deltaTime;

			float ratio = EasingUtility.QuadInOut(moveTimer, moveTime);

			transform.position = Vector3.Lerp(startPosition, target.position + Vector3.up,  ratio);

			if (scale) {
				// Scale goes from the size at MoveToTarget to a quarter of a unit.
				transform.localScale = Vector3.Lerp(startScale, endScale, ratio);
			}

			if (moveTimer > moveTime) {
				OnComplete();
			}
		}
	}

	public void MoveToTarget(Transform target, float time, System.Action completeAction = null){
		this.target = target;
		this.completeAction = completeAction;

		startPosition = transform.position;
		startScale = transform.localScale;
		moveTime = time;
		moving = true;
	}

	public void OnComplete() {
		if (completeAction != null){
			completeAction.Invoke();
		}

		Destroy(this);
	}
}
