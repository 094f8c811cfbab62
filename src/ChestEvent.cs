/*
 * Runs a chest landing. The player is flown to the landing spot while the camera zooms in, and an
 * arrival animation plays. Then a randomly chosen gesture shape is spawned at the camera centre
 * for the player to trace. Update polls that shape and, once it reports complete, opens the chest,
 * grows the jewel, fills a slot in the active chest UI and plays celebration animations before
 * moving the player on. Tutorial runs with the first-chest flag take their own voice lines and
 * timing, and that flag is cleared after the first success.
 */
using UnityEngine;
using System;
using GlowEffect;

public class ChestEvent : LandingEvent
{
	/// <summary>
	/// Resource paths for Resources.Load. One is picked at random each time interaction is allowed,
	/// so the array must hold at least one entry.
	/// </summary>
	public string[] gestureShapePrefabs;
	public GameObject chestClosed;
	public GameObject chestOpen;
	/// <summary>
	/// Set in AllowInteraction. Update does nothing while it is null, so trace checking only begins
	/// once the shape exists.
	/// </summary>
	private GestureShape gestureShape;
	private GlowEffect.GlowEffect glowCamera;
	private CoinChestUIController coinChestUIController;
	
	protected override void Awake()
	{
		base.Awake();
		eventType = LandingEventType.Chest;
		// The closed model shows until OnInteractionComplete swaps it for the open one.
		chestClosed.SetActive(true);
		chestOpen.SetActive(false);
		glowCamera = FindObjectOfType<GlowEffect.GlowEffect>();
		coinChestUIController = FindObjectOfType<CoinChestUIController>();
	}
	
	protected void Update()
	{
		// The shape is checked every frame while the event is active and not yet complete, rather
		// than through an event.
		if (eventActive && !interactionComplete && gestureShape != null)
		{
			if (gestureShape.isComplete)
			{
				OnInteractionComplete();
			}
		}
	}
	
	/// <summary>
	/// Only x changes; the player's y and z are kept.
	/// </summary>
	public void UpdatePlayerPositionX(float newX)
	{
		Vector3 pos = player.transform.position;
		pos.x = newX;
		player.transform.position = pos;
	}
	
	public void UpdatePlayerPositionY(float newY)
	{
		Vector3 pos = player.transform.position;
		pos.y = newY;
		player.transform.position = pos;
	}
	
	protected override void MovePlayer()
	{
		base.MovePlayer();
		
		// Level music stops, and the treasure track starts 0.1 s later through a delayed action
		// run on this component.
		AudioManager.Stop("music", false);
		
		Utility.PerformAction(this, 0.1f, delegate {
			GameSceneController.PlayLevelMusic("treasure_music");
		});
		
		// A new LandingController is added to the player on each call. It moves the player to
		// landingLocation at no less than minimumSpeed and calls OnMovePlayerComplete when done.
		LandingController landingController = player.gameObject.AddComponent<LandingController>();
		landingController.minimumSpeed = minimumSpeed;
		
		if (GameSceneController.isTutorial)
		{
			// All three branches land the player the same way and differ in the approach voice
			// line. Only the first tutorial chest hands AllowInteraction to the audio call,
			// because OnAnimateComplete skips it in that case.
			if (TutorialManager.doFirstChestOpen)
			{
				landingController.LandAtLocation(landingLocation, OnMovePlayerComplete);
				AudioManager.Play("tut_chest_approach_1", 3, new TimedAction(AllowInteraction, 1.0f));
			}
			else
			{
				landingController.LandAtLocation(landingLocation, OnMovePlayerComplete);
				AudioManager.Play("tut_chest_approach_2", 3);
			}
		}
		else
		{
			landingController.LandAtLocation(landingLocation, OnMovePlayerComplete);
			AudioManager.Play("chest_approach_group", 3);
		}
		
		ZoomCamera();
	}
	
	protected override void ZoomCamera()
	{
		// Subscribes before zooming; OnZoomCameraComplete unsubscribes so later zooms of the
		// shared camera do not call back into this event.
		gameCamera.CameraZoomCompleteEvent += OnZoomCameraComplete;
		gameCamera.ZoomCameraIn(cameraZoomTime, 1.0f);
	}
	
	protected override void OnZoomCameraComplete()
	{
		base.OnZoomCameraComplete();
		gameCamera.CameraZoomCompleteEvent -= OnZoomCameraComplete;
	}
	
	protected override void Animate()
	{
		PlayerAnimController.Instance.ArriveAtChest(OnAnimateComplete);
	}
	
	protected override void OnAnimateComplete()
	{
		if (GameSceneController.isTutorial && TutorialManager.doFirstChestOpen)
		{
			// Integer Random.Range excludes its upper bound, so 1 to 3 formatted as "00" gives
			// chest_magic_01, 02 or 03.
			PlayerAnimController.PlayAnim("chest_magic_" + UnityEngine.Random.Range(1, 4).ToString("00"), delegate {
				PlayerAnimController.PlayAnim("wait_for_interaction_chest");
			});
		}
		else
		{
			PlayerAnimController.PlayAnim("chest_magic_" + UnityEngine.Random.Range(1, 4).ToString("00"), AllowInteraction);
		}
	}
	
	protected override void AllowInteraction()
	{
		base.AllowInteraction();
		// On the first tutorial chest the wait animation was already queued after the magic
		// animation, so it is started here only in other cases.
		if (!GameSceneController.isTutorial || !TutorialManager.doFirstChestOpen)
		{
			PlayerAnimController.PlayAnim("wait_for_interaction_chest");
		}
		
		if (GameSceneController.isTutorial && TutorialManager.doFirstChestOpen)
		{
			AudioManager.Stop("Shimmer", false);
			AudioManager.Stop("Shine", false);
			AudioManager.Stop("vox", false);
			
			AudioManager.Play("chest_trace_shape");
		}
		
		// The glow camera is enabled only on the "2x" tk2d platform, but OnInteractionComplete
		// disables it in every case.
		if (tk2dSystem.CurrentPlatform.Equals("2x")) glowCamera.enabled = true;
		// The shape is centred on the camera in x and y and placed one unit past the camera's z.
		gestureShape = Instantiate(Resources.Load<GameObject>(gestureShapePrefabs[UnityEngine.Random.Range(0, gestureShapePrefabs.Length)]),
	                        			new Vector3(gameCamera.Centre.x,
	                            		gameCamera.Centre.y,
	                            		gameCamera.transform.position.z + 1), Quaternion.identity).GetComponent<GestureShape>();
		
		AudioManager.Play("trace_pattern_appears_sfx");
		
		// The temporary trigger uses chest_trace_shape as its timeout audio until
		// RestoreTemporaryTimeoutTrigger runs in OnInteractionComplete.
		AudioTimeoutTrigger timeoutTrigger = AudioManager.CreateTemporaryTimeoutTrigger(true);
		timeoutTrigger.timeoutAudioID = "chest_trace_shape";
		
		AudioManager.TimeoutEnabled = true;
	}
	
	protected override void OnInteractionComplete()
	{
		base.OnInteractionComplete();
		
		// Fills the next chest slot in the UI and updates the remaining chest count.
		coinChestUIController.activeCoinChestUi.OnChestEventComplete(this);
		
		Destroy(gestureShape.gameObject);
		glowCamera.enabled = false;
		
		// The effect sits one unit toward negative z from the jewel.
		gameSceneController.PlayChestOpenAtPosition(jewelLocation.position - Vector3.forward, 0);
		
		chestClosed.SetActive(false);
		chestOpen.SetActive(true);
		
		AudioManager.RestoreTemporaryTimeoutTrigger();
		
		AudioManager.Play("chest_opens_sfx");

		// The jewel starts at zero scale and grows to jewelLocation's scale over one second, with
		// an overshooting ease-out-back.
		spawnedJewel.transform.localScale = Vector3.zero;
		iTween.ScaleTo(spawnedJewel, iTween.Hash("scale", jewelLocation.localScale, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack));
		
		AudioManager.Stop("Shimmer", false);
		AudioManager.Stop("Shine", false);
		AudioManager.Stop("vox", false);
		
		if (GameSceneController.isTutorial && TutorialManager.doFirstChestOpen)
		{
			PlayerAnimController.PlayAnim("chest_celebrate_01", delegate {
				PlayerAnimController.PlayAnim("wait_for_interaction_chest");
			});
			
			// In the tutorial, return_to_carpet waits for the success voice group instead of
			// following the celebrate animation.
			AudioManager.Play("tut_trace_success_group", 1, new TimedAction(delegate {
					PlayerAnimController.PlayAnim("return_to_carpet", delegate {
						PlayerAnimController.Instance.PlayAngleBlend();
						MovePlayerToEnd();
					});
				}, 1.0f));
			
			// Clearing the flag sends every later chest down the non-tutorial branches.
			TutorialManager.doFirstChestOpen = false;
		}
		else
		{
			PlayerAnimController.PlayAnim("chest_celebrate_01", delegate {
				PlayerAnimController.PlayAnim("return_to_carpet", delegate {
					PlayerAnimController.Instance.PlayAngleBlend();
					MovePlayerToEnd();
				});
			});
			
			// The jewel's shape value is passed to the jewel shape voice group so it can play the
			// matching line.
			var jewelShapeAudioID = spawnedJewel.GetComponent<JewelCollectable>().jewelType.shape;
			
			TimedAction jewelShapeAudioOffsetAction = new TimedAction(delegate {
					Utility.PerformAction(this, 0.1f, delegate {
							AudioManager.Play("chest_open_group");
					});
				}, 1.0f);
			
			// The English locale uses jewel_shape_group, and every other locale uses the shimmer
			// variant.
			if (LocalisationManager.CurrentLocale.Equals("en"))
			{
				AudioManager.Play("jewel_shape_group", 1, jewelShapeAudioID, true, jewelShapeAudioOffsetAction);
			}
			else
			{
				AudioManager.Play("jewel_shape_group_shimmer", 1, jewelShapeAudioID, true, jewelShapeAudioOffsetAction);
			}
		}
	}
	
	protected override void MovePlayerToEnd()
	{
		base.MovePlayerToEnd();
		PlayerAnimController.Instance.PlayAngleBlend();
		// Finishes the event once the base move has been started.
		OnEventComplete();
	}
}
