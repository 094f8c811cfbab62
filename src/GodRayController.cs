/*
 * Animates a sprite's uniform scale, z rotation and alpha with three independent sine waves around
 * the values it had at Start. Each wave gets a random starting phase, so several rays don't move
 * in step.
 */
using UnityEngine;

public class GodRayController : MonoBehaviour {

	private float initialScale;
	private float initialAngle;
	private float initialAlpha;
	private float timer;
	private float angleTimer;
	private float fadeTimer;
	private SpriteRenderer spriteRenderer;
	public float amplitude = 0.1f;
	public float angleAmplitude = 2f;
	public float fadeAmplitude = 1f;
	public float omega = 3f;
	public float angleOmega = 1f;
	public float fadeOmega = 1f;

	protected void Start () {
		initialScale = transform.localScale.x;
		timer = Random.Range(0, 360); // Randomize the god ray sway when starting to reduce sync.
		initialAngle = transform.eulerAngles.z;
		angleTimer = Random.Range(0, 360);
		spriteRenderer = GetComponent<SpriteRenderer>();
		initialAlpha = spriteRenderer.color.a;
		fadeTimer = Random.Range(0, 360);
	}

	protected void Update () {
		Vector3 angle = transform.eulerAngles;
		Color color = spriteRenderer.color;
		timer += Time.deltaTime;
		// Wrapping at 360 keeps the timers from growing without bound.
		timer %= 360f;
		angleTimer += Time.deltaTime;
		angleTimer %= 360f;
		fadeTimer += Time.deltaTime;
		fadeTimer %= 360f;
		float scale = Mathf.Sin(omega * timer) * amplitude + initialScale;
		angle.z = Mathf.Sin(angleOmega * angleTimer) * angleAmplitude + initialAngle;
		// Alpha is not clamped here; with fadeAmplitude 1 and a starting alpha of 0.5, the
		// computed value runs from -0.5 to 1.5.
		color.a = Mathf.Sin(fadeOmega * fadeTimer) * fadeAmplitude + initialAlpha;
		transform.localScale = new Vector3(scale, scale, scale);
		transform.eulerAngles = angle;
		spriteRenderer.color = color;
	}
}
