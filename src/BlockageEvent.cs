/*
 * Runs a landing event where the player must clear a blockage before a jewel is revealed and the
 * player flies on; the blockage is cleared either by swiping a door upward or by tapping every
 * obstacle. Fire caches the mouth controllers and the door or obstacles. After the camera zoom and
 * intro animation, AllowInteraction hooks touch input and sets up the instruction audio. The touch
 * handlers and Update then watch for the swipe distance or for all obstacles gone.
 * OnInteractionComplete unhooks input, reveals the jewel and chains cast_spell, cheer and
 * MovePlayerToEnd, and Fire must run before AllowInteraction, which reads the references Fire
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;
using GAF.Objects;
using GAF.Core;

public class BlockageEvent : LandingEvent
{
	public BlockageType blockageType;
	public float swipeDistance = 10;
	protected ParticleSystem pSystem;
	/// <summary>
	/// World x of the child named "Bound"; Awake uses it as the camera's right limit, which
	/// MovePlayerToEnd later lifts.
	/// </summary>
	protected float blockageBound = 100;
	private ParallaxController parallaxController;
	private bool initialTap = true;
	private Vector2 initialTapPosition;
	private bool tapping;
	private bool animPlaying;
	private uint currentFrameNumber;
	private DoorController doorController;
	private BlockageObstacle[] tapObstacles;
	/// <summary>
	/// Finger id of the single tracked touch, or -1 when none; other fingers are ignored until this
	/// one lifts.
	/// </summary>
	private int touchID = -1;
	/// <summary>
	/// Running count of destroyed tap obstacles, passed to the clear audio before it is
	/// incremented, so the first obstacle sends "0".
	/// </summary>
	private int destroyedCount = 0;
	private LipFlapController shimmerLipFlapController;
	private LipFlapController shineLipFlapController;
	private TouchController touchController;

	protected override void Awake()
	{
		base.Awake();
		eventType = LandingEventType.Blockage;
		pSystem = GetComponentInChildren<ParticleSystem>();
		parallaxController = GameObject.FindObjectOfType<ParallaxController>();
		blockageBound = transform.FindChild("Bound").position.x;
		gameCamera.SetHorizontalBoundaries(0,blockageBound);
	}

	protected void Update()
	{
		if (!allowInteraction || interactionComplete)
			return;

		if (blockageType == BlockageType.Tap)
		{
			bool allObstaclesDestroyed = true;

			// Unity's overloaded == reports a destroyed obstacle as null, so this loop sees every
			// obstacle that BlockageObstacle has removed; completion fires only once all slots
			// read null.
			for (int i = 0; i < tapObstacles.Length; i++)
			{
				if (tapObstacles[i] != null)
					allObstaclesDestroyed = false;
			}

			if (allObstaclesDestroyed)
				OnInteractionComplete();
		}

		// Checked again because the tap branch above can have completed the interaction in this
		// same frame.
		if (!interactionComplete)
			UpdateMagicInteractionAnimation();
	}

	private void OnTouchBegin(TouchData touch)
	{
		// Only the first finger down is tracked; the particle effect follows that finger until
		// OnTouchEnd clears touchID.
		if (touchID != -1)
			return;

		tapping = true;
		touchID = touch.fingerId;
		Vector3 tapWorldPosition = Camera.main.ScreenToWorldPoint(touch.position);
		// The particles sit at a fixed z of -12, the same depth BlockageObstacle gives its tap
		// effect.
		pSystem.transform.position = new Vector3(tapWorldPosition.x, tapWorldPosition.y,-12);
		pSystem.Play();

		if (blockageType == BlockageType.Swipe)
			initialTapPosition = tapWorldPosition;
	}

	private void OnTouchMove(TouchData touch)
	{
		if (touch.fingerId != touchID)
			return;

		Vector2 tapWorldPosition = Camera.main.ScreenToWorldPoint(touch.position);
		pSystem.transform.position = new Vector3(tapWorldPosition.x, tapWorldPosition.y,-12);

		if (blockageType == BlockageType.Swipe)
		{
			// Only upward movement in world units counts. With swipeDistance 10, a rise of 4 sets
			// the door factor to 0.4 and a rise above 10 completes the interaction; downward
			// movement leaves the door where it was.
			float movementDelta = tapWorldPosition.y - initialTapPosition.y;

			if (movementDelta>0)
				doorController.SetMovmentFactor(movementDelta/swipeDistance);

			if (movementDelta>swipeDistance)
				OnInteractionComplete();
		}
	}

	private void OnTouchEnd(TouchData touch)
	{
		if (touch.fingerId != touchID)
			return;

		touchID = -1;
		tapping = false;
		pSystem.Stop();

		// Lifting the finger before the swipe completes sends the door back, so the swipe must be
		// done in one stroke.
		if (blockageType == BlockageType.Swipe && doorController != null)
			doorController.ResetPosition();
	}

	public void OnTapObjectDestroyed()
	{
		if (this.blockageType == BlockageType.Tap)
		{
			AudioManager.Play("clearblockage_group",1,new object[]{destroyedCount.ToString(),string.Empty});
			destroyedCount++;
		}
	}

	private void UpdateMagicInteractionAnimation()
	{
		if (animPlaying)
			CheckAnimationCycle();

		if (tapping && !animPlaying)
		{
			PlayerAnimController.PlayAnim(levelName+"_magic_interaction",null);
			animPlaying = true;
		}
	}
	
	private void CheckAnimationCycle()
	{
		GAFBakedMovieClip clip = PlayerAnimController.Anim;

		// A frame number lower than the last one seen means the looping clip wrapped (for example
		// 30 then 2), which counts as one finished cycle.
		if (clip.currentFrameNumber < currentFrameNumber)
			OnAnimationCycleComplete();

		currentFrameNumber = clip.currentFrameNumber;
	}
	
	private void OnAnimationCycleComplete()
	{
		// The magic loop returns to idle only at a cycle boundary, so releasing mid-cycle lets the
		// current cycle finish first.
		if (!tapping)
		{
			PlayerAnimController.PlayAnim(levelName+"_magic_idle",null);
			animPlaying = false;
		}
	}

	public override void Fire(PlayerController player,Vector2 landingLocation)
	{
		base.Fire(player,landingLocation);

		// Both mouth parts are found by name under the player's transform; Animate and
		// MovePlayerToEnd switch which baked part each one follows.
		shimmerLipFlapController = Utility.FindChildRecursive(player.transform, "flappyMouthShimmer").GetComponent<LipFlapController>();
		shineLipFlapController = Utility.FindChildRecursive(player.transform, "flappyMouthShine").GetComponent<LipFlapController>();

		if (parallaxController != null)
			parallaxController.SetInteriorEnabled(true);

		if (blockageType == BlockageType.Swipe)
		{
			doorController = transform.FindChild("Door").GetComponent<DoorController>();
		}
		else
		{
			// Each obstacle reports back through destroyCallback just before it destroys itself,
			// which drives the clear audio and its count.
			tapObstacles = GetComponentsInChildren<BlockageObstacle>();

			if (tapObstacles != null)
			{
				for (int i = 0; i < tapObstacles.Length; i++)
				{
					tapObstacles[i].destroyCallback = OnTapObjectDestroyed;
				}
			}
		}

		GameSceneController.hasBlockageFired = true;
	}

	protected override void MovePlayer()
	{
		gameCamera.SwitchTarget(cameraTarget, new Vector2(0.5f, 0.5f), true);
		player.gameObject.AddComponent<LandingController>().LandAtLocation(landingLocation,OnMovePlayerComplete);
		ZoomCamera();
		AudioManager.Play("blockage_group");
	}

	protected override void ZoomCamera()
	{
		// The handler is added here and removed in OnZoomCameraComplete, so it runs once for this
		// zoom.
		gameCamera.CameraZoomCompleteEvent += OnZoomCameraComplete;
		gameCamera.ZoomCameraIn(cameraZoomTime);
	}
	
	protected override void OnZoomCameraComplete()
	{
		base.OnZoomCameraComplete();
		gameCamera.CameraZoomCompleteEvent -= OnZoomCameraComplete;
	}

	protected override void Animate()
	{
		// Returning once complete keeps a late call from restarting the intro, reopening input or
		// re-hooking the touch handlers after the blockage is cleared.
		if (interactionComplete)
			return;

		PlayerAnimController.PlayAnim(levelName + "_intro",OnAnimateComplete);

		shimmerLipFlapController.SetTransformObject("blockage_shimmer_mouth");
		shineLipFlapController.SetTransformObject("blockage_shine_mouth");
	}
	
	protected override void OnAnimateComplete()
	{
		if (interactionComplete)
			return;

		AllowInteraction();
	}

	protected override void AllowInteraction()
	{
		if (interactionComplete)
			return;

		base.AllowInteraction();
		
		touchController = GameObject.FindObjectOfType<TouchController>();
		touchController.defaultTouchDownHandler += OnTouchBegin;
		touchController.defaultTouchMoveHandler += OnTouchMove;
		touchController.defaultTouchUpHandler += OnTouchEnd;
		touchController.alwaysExecDefaultHandler = true;
		
		PlayerAnimController.PlayAnim(levelName+"_magic_idle",null);
		
		if (blockageType == BlockageType.Swipe)
		{
			doorController.animating = true;
		}
		else
		{
			if (tapObstacles != null)
			{
				for (int i = 0; i < tapObstacles.Length; i++)
				{
					tapObstacles[i].respondToTouch = true;
				}
			}
		}

		// Prefers an instruction clip named after the level. When AudioManager has no such clip,
		// it falls back to one named after the blockage type, such as
		// "blockage_swipe_instruction".
		string audioID = string.Format("blockage_{0}_instruction",LevelSetupData.levelName.ToLower());

		if (AudioManager.GetClip(audioID)==null)
			audioID = string.Format("blockage_{0}_instruction",this.blockageType.ToString().ToLower());

		// The instruction becomes the temporary timeout trigger's audio. It plays immediately only
		// the first time this profile meets this level's blockage, and that flag is then cleared.
		AudioTimeoutTrigger timeoutTrigger = AudioManager.CreateTemporaryTimeoutTrigger(true);
		timeoutTrigger.timeoutAudioID = audioID;
		AudioManager.TimeoutEnabled = true;
		
		if (ProfileManager.ActiveProfile.GetBlockageFirstTime(LevelSetupData.levelName.ToLower()))
		{
			AudioManager.Play(audioID);
			ProfileManager.ActiveProfile.SetBlockageFirstTime(LevelSetupData.levelName.ToLower(), false);
		}
	}
	
	protected override void OnInteractionComplete()
	{
		base.OnInteractionComplete();
		// Unhooking here stops further touches from completing the interaction a second time.
		touchController.defaultTouchDownHandler -= OnTouchBegin;
		touchController.defaultTouchMoveHandler -= OnTouchMove;
		touchController.defaultTouchUpHandler -= OnTouchEnd;
		touchController.alwaysExecDefaultHandler = false;

		if (blockageType == BlockageType.Swipe)
			Object.Destroy(doorController.gameObject);

		pSystem.Stop();
		gameSceneController.PlayRevealAtPosition(jewelLocation.position + Vector3.back);
		// The jewel starts at zero scale and grows to jewelLocation's scale over one second with
		// an overshooting ease.
		spawnedJewel.transform.localScale = Vector3.zero;
		iTween.ScaleTo(spawnedJewel,iTween.Hash("scale",jewelLocation.localScale,"time",1f,"easetype",iTween.EaseType.easeOutBack));
		
		// The cheer starts when cast_spell finishes, and MovePlayerToEnd runs when the cheer
		// finishes.
		PlayerAnimController.PlayAnim(levelName+"_cast_spell",delegate()
		{
			PlayerAnimController.PlayAnim(levelName+"_cheer",MovePlayerToEnd);
		});

		// Puts back the timeout trigger that AllowInteraction replaced with a temporary one.
		AudioManager.RestoreTemporaryTimeoutTrigger();
		AudioManager.Play("blockage_opens_sfx");

		if (GameSceneController.isTutorial)
		{
			AudioManager.Play("tut_blockage_cleared",5);
		}
		else
		{
			// The jewel shape, a flag, and a timed action that plays blockage_clear_group through
			// Utility.PerformAction go to the jewel shape group; locales other than "en" use the
			// shimmer variant.
			List<object> parameters = new List<object>();
			parameters.Add(spawnedJewel.GetComponent<JewelCollectable>().jewelType.shape);
			parameters.Add(true);
			parameters.Add(new TimedAction(delegate() 
			{
				Utility.PerformAction(this,0.1f,delegate() 
				{
					AudioManager.Play("blockage_clear_group");
				});
			},1f));

			if (LocalisationManager.CurrentLocale.Equals("en"))
				AudioManager.Play("jewel_shape_group",1,parameters.ToArray());
			else
				AudioManager.Play("jewel_shape_group_shimmer",1,parameters.ToArray());
		}
	}

	protected override void MovePlayerToEnd()
	{
		base.MovePlayerToEnd();

		// Returns the mouth controllers to the default mouth parts that Animate had replaced.
		shimmerLipFlapController.SetTransformObject("shimmer_mouth");
		shineLipFlapController.SetTransformObject("shine_mouth");

		player.gameObject.AddComponent<LandingController>().TakeOffToLocation(endPosition,OnEventComplete);
		gameCamera.ResetHorizontalBoundaries();
		PlayerAnimController.Instance.PlayAngleBlend();
	}
	
	protected override void OnEventComplete()
	{
		// The exterior is turned off before the base class finishes the event.
		if (parallaxController != null)
			parallaxController.SetExteriorEnabled(false);

		base.OnEventComplete();
	}
}
