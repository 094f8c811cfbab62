/*
 * Lifts a tapped obstacle by heightDifference in local space over destroyTime with eased motion,
 * then runs any destroy callback and removes the object. Until it is tapped, an obstacle that
 * responds to touch flashes between its on and off sprites.
 */
using UnityEngine;

public class StarGardenBlockageObstacle : BlockageObstacle
{
    #region Variables

    public float heightDifference = 10f;
    protected float initialY;

    #endregion

    #region Methods

    public override void Awake()
    {
        base.Awake();
        // Local height is captured at Awake as the start of the lift.
        this.initialY = this.transform.localPosition.y;
    }

    protected override void Update()
    {
        if (this.tapped)
        {
            timer += Time.deltaTime;
            // Defaults to the full height so the final frames land exactly at the top.
            float height = this.initialY + this.heightDifference;
            if (timer < this.destroyTime)
            {
                height = Mathf.Lerp(this.initialY, this.initialY + this.heightDifference, EasingUtility.QuadInOut(timer, this.destroyTime));
            }
            this.transform.localPosition = new Vector3(this.transform.localPosition.x, height, this.transform.localPosition.z);
            // Destruction waits until timer is strictly past destroyTime, one frame after the lift
            // may already be complete.
            if (timer > this.destroyTime)
            {
                if (this.destroyCallback != null)
                {
                    this.destroyCallback();
                }
                Destroy(this.gameObject);
            }
        }
        else if (this.respondToTouch)
        {
            timer += Time.deltaTime;
            // Each flashDelay the sprite flips once, so one full on-off cycle takes two delays.
            if (timer > this.flashDelay)
            {
                timer = 0;
                flashOn = !flashOn;
                if (flashOn)
                {
                    this.interactorSprite.SetSprite(this.offSprite);
                }
                else
                {
                    this.interactorSprite.SetSprite(this.onSprite);
                }
            }
        }
    }
    #endregion
}
