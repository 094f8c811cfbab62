/*
 * Takes over the player's motion and steers it along a two-point path, either to land at a
 * location or to take off toward one, then calls a completion callback and removes itself. Awake
 * seeds velocity from the player. LandAtLocation or TakeOffToLocation then sets the path and
 * starts the motion. Update steers toward each node in turn and writes the result back to
 * player.Velocity every frame.
 */
using UnityEngine;

public class LandingController : MonoBehaviour {
	public float nodeRange = 5;
	public float minimumSpeed = 5;

	private System.Action completeAction;
	private Vector3 velocity = Vector3.zero;
	public float Velocity {
		get {
			return velocity.x;
		}
	}

	private PlayerController player;
	/// <summary>
	/// Upper bound of the distance-based pull used while landing.
	/// </summary>
	private float initialSpeed = 1;

	private Vector3[] path;
	private int targetIndex;
	private bool moving;
	private bool landing;

	protected void Awake() {
		player = GetComponent<PlayerController>();

		velocity = player.Velocity;

		// A starting speed below minimumSpeed, backwards or nearly still, is replaced by
		// minimumSpeed so the approach always moves forward.
		if (velocity.x < minimumSpeed){
			velocity.x = minimumSpeed;
		}

		// Set to the player's initial maximum x speed or the current x speed, whichever is lower.
		initialSpeed = player.initialMaxXVelocity;
		if (velocity.x < initialSpeed){
			initialSpeed = velocity.x;
		}
	}

	protected void Update(){
		if (moving){
			Vector3 target = path[targetIndex] - player.transform.position;

			if (landing) {
				// While landing, the pull toward the node is scaled by the distance to the final
				// point, clamped between minimumSpeed and initialSpeed, so the pull weakens as the
				// player nears the end.
				target *= Mathf.Clamp(Vector3.Distance(path[path.Length - 1], player.transform.position) ,minimumSpeed, initialSpeed);
			}
			else {
				target *= minimumSpeed;
			}
				
			// Velocity closes a deltaTime fraction of the gap to the scaled target each frame and
			// then loses 5%.
			velocity += (target - velocity) * Time.deltaTime;
			velocity *= 0.95f;

			// Components above the player's initial limits are reduced by 15% per frame rather
			// than clamped.
			if (velocity.x > player.initialMaxXVelocity) {
				velocity.x *= 0.85f;
			}

			if (velocity.y > player.initialMaxYVelocity){
				velocity.y *= 0.85f;
			}

			player.transform.position += velocity * Time.deltaTime;

			player.Velocity = velocity;

			// Tilts the object by the vertical speed, taken as degrees.
			transform.eulerAngles = new Vector3(0, 0, velocity.y);

			float distance = Vector3.Distance(path[targetIndex], player.transform.position);

			// Within nodeRange the next node becomes the target; at the final node, landing waits
			// until the player is within 0.1 units and take-off until it is within 1 unit.
			if (distance < nodeRange) {
				if (targetIndex < path.Length - 1){
					targetIndex++;
				}
				else {
					if (landing){
						if (distance < 0.1f){
							moving = false;
							OnComplete();
						}
					}
					else {
						if (distance < 1f){
							moving = false;
							player.Velocity = velocity;
							OnComplete();
						}
					}
				}
			}
		}
	}

	public void LandAtLocation(Vector2 landingLocation, Vector3 velocity, System.Action completeAction){
		this.velocity = velocity;
		// Replaces the seeded velocity; the landing pull is capped at 80% of its magnitude.
		initialSpeed = velocity.magnitude * 0.8f;
		LandAtLocation(landingLocation, completeAction);
	}

	public void LandAtLocation(Vector2 landingLocation, System.Action completeAction) {
		path = new Vector3[2];
		this.completeAction = completeAction;

		path[1] = landingLocation;
		// The waypoint sits at the target's height, half the horizontal gap to the left of it; for
		// example, moving from x 10 to a target at x 30 puts it at 30 - 20 * 0.5 = 20.
		path[0] = new Vector3(path[1].x - (Mathf.Abs(path[1].x - transform.position.x) * 0.5f), path[1].y, 0f);

		targetIndex = 0;

		landing = true;
		moving = true;
	}

	public void TakeOffToLocation(Vector2 takeOffLocation, System.Action completeAction) {
		path = new Vector3[2];
		this.completeAction = completeAction;

		path[1] = takeOffLocation;
		path[0] = new Vector3(path[1].x - (Mathf.Abs(path[1].x - transform.position.x) * 0.5f), path[1].y, 0f);

		targetIndex = 0;

		landing = false;
		moving = true;
	}

	protected void OnComplete() {
		if (completeAction != null){
			completeAction.Invoke();
		}

		// The component removes itself after the callback has run.
		Destroy(this);
	}
}
