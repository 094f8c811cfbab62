/*
 * Grows a sparkle from zero to maxScale over the first half of its lifetime and shrinks it back to
 * zero over the second half, using eased progress. When the lifetime passes, it hides its renderer
 * and stops until Simulate starts it again.
 */
using UnityEngine;

public class SparkleParticle : MonoBehaviour
{
    #region Variables

    public float lifeTime;
    public float maxScale;

    protected bool simulate;
    protected float timer;

    protected MeshRenderer cachedRenderer;

    #endregion

    #region Properties

    public bool simulating { get { return this.simulate; } }

    #endregion

    #region Methods

    protected void Awake()
    {
        cachedRenderer = GetComponent<MeshRenderer>();        
    }

    protected void Update()
    {
        if( this.simulate )
        {
            timer += Time.deltaTime;
            float scale = 1f;
            if( timer < this.lifeTime * 0.5f )
            {
                // Example: a lifeTime of 2 grows the sparkle from 0 to 1 s and shrinks it from 1
                // to 2 s.
                scale = Mathf.Lerp(0f, this.maxScale, EasingUtility.QuadInOut(timer, this.lifeTime * 0.5f));
            }
            else
            {
                scale = Mathf.Lerp(this.maxScale, 0f, EasingUtility.QuadInOut(timer - this.lifeTime * 0.5f, this.lifeTime * 0.5f));
            }

            this.transform.localScale = new Vector3(scale, scale, scale);

            if( timer > this.lifeTime )
            {
                this.simulate = false;
                this.cachedRenderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Ignored while a run is in progress, so a sparkle cannot restart midway.
    /// </summary>
    public void Simulate()
    {
        if( !this.simulate)
        {
            this.timer = 0f;
            this.cachedRenderer.enabled = true;
            this.simulate = true;
        }
    }

    #endregion
}
