/*
 * Flashes an obstacle's interactor sprite while it waits for a tap, then shrinks and destroys the
 * obstacle once tapped. The one timer field drives both the flash cycle and the shrink, and
 * destroyCallback runs just before the object is destroyed.
 */
using UnityEngine;

public class BlockageObstacle : BaseTouchReceiver
{
	public string offSprite = string.Empty;
	public string onSprite = string.Empty;
	public float destroyTime = 1f;
	public float flashDelay = 1f;
	public System.Action destroyCallback;
	public bool respondToTouch;

	protected float timer;
	protected bool tapped;
	protected float initialScale;
	protected tk2dSprite interactorSprite;
	protected bool flashOn = false;

	private GameSceneController gameSceneController;

	public override void Awake()
	{
		base.Awake();
		initialScale = transform.localScale.x;
		tk2dSprite[] spriteArray = GetComponentsInChildren<tk2dSprite>();

		for (int i = 0; i < spriteArray.Length; i++)
		{
			if (spriteArray[i].gameObject.name == "InteractorSprite")
			{
				interactorSprite = spriteArray[i];
			}
		}

		// Starting at flashDelay makes the first flash toggle happen on the first frame in which
		// respondToTouch is true.
		timer = flashDelay;
		gameSceneController = GameObject.FindObjectOfType<GameSceneController>();
	}

	protected virtual void Update()
	{
		if (tapped)
		{
			timer += Time.deltaTime;
			float scale = 0f;

			// Scale is eased from initialScale toward 0 and set to 0 once timer reaches
			// destroyTime, so the object is invisible on the frame before its removal.
			if (timer < destroyTime)
				scale = Mathf.Lerp(initialScale, 0, EasingUtility.QuadInOut(timer, destroyTime));

			transform.localScale = new Vector3(scale, scale, scale);

			if (timer > destroyTime)
			{
				if (destroyCallback != null)
					destroyCallback();

				Object.Destroy(gameObject);
			}
		}
		else if (respondToTouch)
		{
			timer += Time.deltaTime;

			if (timer > flashDelay)
			{
				timer = 0f;
				flashOn = !flashOn;

				// flashOn switches between the two sprites every flashDelay seconds; with the
				// default of 1, each sprite shows for about a second.
				if (flashOn)
					interactorSprite.SetSprite(offSprite);
				else
					interactorSprite.SetSprite(onSprite);
			}
		}
	}

	public override void OnTouchBegin(TouchData touch)
	{
		// Only the first tap counts, and resetting timer hands it from the flash cycle over to the
		// shrink.
		if (respondToTouch && !tapped)
		{
			tapped = true;
			timer = 0;

			Vector3 tapPosition = Camera.main.ScreenToWorldPoint(touch.position);
			tapPosition.z = -12;
			gameSceneController.PlayChestOpenAtPosition(tapPosition,LayerMask.NameToLayer("UI"));
		}
	}
}
