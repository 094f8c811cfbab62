/*
 * Flies the player around a loop-the-loop when it enters this trigger, then hands motion back and
 * notifies EndOfLevel. OnTriggerEnter2D takes over the player, places the loop centre loopRadius
 * above it, picks a starting speed and retargets the camera. Update then pushes velocity along the
 * circle's tangent each frame until, after the top, the player reaches the lower-right quarter.
 */
using UnityEngine;

public class LoopController : MonoBehaviour {
	public float maximumLoopSpeed = 25;
	public float loopRadius = 7;
	public float climbDamping = 0.85f;
	public float fallDamping = 0.95f;

	private PlayerController player;
	private GameCameraController gameCameraController;
	private EndOfLevel endOfLevel;

	private Vector2 loopOrigin = Vector2.zero;
	private Vector2 velocity = Vector2.zero;

	private bool looping;
	private float initialSpeed;
	private bool halfLoop;

	protected void Awake() {
		endOfLevel = FindObjectOfType<EndOfLevel>();
		gameCameraController = Camera.main.GetComponent<GameCameraController>();
	}

	protected void Update() {
		if (looping){
			Vector3 position = player.transform.position;

			// Vertical distance from the top of the loop: 0 at the top and 2 * loopRadius at the
			// bottom.
			float distance = Mathf.Abs(loopOrigin.y + loopRadius - player.transform.position.y);
			Vector2 vector = (Vector2)player.transform.position - loopOrigin;

			// Adds initialSpeed along the counter-clockwise tangent at the player's angle every
			// frame.
			velocity += new Vector2(-vector.y, vector.x).normalized * initialSpeed;

			if (halfLoop) {
				velocity *= fallDamping;

				// Once past the top, the loop ends when the player is right of and below the
				// centre; the player keeps the loop velocity and aims 2 units above its current
				// height.
				if (vector.x > 0 && vector.y < 0) {
					looping = false;

					endOfLevel.OnLoopTheLoopComplete();

					player.Velocity = velocity;
					player.SetTargetHeight(player.transform.position.y + 2);
					player.isUpdatingAngle = true;
				}
			}
			else {
				// While climbing, damping blends from climbDamping at the bottom to fallDamping at
				// the top; halfway up, distance equals loopRadius, so the blend is 0.5, giving 0.9
				// with the defaults.
				if (velocity.y < 0) {
					halfLoop = true;
				} else {
					velocity *= Mathf.Lerp(fallDamping, climbDamping, 1f - (distance / (loopRadius * 2)));
				}
			}

			// Speed is capped at maximumLoopSpeed.
			velocity = Vector2.ClampMagnitude(velocity, maximumLoopSpeed);

			position.x = position.x + velocity.x * Time.deltaTime;
			position.y = position.y + velocity.y * Time.deltaTime;

			player.transform.position = position;

			// Rolls the player to face along the loop; the angle from the right axis is unsigned,
			// so the lower half uses 360 minus it.
			if (vector.y > 0){
				player.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Vector2.Angle(Vector2.right, vector) + 90));
			}
			else {
				player.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 360 - Vector2.Angle(Vector2.right, vector) + 90));
			}
		}
	}

	protected void OnTriggerEnter2D(Collider2D other) {
		// Disables the trigger's collider so the loop starts only once.
		GetComponent<Collider2D>().enabled = false;

		player = other.GetComponent<PlayerController>();
		player.isUpdatingAngle = false;
		player.SetEventActive(true);
		player.GetComponentInChildren<ParticleController>().SetEmissionVelocity(player.Velocity.x);

		loopOrigin = new Vector2(player.transform.position.x, player.transform.position.y + loopRadius);

		LandingController landingController = other.gameObject.GetComponent<LandingController>();
		if (landingController != null) {
			// A LandingController still running is removed, and its x speed, doubled, seeds the
			// loop; otherwise the player's x speed does.
			initialSpeed = landingController.Velocity * 2;
			Destroy(landingController);
		}
		else {
			initialSpeed = player.Velocity.x;
		}

		looping = true;

		gameCameraController.isLockFollowX = false;
		gameCameraController.SetFollowTarget(transform, new Vector2(0, 10));
		gameCameraController.isZoomBasedOnPlayerVelocity = false;
		gameCameraController.ZoomCameraIn(1, 0.5f);
	}
}
