/*
 * Drives the particle effects around the player. Each frame, Update sets every carpet trail's
 * emission rate from a horizontal velocity and moves four "magic" particle systems onto named
 * parts of a GAF baked movie clip. CollectCoin, CollectBoostCoin and CollisionBurst move emitters
 * to a given point and fire one burst there. Awake finds the PlayerController and resolves the
 * part names through SetupMagicParticles. Update only follows the parts when all four resolved
 * objects are set. The velocity is read from the player until SetEmissionVelocity replaces it with
 * a fixed value.
 */
using UnityEngine;
using GAF.Core;
using GAF.Objects;
using GAFInternal.Core;

public class ParticleController : MonoBehaviour
{
    public GAFBakedMovieClip bakedMovieClip;

    public ParticleSystem[] carpetTrail;
    public ParticleSystem coinParticles;
    public int coinBurst = 80;
    public ParticleSystem[] boostCoinParticles;
    public int boostCoinBurst = 80;
    public ParticleSystem collisionParticles;
    public int collisionBurst = 30;
    public float trailEmission;

    private PlayerController playerController;
    private float emissionVelocityX;
    [HideInInspector]
    public bool isPlayerVelocityEmission = true;

    public ParticleSystem shimmerParticles;
    public ParticleSystem shimmerHover;
    public ParticleSystem shineParticles;
    public ParticleSystem shineHover;
    private GAFBakedObject shimmerObject;
    private GAFBakedObject shineObject;
    private GAFBakedObject shimmerHoverObject;
    private GAFBakedObject shineHoverObject;
    public string shimmerPartName = string.Empty;
    public string shinePartName = string.Empty;
    public string shimmerHoverPartName = string.Empty;
    public string shineHoverPartName = string.Empty;

    public void Awake()
    {
        // Update needs a PlayerController in the scene for as long as isPlayerVelocityEmission is
        // true.
        playerController = (PlayerController)FindObjectOfType(typeof(PlayerController));
        SetupMagicParticles();
    }

    public void Update()
    {
        // When the flag is off, the value last passed to SetEmissionVelocity is used.
        if (isPlayerVelocityEmission)
            emissionVelocityX = playerController.Velocity.x;

        for (int i = 0; i < carpetTrail.Length; i++)
        {
            // The rate is capped at trailEmission and never goes below zero. With trailEmission
            // 50, a speed of 0.5 gives 25, a speed of 3 gives 50, and any leftward speed gives 0.
            carpetTrail[i].emissionRate = Mathf.Clamp(trailEmission * emissionVelocityX, 0, trailEmission);
        }

        // All four parts are read, so each part name must resolve.
        if (shimmerObject != null && shineObject != null && shimmerHoverObject != null && shineHoverObject != null)
        {
            // Each part's position is scaled by 0.01 and by the clip's scale, with y negated, then
            // offset from the clip. A part at (200, 100) with the clip at (1, 2) and scale 1 gives
            // (3, 1, -5). The z value is always -5.
            shimmerParticles.transform.localPosition = new Vector3(bakedMovieClip.transform.localPosition.x + ((shimmerObject.currentState.localPosition.x * 0.01f) * bakedMovieClip.transform.localScale.x),
                                                         bakedMovieClip.transform.localPosition.y + ((-(shimmerObject.currentState.localPosition.y * 0.01f)) * bakedMovieClip.transform.localScale.y), -5);

            shineParticles.transform.localPosition = new Vector3(bakedMovieClip.transform.localPosition.x + ((shineObject.currentState.localPosition.x * 0.01f) * bakedMovieClip.transform.localScale.x),
                                                     bakedMovieClip.transform.localPosition.y + ((-(shineObject.currentState.localPosition.y * 0.01f)) * bakedMovieClip.transform.localScale.y), -5);

            shimmerHover.transform.localPosition = new Vector3(bakedMovieClip.transform.localPosition.x + ((shimmerHoverObject.currentState.localPosition.x * 0.01f) * bakedMovieClip.transform.localScale.x),
                                                     bakedMovieClip.transform.localPosition.y + ((-(shimmerHoverObject.currentState.localPosition.y * 0.01f)) * bakedMovieClip.transform.localScale.y), -5);

            shineHover.transform.localPosition = new Vector3(bakedMovieClip.transform.localPosition.x + ((shineHoverObject.currentState.localPosition.x * 0.01f) * bakedMovieClip.transform.localScale.x),
                                         bakedMovieClip.transform.localPosition.y + ((-(shineHoverObject.currentState.localPosition.y * 0.01f)) * bakedMovieClip.transform.localScale.y), -5);
        }
    }

    public void CollectCoin(Vector3 position)
    {
        coinParticles.transform.position = position;
        coinParticles.Emit(coinBurst);
    }

    public void CollectBoostCoin(Vector3 position)
    {
        // Every boost system moves to the same point and emits the same burst count.
        for (int i = 0; i < boostCoinParticles.Length; i++)
        {
            boostCoinParticles[i].transform.position = position;
            boostCoinParticles[i].Emit(boostCoinBurst);
        }
    }

    public void CollisionBurst(Vector3 position)
    {
        collisionParticles.transform.position = position;
        collisionParticles.Emit(collisionBurst);
    }

    /// <summary>
    /// This overrides the player's velocity until isPlayerVelocityEmission is set back to true.
    /// </summary>
    public void SetEmissionVelocity(float xVel)
    {
        emissionVelocityX = xVel;
        isPlayerVelocityEmission = false;
    }

    public void SetupMagicParticles()
    {
        // If any of the four systems is unassigned, the baked objects stay null, which also turns
        // off the position tracking in Update.
        if (shimmerParticles == null || shineParticles == null || shimmerHover == null || shineHover == null)
            return;

        shimmerObject = (GAFBakedObject)bakedMovieClip.getObject(bakedMovieClip.partNameToObjectID(shimmerPartName));
        shineObject = (GAFBakedObject)bakedMovieClip.getObject(bakedMovieClip.partNameToObjectID(shinePartName));
        shimmerHoverObject = (GAFBakedObject)bakedMovieClip.getObject(bakedMovieClip.partNameToObjectID(shimmerHoverPartName));
        shineHoverObject = (GAFBakedObject)bakedMovieClip.getObject(bakedMovieClip.partNameToObjectID(shineHoverPartName));
    }

    public void PlayMagicParticles()
    {
        // Does nothing unless all four magic systems are assigned.
        if (shimmerParticles == null || shineParticles == null || shimmerHover == null || shineHover == null)
            return;

        shimmerParticles.Play();
        shineParticles.Play();
        shimmerHover.Play();
        shineHover.Play();
    }

    public void StopMagicParticles()
    {
        if (shimmerParticles == null || shineParticles == null || shimmerHover == null || shineHover == null)
            return;

        shimmerParticles.Stop();
        shineParticles.Stop();
        shimmerHover.Stop();
        shineHover.Stop();
    }
}
