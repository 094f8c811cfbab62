/*
 * Emits sparkles from a fixed pool of child sprite objects that copy this object's sprite, while
 * its own renderer stays hidden. Each second is split into particlesPerSecond evenly spaced slots,
 * and each slot launches its particle once at a random offset around this object.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SparkleSystem : MonoBehaviour 
{
    #region Variables

    public float lifeTime = 2f;
    public float maxScale = 1f;
    public int particlesPerSecond = 5;

    public float verticleOffset = 2f;
    public float horizontalOffset = 2f;

    protected float timer = 0f;

    protected tk2dSprite particleSprite;
    protected int particleIndex;
    protected SparkleParticle[] particles; 

    #endregion

    #region Methods

    protected void Awake()
    {
        particleSprite = GetComponent<tk2dSprite>();
        GetComponent<MeshRenderer>().enabled = false;
        // The pool size is fixed here, so changing particlesPerSecond later alters the spacing
        // between slots but not the number of particles.
        particles = new SparkleParticle[particlesPerSecond];
        for (int i = 0; i < particles.Length; i++)
        {
            SparkleParticle newParticle;
            GameObject obj = new GameObject("SparkleParticle");
            obj.transform.localScale = Vector3.zero;
            obj.transform.SetParent(this.transform);
            tk2dSprite objSprite = obj.AddComponent<tk2dSprite>();
            objSprite.Collection = particleSprite.Collection;
            objSprite.SetSprite(particleSprite.spriteId);
            newParticle = obj.AddComponent<SparkleParticle>();
            newParticle.lifeTime = lifeTime;
            newParticle.maxScale = maxScale;

            particles[i] = newParticle;
        }
    }

    protected void Update()
    {
        timer += Time.deltaTime;
        // The cycle restarts after one second, and no slot fires on the frame of the restart.
        if(timer > 1f)
        {
            this.timer = 0f;
            this.particleIndex = 0;
        }
        else if(particleIndex < this.particles.Length && timer > (particleIndex * (1f / particlesPerSecond)))
        {
            // A particle still running from the previous cycle is skipped, and its slot's turn
            // passes.
            if (!this.particles[particleIndex].simulating)
            {
                // Offsets span half the range each side; for example, a horizontalOffset of 2
                // gives -1 to 1.
                this.particles[particleIndex].transform.position = transform.position + new Vector3(Random.Range(0, this.horizontalOffset) - this.horizontalOffset * 0.5f, Random.Range(0, this.verticleOffset) - this.verticleOffset * 0.5f, 0);
                this.particles[particleIndex].Simulate();
            }

            if (particleIndex < this.particles.Length - 1)
            {
                particleIndex += 1;
            }
            else
            {
                // Past the last slot nothing fires until the restart at one second.
                particleIndex = this.particles.Length;
            }
        }
    }

    #endregion
}
