using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
    #region Variables

    public static bool waitingForSwipeSuccess = false;
    public static bool doFirstChestOpen = false;
    public static bool doFirstJewelCollect = false;

    [Header("Player root object")]
    public PlayerController player;
    // Cached Camera controller
    protected GameCameraController cameraController;


    /*
     * Properties to store the initial values to revert to after tutorial is done.
     */
    protected float initialPlayerYPos;
    protected float initialPlayerInitialMaxXVelocity;

    [Header("Tutorial Settings")]
    public float swipeDistance = 10f;
    public float requiredSwipeMoveDistance;

    #endregion

    #region Methods

    public void Awake()
    {
        cameraController = FindObjectOfType<GameCameraController>();
        ResetTutorialValues();
    }

    public void ResetTutorialValues()
    {
        TutorialManager.waitingForSwipeSuccess = true;
        TutorialManager.doFirstChestOpen = true;
        TutorialManager.doFirstJewelCollect = true;
    }

    public void StartTutorial()
    {
        // Lock the camera zoom.
        cameraController.lockZoom = true;
        PlayerAnimController.PlayAnim("collide_static", null);

        // Stop the player behaviours, haulting the start of the game.
        this.initialPlayerInitialMaxXVelocity = player.initialMaxXVelocity;
        // Zeroing both caps holds the player in place. Height-based speed changes are also
        // switched off, so the caps are not raised again during a dive.
        player.initialMaxXVelocity = 0f;
        player.maxXVelocity = 0f;
        player.isSpeedAffectedByHeightChange = false;
        this.initialPlayerYPos = player.transform.position.y;

        // Start the co-routine to check for swipe interaction.
        AudioTimeoutTrigger trigger = AudioManager.GetTimeoutTrigger();
        trigger.timeoutAudioID = "tut_swipe_prompt";
        AudioManager.TimeoutEnabled = true;
        // Waits a second before the prompt, then starts watching for a swipe one second after the
        // prompt's timed action.
        Utility.PerformAction(this, 1f, () =>
        {
            List<object> extraData = new List<object>();
            extraData.Add(new TimedAction(() => 
            {
                StartCoroutine(WaitForSwipeInteraction());
            }, 1f));

            AudioManager.Play("tut_swipe_prompt", 1, extraData.ToArray());
        }, string.Empty);
        
    }

    protected IEnumerator WaitForSwipeInteraction()
    {
        while (waitingForSwipeSuccess)
        {
            yield return null;

            // Check that the player has travelled a total vertical distance from
            // the starting height. That distance determines how long the swipe
            // must last for the player to progress through the tutorial.
            if (Mathf.Abs(player.transform.position.y - this.initialPlayerYPos) >= this.requiredSwipeMoveDistance)
            {
                waitingForSwipeSuccess = false;
            }
        }
        OnSwipeInteractionSuccess();
    }

    protected void OnSwipeInteractionSuccess()
    {
        AudioManager.TimeoutEnabled = false;
        AudioManager.Stop("Shimmer", false);
        AudioManager.Stop("Shine", false);
        AudioManager.Stop("vox", false);
        AudioManager.Play("tut_swipe_success", 2);

        TutorialComplete();
    }

    public void OnTutorialEvent(TutorialEventType eventType, PlayerController player)
    {
        switch( eventType )
        {
            case TutorialEventType.Chest1 :
                {
                    AudioManager.Play("tut_3", 2);
                }break;
            default :
                {

                }break;
        }
    }

    public void SkipTutorial()
    {
    }

    public void TutorialComplete()
    {
        PlayerAnimController.Instance.PlayAngleBlend();

        // Unlock the camera zoom.
        cameraController.lockZoom = false;   
        
        // Reset the player's movement values.
        player.initialMaxXVelocity = this.initialPlayerInitialMaxXVelocity;
        player.isSpeedAffectedByHeightChange = true;
        player.enabled = true;
    }

    public void TutorialDestroy()
    {
        player.isTutorialSegment = false;
        Destroy(this.gameObject);
    }

    #endregion
}
