/*
 * Moves the player sideways at a capped speed while a damped spring pulls its height toward a
 * target set by touch input, tilting it with vertical speed and keeping it within level bounds.
 * Update integrates velocity unless an event switches that off, and layers a two-phase speed boost
 * and angle-driven changes to the speed caps on top. Collisions cancel any boost, launch a timed
 * bounce-back along the contact normal and play rate-limited animation, particle and audio
 * reactions. Awake must run before Start, because Start derives the height bounds from the camera
 * that Awake caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Half-width of the window around the initial speed caps inside which a cap is snapped back
    /// exactly instead of eased.
    /// </summary>
    protected const float VELOCITY_EPSILON = 0.1f;
    
    /// <summary>
    /// Speed given to the bounce-back velocity along the contact normal.
    /// </summary>
    private const float BOUNCE_MAGNITUDE = 5f;

    /// <summary>
    /// Counted collisions must exceed this before the sequential audio response plays, so the fifth
    /// collision in a chain triggers it.
    /// </summary>
    private const int NUM_SEQUENTIAL_COLLISIONS_BEFORE_AUDIO_PROMPT = 4;
    /// <summary>
    /// Seconds a chain of collisions stays alive; each counted collision restarts it.
    /// </summary>
    private const float SEQUENTIAL_COLLISIONS_TIMEOUT = 5f;

    private const float COLLISION_AESTHETIC_REACTION_TIMEOUT = 3.5f; // Time before we allow the player to respond again

    private const float COIN_COLLECT_VO_TIMEOUT = 7.5f;

    public float maxXVelocity = 12f;
    public float maxYVelocity = 15f;
    public float accelerationX = 5f;
    public float accelerationY = 5f;

    public float maxRotation = 25f;

    public float climbAngleVelocityMod = 0.1f;
    public float fallAngleVelocityMod = 0.1f;

    /// <summary>
    /// Fractions of level height kept clear: x is trimmed from the bottom and y from the top when
    /// Start builds levelBounds.
    /// </summary>
    public Vector2 boundsPercentage = new Vector2(0.1f, 0.2f);

    /// <summary>
    /// Peak multiplier on horizontal speed, reached at the end of the boost's ramp phase.
    /// </summary>
    public float boostFactor = 2f;
    public float boostAccelerationTime = 0.2333f;
    public float boostFalloffTime = 2.15f;
    protected float boostTimer = 0f;

    [HideInInspector]
    public bool isPlayerControlled = true;
    public bool isSpeedAffectedByHeightChange = true;
    [HideInInspector]
    public bool isTutorialSegment = false;
    public GameObject collisionParticlesPrefab;
    public Animator loopTheLoopAnimator;

    /// <summary>
    /// Rotation in degrees above or below which flight counts as a steep climb or dive for the
    /// speed-cap adjustment.
    /// </summary>
    public float angleVelocityChangeUpperBound = 5f;
    public float angleVelocityChangeLowerBound = -5f;
    /// <summary>
    /// Clamp range for the adjusted caps; the x components bound maxXVelocity and the y components
    /// bound maxYVelocity.
    /// </summary>
    public Vector2 angleMaxVelocityLowerLimit = Vector2.zero;
    public Vector2 angleMaxVelocityUpperLimit = Vector2.one;
    /// <summary>
    /// Rates per unit of height at which climbing lowers the caps and diving raises them.
    /// </summary>
    public Vector2 upVelocityMod = Vector2.one;
    public Vector2 downVelocityMod = Vector2.one;

    /// <summary>
    /// Height the vertical spring pulls toward; input moves it and ClampWithinBounds keeps it
    /// inside levelBounds.
    /// </summary>
    protected float targetYPos;
    protected Camera cachedCamera;
    protected Vector3 velocity;
    /// <summary>
    /// Height where the current steep climb or dive began; distances for the cap adjustment are
    /// measured from here.
    /// </summary>
    protected float heightChangeStartY;
    protected bool isCalcSpeedByHeightChange;

    protected bool initialBoost;
    protected bool isBoosting;
    protected float boostValue = 1f;
    protected bool updatingAngle = true;
    private bool isTakingInput = true;
    private bool isUpdatingVelocity = true;
    private bool canPlayCollisionAestheticReaction = true;

    /// <summary>
    /// Baseline caps copied in Awake; the caps ease back toward these whenever flight is level.
    /// </summary>
    [HideInInspector]
    public float initialMaxXVelocity;
    [HideInInspector]
    public float initialMaxYVelocity;

    protected PlayerAnimController animController;
    protected ParticleController particleController;

    private float currentRotation;
    private bool isBouncingBack;
    /// <summary>
    /// Incremented by each BounceBack so only the newest coroutine clears isBouncingBack.
    /// </summary>
    private int bounceBackCount;
    protected float bounceBackTargetYPos;
    protected Vector3 bounceBackDirection;
    private Vector3 previousPos;
    /// <summary>
    /// Lowest (x) and highest (y) allowed height, set in Start; both are zero before then.
    /// </summary>
    private Vector2 levelBounds;

    private int numOfSequentialCollisions = 0;
    private float sequentialCollisionsTimer = 0f;
    private bool isSequentialCollisionsTimerActive = false;

    /// <summary>
    /// Found by name in Awake; voice lines are only started while neither channel is playing.
    /// </summary>
    private AudioSource shimmerChannel;
    private AudioSource shineChannel;
    
    #endregion

    #region Properties

    public float CurrentRotation { get { return currentRotation; } }

    public Vector2 Velocity
    {
        get
        {
            return velocity;
        }
        set
        {
            // The setter drops any depth so movement stays in the z = 0 plane.
            velocity = new Vector3(value.x, value.y, 0);
        }
    }

    /// <summary>
    /// Only consulted while velocity updates are off, where it decides whether tilt follows the
    /// frame's vertical movement.
    /// </summary>
    public bool isUpdatingAngle
    {
        get
        {
            return updatingAngle;
        }
        set
        {
            updatingAngle = value;
        }
    }

    #endregion

    #region Methods

    protected void Awake()
    {
        particleController = FindObjectOfType<ParticleController>();
        cachedCamera = Camera.main;
        targetYPos = this.transform.position.y;
        previousPos = this.transform.position;
        velocity = Vector3.zero;
        // The starting caps become the baseline that the angle-driven adjustment relaxes toward.
        this.initialMaxXVelocity = this.maxXVelocity;
        this.initialMaxYVelocity = this.maxYVelocity;
        this.isTutorialSegment = GameSceneController.isTutorial;

        // Both named objects must exist and carry an AudioSource, otherwise a
        // NullReferenceException is thrown here.
        this.shimmerChannel = GameObject.Find("Shimmer01").GetComponent<AudioSource>();
        this.shineChannel = GameObject.Find("Shine01").GetComponent<AudioSource>();

    }

    public void Start()
    {
        var gameCamController = cachedCamera.GetComponent<GameCameraController>();
        // Example: a level height of 100 with the default percentages gives bounds from 10 to 80.
        levelBounds = new Vector2(gameCamController.levelHeight * boundsPercentage.x, gameCamController.levelHeight - (gameCamController.levelHeight * boundsPercentage.y));

        // Each path's handler unsubscribes itself in OnAllCoinsInPathCollected, so each path
        // reports only once.
        OrbPath[] coinPaths = FindObjectsOfType<OrbPath>();
        foreach (OrbPath coinPath in coinPaths)
        {
            coinPath.AllOrbsCollectedEvent += OnAllCoinsInPathCollected;
        }

    }

    protected void Update()
    {
        // Before doing anything, handle the sequential-collision timer.
        // This timer has to work even if the player is currently colliding
        // against an object -- so we want it to be handled as early on
        // in the game loop as possible.
        if (isSequentialCollisionsTimerActive)
        {
            UpdateSequentialCollisionsTimer();
        }

        // Update velocity and position
        if (isUpdatingVelocity)
        {
            if (isBouncingBack)
            {
                // Vector3.Angle is unsigned, so this measures how far the bounce points away from
                // horizontal on its own side.
                float angle = Vector3.Angle((bounceBackDirection.x > 0) ? Vector3.right : Vector3.left, bounceBackDirection);
                // For a bounce steeper than 45 degrees the target is moved to the current height,
                // so the spring does not pull against the bounce.
                if (angle > 45f || angle < -45f) { 
                    this.targetYPos = this.transform.position.y; 
                }
            }

            // Signed gap to the target; a positive value means the target is above.
            float distance = this.targetYPos - this.transform.position.y;
            // Velocity moving away from the target is damped harder, by 0.85 per frame against
            // 0.9; for example, target 10, y 8 and vy -2 give vy -1.7.
            if (distance < 0 && this.velocity.y > 0 || distance > 0 && this.velocity.y < 0)
            {
                this.velocity.y *= 0.85f;
            }
            else
            {
                this.velocity.y *= 0.9f;
            }

            // Spring force is only added while vertical speed is under the cap; for example, a gap
            // of 2 with accelerationY 5 over a 0.02 s frame adds 0.2.
            if ((this.velocity.y >= 0 && this.velocity.y < maxYVelocity) || (this.velocity.y < 0 && this.velocity.y > -maxYVelocity))
            {
                this.velocity.y += distance * accelerationY * Time.deltaTime;
            }

            if (this.velocity.x < maxXVelocity)
            {
                // Horizontal speed ramps up by accelerationX per second until it reaches the cap.
                this.velocity.x += accelerationX * Time.deltaTime;
            }

            // Clamping happens before the boost, so the boost can carry this frame's horizontal
            // speed above maxXVelocity; the next frame's clamp brings it back before boosting
            // again.
            this.velocity.y = Mathf.Clamp(this.velocity.y, -maxYVelocity, maxYVelocity);
            this.velocity.x = Mathf.Clamp(this.velocity.x, -maxXVelocity, maxXVelocity);

            // The boost runs in two phases: a ramp from 1 to boostFactor over
            // boostAccelerationTime, then a fall back to 1 over boostFalloffTime, with the timer
            // reset between them.
            if (isBoosting && this.velocity.x > 0 )
            {
                if (initialBoost)
                {
                    boostTimer += Time.deltaTime;
                    // Example: boostFactor 2 at 0.1 s into a 0.2333 s ramp gives a multiplier of
                    // about 1.43.
                    boostValue = Mathf.Lerp(1, boostFactor, boostTimer / boostAccelerationTime);
                    if (boostTimer >= boostAccelerationTime)
                    {
                        initialBoost = false;
                        boostTimer = 0f;
                    }
                }
                else
                {
                    boostTimer += Time.deltaTime;
                    boostValue = Mathf.Lerp(boostFactor, 1, boostTimer / boostFalloffTime);
                    if (boostTimer >= boostFalloffTime)
                    {
                        this.isBoosting = false;
                    }
                }

                boostValue = Mathf.Clamp(boostValue, 1, boostFactor);

                // With a cap of 12 and a multiplier of 2, the player moves at 24 units per second
                // this frame.
                this.velocity.x *= boostValue;
            }

            // Position and target are clamped before the move, so this frame's step is applied
            // from a clamped position.
            ClampWithinBounds();

            this.transform.position += velocity * Time.deltaTime;

            // Tilt is proportional to vertical speed; for example, vy 7.5 with a cap of 15 and
            // maxRotation 25 gives 12.5 degrees.
            currentRotation = maxRotation * (velocity.y / maxYVelocity);
            currentRotation = Mathf.Clamp(currentRotation, -maxRotation, maxRotation);
            this.transform.eulerAngles = new Vector3(0f, 0f, this.currentRotation);

            // Runs after the move and rotation, so the new caps take effect from the next frame.
            UpdateMaxSpeedByVerticalDistanceTravelled();
        }
        else
        {
            // Force zero velocity.
            this.velocity = Vector3.zero;


            if (updatingAngle)
            {
                // While events drive the transform, tilt follows the raw change in height since
                // last frame, taken directly as degrees.
                float verticalDelta = this.transform.position.y - previousPos.y;
                currentRotation = verticalDelta;
                currentRotation = Mathf.Clamp(currentRotation, -maxRotation, maxRotation);
                this.transform.eulerAngles = new Vector3(0f, 0f, this.currentRotation);
            }


        }

        // Recorded on both branches so the delta above always spans exactly one frame.
        previousPos = this.transform.position;
    }

    /// <summary>
    /// Changes the speed caps while flight is steep. A climb lowers them and a dive raises them in
    /// proportion to the height covered since the steep stretch began, and level flight relaxes
    /// them back toward the baseline.
    /// </summary>
    private void UpdateMaxSpeedByVerticalDistanceTravelled()
    {
        if (!isSpeedAffectedByHeightChange)
        {
            return;
        }

        if( currentRotation > angleVelocityChangeUpperBound || currentRotation < angleVelocityChangeLowerBound)
        {
            // The start height is recorded only on the first steep frame, so a climb that turns
            // straight into a dive keeps measuring from the same point.
            if( !isCalcSpeedByHeightChange)
            {
                heightChangeStartY = transform.position.y;
            }
            isCalcSpeedByHeightChange = true;
        }
        else
        {
            isCalcSpeedByHeightChange = false;
        }

        if( isCalcSpeedByHeightChange )
        {
            // This distance keeps growing through a long climb or dive, so the change per frame
            // grows with it.
            float verticalDistTravelled = Mathf.Abs(transform.position.y - heightChangeStartY);

            float xScalar = 1f;
            float yScalar = 1f;
            if( currentRotation > angleVelocityChangeUpperBound)
            {
                if (maxXVelocity > initialMaxXVelocity)
                {
                    // A cap still above its baseline during a climb is lowered twice as fast.
                    xScalar = 2f;
                }

                if (maxYVelocity > initialMaxYVelocity)
                {
                    yScalar = 2f;
                }

                // Example: 4 units climbed, upVelocityMod.x 1 and a 0.02 s frame lower
                // maxXVelocity by 0.08.
                maxXVelocity -= verticalDistTravelled * upVelocityMod.x * xScalar * Time.deltaTime;
                maxYVelocity -= verticalDistTravelled * upVelocityMod.y * yScalar * Time.deltaTime;
            }
            else if (currentRotation < angleVelocityChangeLowerBound)
            {
                if (maxXVelocity < initialMaxXVelocity)
                {
                    // A cap still below its baseline during a dive is raised twice as fast.
                    xScalar = 2f;
                }

                if (maxYVelocity < initialMaxYVelocity)
                {
                    yScalar = 2f;
                }

                maxXVelocity += verticalDistTravelled * downVelocityMod.x * xScalar * Time.deltaTime;
                maxYVelocity += verticalDistTravelled * downVelocityMod.y * yScalar * Time.deltaTime;
            }

            maxXVelocity = Mathf.Clamp(maxXVelocity, angleMaxVelocityLowerLimit.x, angleMaxVelocityUpperLimit.x);
            maxYVelocity = Mathf.Clamp(maxYVelocity, angleMaxVelocityLowerLimit.y, angleMaxVelocityUpperLimit.y);

        }
        else
        {
            // Within VELOCITY_EPSILON of the baseline the cap snaps to it exactly.
            if (maxXVelocity > initialMaxXVelocity - VELOCITY_EPSILON && maxXVelocity < initialMaxXVelocity + VELOCITY_EPSILON)
            {
                maxXVelocity = initialMaxXVelocity;
            }
            else
            {
                // Otherwise the gap closes at about 99.9 percent per second; for example, a cap of
                // 14 against a baseline of 12 over 0.02 s becomes about 13.96.
                maxXVelocity += (-(maxXVelocity - initialMaxXVelocity) * 0.999f) * Time.deltaTime;
            }

            if (maxYVelocity > initialMaxYVelocity - VELOCITY_EPSILON && maxYVelocity < initialMaxYVelocity + VELOCITY_EPSILON)
            {
                maxYVelocity = initialMaxYVelocity;
            }
            else
            {
                maxYVelocity += (-(maxYVelocity - initialMaxYVelocity) * 0.999f) * Time.deltaTime;
            }

        }

       
    }

    /// <summary>
    /// Keeps both the player's height and its target inside levelBounds; input can push the target
    /// outside between frames, and it is pulled back here.
    /// </summary>
    private void ClampWithinBounds()
    {
        Vector3 pos = transform.position;
        pos.y = Mathf.Clamp(pos.y, levelBounds.x, levelBounds.y);
        targetYPos = Mathf.Clamp(targetYPos, levelBounds.x, levelBounds.y);
        transform.position = pos;
    }

    /// <summary>
    /// Restarts the boost from its ramp phase even if one is already running, and always plays the
    /// boost sound.
    /// </summary>
    public void GiveBoost()
    {
        boostValue = 1f;
        initialBoost = true;
        isBoosting = true;
        boostTimer = 0f;

        AudioManager.Play("boost_sfx", 1, new object[0]);

        if (!isTutorialSegment)
        {
            if (!shimmerChannel.isPlaying && !shineChannel.isPlaying)
            {
                // Range with integer arguments excludes the upper value, so each of these choices
                // is a 50 percent split.
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    AudioManager.Play("boost_coin_group", 1, new object[0]);
                }
                else
                {
                    string petName = string.Empty;
                    if (UnityEngine.Random.Range(0, 10) < 5)
                    {
                        petName = "tala";
                    }
                    else
                    {
                        petName = "nahal";
                    }

                    // The TimedAction's callback plays the chosen name's own group a further 0.1 s
                    // later through Utility.PerformAction.
                    AudioManager.Play("generic_animal_group", 1, petName, true, new TimedAction(() =>
                                                                                                                       {
                                                                                                                           Utility.PerformAction(this, 0.1f, () =>
                                                                                                                           {
                                                                                                                                AudioManager.Play(petName + "_group", 1, new object[0]);
                                                                                                                           }, string.Empty);
                                                                                                                       }, 1f));
                }
            }
        }
    }

    /// <summary>
    /// Stops the boost at once; boostTimer is left as it is because GiveBoost resets it.
    /// </summary>
    public void RemoveBoost()
    {
        boostValue = 1f;
        initialBoost = false;
        isBoosting = false;
    }

    /// <summary>
    /// While an event is active, Update zeroes velocity and only updates tilt.
    /// </summary>
    public void SetEventActive(bool eventActive)
    {
        isUpdatingVelocity = !eventActive;
    }

    public void OnEventStart(LandingEventType type)
    {
    }

    /// <summary>
    /// Retargets to the current height so the spring does not pull the player back to where it was
    /// before the event.
    /// </summary>
    public void OnEventComplete(LandingEventType type)
    {
        targetYPos = this.transform.position.y;
    }

    /// <summary>
    /// Blocks MoveTargetHeight only; SetTargetHeight still works.
    /// </summary>
    public void OnEndOfLevel()
    {
        isTakingInput = false;
    }

    public void OnCoinCollected()
    {
    }

    public void OnAllCoinsInPathCollected(OrbPath sender)
    {
        sender.AllOrbsCollectedEvent -= OnAllCoinsInPathCollected;
    }

    /// <summary>
    /// Unlike MoveTargetHeight this clamps at once, so it relies on Start having set levelBounds.
    /// </summary>
    public void SetTargetHeight(float height)
    {
        targetYPos = Mathf.Clamp(height, levelBounds.x, levelBounds.y);
    }

    /// <summary>
    /// The target is left unclamped here; ClampWithinBounds handles it on the next
    /// velocity-updating frame.
    /// </summary>
    public void MoveTargetHeight(float moveAmount)
    {
        if (isTakingInput) { targetYPos += moveAmount;  }
    }

    /// <summary>
    /// The cosmetic reaction is limited to once every COLLISION_AESTHETIC_REACTION_TIMEOUT seconds,
    /// but boost removal and bounce-back run on every call.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (canPlayCollisionAestheticReaction)
        {
            // Skips the collide animation while a bounce is already in progress.
            if (!isBouncingBack)
            {
                PlayerAnimController.Instance.PlayCollide(() =>
                {
                    PlayerAnimController.Instance.PlayAngleBlend();
                });
            }

            // Don't forget to do all that extra aesthetic stuff.
            this.numOfSequentialCollisions += 1;
            this.sequentialCollisionsTimer = SEQUENTIAL_COLLISIONS_TIMEOUT;
            this.isSequentialCollisionsTimerActive = true;

            if (!isTutorialSegment)
            {
                // The counter advances even when audio is skipped because a channel is busy, so
                // the prompt can fire later on a higher count.
                if (!this.shimmerChannel.isPlaying && !this.shineChannel.isPlaying)
                {
                    // Example: five counted collisions, each within five seconds of the last, play
                    // the sequential response and reset the chain.
                    if (this.numOfSequentialCollisions > NUM_SEQUENTIAL_COLLISIONS_BEFORE_AUDIO_PROMPT)
                    {
                        AudioManager.Play("collision_sequential_response", 1, new object[0]);
                        ResetSequentialCollisionCounter();
                    }
                    else
                    {
                        AudioManager.Play("collision_response_group");
                    }
                }

                AudioManager.Play("impact_sfx_group");
            }

            // Both the particles and the bounce direction use only the first contact.
            particleController.CollisionBurst(coll.contacts[0].point);

            canPlayCollisionAestheticReaction = false;
            Utility.PerformAction(this, COLLISION_AESTHETIC_REACTION_TIMEOUT, () =>
            {
                canPlayCollisionAestheticReaction = true;
            }, string.Empty);
        }

        // Remove any in-progress boost.
        RemoveBoost();

        bounceBackTargetYPos = targetYPos;

        // Calculate the direction of the bounce-back using the direction of the collision.
        Vector2 collNormal = coll.contacts[0].normal;
        Vector3 bounceDir = new Vector3(collNormal.x, coll.contacts[0].normal.y, 0f);
        // Stored for Update, which checks how steep the bounce is.
        bounceBackDirection = bounceDir.normalized;

        // Scale it to get some juice.
        Vector3 bounceForce = bounceDir.normalized * BOUNCE_MAGNITUDE;

        // Launch a co-routine to reset movement and targetYPos.
        StartCoroutine(BounceBack(bounceForce, 0.5f));
    }

    /// <summary>
    /// Repeats the full collision response on each physics step of sustained contact once the
    /// previous bounce has ended, so the player keeps being pushed off.
    /// </summary>
    public void OnCollisionStay2D(Collision2D coll)
    {
        if (!isBouncingBack)
        {
            OnCollisionEnter2D(coll);
        }
    }

    /// <summary>
    /// Sets velocity straight to the bounce force; Update's spring and damping then act on it while
    /// the flag is held for about time seconds.
    /// </summary>
    public IEnumerator BounceBack(Vector3 bounceForce, float time)
    {
        velocity = bounceForce;
        isBouncingBack = true;
        int bounce = ++bounceBackCount;
        // Counts down by frame time and yields once per frame.
        for (float timer = time; timer > 0; timer -= Time.deltaTime)
        {
            yield return new WaitForEndOfFrame();
        }
        // A later bounce keeps the flag until its own time is up.
        if (bounce == bounceBackCount)
            isBouncingBack = false;
    }

    /// <summary>
    /// Called from Update only while the chain is active; reaching zero ends the chain.
    /// </summary>
    protected void UpdateSequentialCollisionsTimer()
    {
        this.sequentialCollisionsTimer -= Time.deltaTime;
        if (this.sequentialCollisionsTimer <= 0f)
        {
            ResetSequentialCollisionCounter();
        }
    }

    protected void ResetSequentialCollisionCounter()
    {
        this.numOfSequentialCollisions = 0;
        this.isSequentialCollisionsTimerActive = false;
    }

    /// <summary>
    /// Keys B, C and E make all segments visible and then place the player ahead of a blockage, the
    /// nearest chest ahead, or the level end.
    /// </summary>
    protected void MoveToLevelFeatureDEBUG()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            var gen = FindObjectOfType<LevelGenerator>();
            gen.ShowAllSegements();
            var blockage = FindObjectOfType<BlockageEvent>();
            this.transform.position = blockage.gameObject.transform.position + new Vector3(-50f, 0f, 0f);
            this.targetYPos = blockage.gameObject.transform.position.y;
            gen.UpdateActiveSegments();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            var gen = FindObjectOfType<LevelGenerator>();
            gen.ShowAllSegements();
            var chests = FindObjectsOfType<ChestEvent>();
            // Only chests further along in x are considered; if there are none, the first chest
            // found is used.
            ChestEvent closestChest = chests[0];
            float closestMag = float.MaxValue;
            float dist = float.MaxValue;
            for (int i = 0; i < chests.Length; ++i)
            {
                if (chests[i].transform.position.x > this.transform.position.x)
                {
                    dist = (this.transform.position - chests[i].transform.position).magnitude;
                    if (dist < closestMag)
                    {
                        closestMag = dist;
                        closestChest = chests[i];
                    }
                }
            }
            this.transform.position = closestChest.transform.position + new Vector3(-20f, 0f, 0f);
            this.targetYPos = closestChest.transform.position.y;
            // Past the transition x the parallax switches from exterior to interior layers.
            if (this.transform.position.x > LevelSetupData.instance.transition)
            {
                FindObjectOfType<ParallaxController>().SetExteriorEnabled(false);
                FindObjectOfType<ParallaxController>().SetInteriorEnabled(true);
            }

            gen.UpdateActiveSegments();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            var gen = FindObjectOfType<LevelGenerator>();
            gen.ShowAllSegements();
            var eol = FindObjectOfType<EndOfLevel>();
            this.transform.position = eol.gameObject.transform.position + new Vector3(-100f, 0f, 0f);
            this.targetYPos = this.transform.position.y;
            if (this.transform.position.x > LevelSetupData.instance.transition)
            {
                FindObjectOfType<ParallaxController>().SetExteriorEnabled(false);
                FindObjectOfType<ParallaxController>().SetInteriorEnabled(true);
            }
            gen.ShowAllSegements();
        }
    }

    /// <summary>
    /// Both of these forward to the ParticleController found in Awake.
    /// </summary>
    public void PlayMagicParticles()
    {
        particleController.PlayMagicParticles();
    }

    public void StopMagicParticles()
    {
        particleController.StopMagicParticles();
    }

    #endregion
}
