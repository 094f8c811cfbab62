/*
 * Base class for scripted landing events: Fire takes control of the player and camera and starts a
 * sequence of overridable steps. By default, OnEventBegin calls MovePlayer, OnMovePlayerComplete
 * calls Animate, and OnAnimateComplete calls AllowInteraction. OnInteractionComplete then spawns a
 * jewel and raises InteractionCompleteEvent, and OnEventComplete hands control back and disables
 * the component. None of the completion hooks are called in this class, so subclasses decide when
 * each step ends.
 */
using UnityEngine;

public abstract class LandingEvent : MonoBehaviour {
    public LandingEventType eventType;
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event System.Action<LandingEvent> InteractionCompleteEvent = (a) => {};
    public float minimumSpeed = 5;
    public float cameraZoomTime = 1;

    protected PlayerController player;

    protected bool eventActive;
    protected bool allowInteraction;
    protected bool interactionComplete;

    protected Transform cameraTarget;
    protected Vector3 endPosition;
    protected Transform jewelLocation;

    protected Vector2 landingLocation;

    protected GameCameraController gameCamera;
    protected GameSceneJewelManager jewelManager;
    protected GameSceneController gameSceneController;

    protected string levelName;
    protected GameObject spawnedJewel;

    protected virtual void Awake(){
        jewelManager = GameObject.FindObjectOfType<GameSceneJewelManager>();
        gameSceneController = GameObject.FindObjectOfType<GameSceneController>();
        gameCamera = Camera.main.GetComponent<GameCameraController>();
    }

	protected virtual void Start() {
        levelName = LevelSetupData.levelName.ToLower();
	}
    
    public virtual void Fire(PlayerController player, Vector2 landingLocation) {
		// Stops these sounds before the event takes over.
		AudioManager.Stop("Shimmer", false);
		AudioManager.Stop("Shine", false);
		AudioManager.Stop("vox", false);

        this.player = player;
        this.landingLocation = landingLocation;

        // Requires children named CameraTarget, End and Gem; the end position is flattened to
        // depth 0.
        cameraTarget = transform.FindChild("CameraTarget").transform;
        endPosition = transform.FindChild("End").transform.position;
        endPosition.z = 0;

        jewelLocation = transform.FindChild("Gem").transform;

        // Puts the player into event mode and removes any boost before the camera switches to
        // event mode.
        player.SetEventActive(true);
        player.OnEventStart(eventType);
        player.RemoveBoost();

        eventActive = true;

        gameCamera.SetEventCamera(true);

        OnEventBegin();
    }

    protected virtual void OnEventBegin() {
        MovePlayer();
    }

    protected virtual void OnEventComplete() {
        eventActive = false;

        player.SetEventActive(false);
        player.OnEventComplete(eventType);

        gameCamera.SetEventCamera(false);

        this.enabled = false;
    }

    protected virtual void MovePlayer(){
        // The base version only retargets the camera to CameraTarget; moving the player is left to
        // overrides.
        gameCamera.SwitchTarget(cameraTarget, new Vector2(0.5f, 0.5f), false);
    }

    protected abstract void ZoomCamera();

    protected abstract void Animate();

    protected virtual void AllowInteraction(){
        allowInteraction = true;

        player.PlayMagicParticles();
    }

    protected virtual void OnMovePlayerComplete(){
        Animate();
    }

    protected virtual void OnZoomCameraComplete(){
    }

    protected virtual void OnAnimateComplete(){
        AllowInteraction();
    }

    protected virtual void OnInteractionComplete(){
        // Interaction is closed before the jewel appears at the Gem child and listeners are
        // notified.
        allowInteraction = false;
        interactionComplete = true;

        player.StopMagicParticles();

        spawnedJewel = jewelManager.CreateJewel(jewelLocation.position);

        InteractionCompleteEvent(this);
    }

    protected virtual void MovePlayerToEnd() {
        // Zooms out over cameraZoomTime and returns the camera to its normal target.
        gameCamera.ZoomCameraOut(cameraZoomTime, 0.9f);
        gameCamera.ResetTarget();
        gameCamera.SetEventCamera(false);
    }
}
