/*
 * Turns finger drags into world-space vertical deltas that move the player's target height,
 * keeping the last touch position as the baseline for each step.
 */
using UnityEngine;

public class PlayerTouchReceiver : BaseTouchReceiver
{
    #region Variables

    private PlayerController player;
    private Vector3 previousTouchPos;

    #endregion

    #region Methods

    /// <summary>
    /// base.Awake runs first, and the three touch handlers are registered after it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        this.player = GetComponent<PlayerController>();

        touchController.defaultTouchDownHandler = OnTouchBegin;
        touchController.defaultTouchMoveHandler = OnTouchMove;
        touchController.defaultTouchStationaryHandler = OnTouchStationary;
    }

    public override void OnTouchBegin(TouchData touch)
    {
        this.previousTouchPos = Camera.main.ScreenToWorldPoint(touch.position);
    }

    /// <summary>
    /// Example: a baseline y of 3 and a current y of 4.5 raise the target by 1.5.
    /// </summary>
    public override void OnTouchMove(TouchData touch)
    {
        Vector3 currentTouchPos = Camera.main.ScreenToWorldPoint(touch.position);
        if (player.isPlayerControlled)
        {
            player.MoveTargetHeight(currentTouchPos.y - this.previousTouchPos.y);
        }
        // The baseline is updated even when the player is not in control, so regaining control
        // does not cause a jump.
        this.previousTouchPos = currentTouchPos;
    }

    /// <summary>
    /// A finger held still refreshes the baseline so the next move measures only new motion.
    /// </summary>
    public override void OnTouchStationary(TouchData touch)
    {
        this.previousTouchPos = Camera.main.ScreenToWorldPoint(touch.position);
    }

    #endregion
}
