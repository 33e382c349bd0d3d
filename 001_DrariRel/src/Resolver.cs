/*
 * Moves a 2D body by writing its transform position directly instead of leaving it to the physics
 * engine. Each Physics step clamps the velocity, turns it into this step's movement, and lets one
 * of several probe layouts trim that movement with raycasts. Every probe that hits goes through
 * ResolvePenetration, which cuts the movement back to the surface and passes a ColInfo to
 * OnCollision. OnCollision sets the grounded and walled state, bends vel, fires the events and
 * collects the push of moving Solids. Physics then adds that push, may put a resting grounded body
 * to sleep, applies gravity scaled by weight and advances raycaststep. Contact state is rebuilt
 * during each step, so it is only meaningful after Physics has run.
 */
using UnityEngine;

[SelectionBase]
public class Resolver : MonoBehaviour
{
    //all kinds of publically changable stuff. Terminal velocity makes the actor stop wanting to go faster when reaching the desired veolicity
    float terminalVelocity = 26f;
    /// <summary>
    /// Speed cap used by Physics. A velocity longer than this is scaled down to it before it
    /// becomes movement, and in water the cap is 80% of this value. The stored vel itself is never
    /// clamped.
    /// </summary>
    public float TERMINALVELOCITY { get { return terminalVelocity; } set { terminalVelocity = value; } }

    /// <summary>
    /// Probe extents: x is WIDTH and y is HEIGHT. The simple layout uses only WIDTH in every
    /// direction. The megaman and long-legged layouts use HEIGHT for the downward probes, and
    /// megaman also uses it for the upward ones.
    /// </summary>
    public Vector2 size = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Its negation is the up axis for every layout, and when it is shorter than 0.1 the layouts
    /// use the direction of ROT instead. Physics adds gravity * weight per second, so with the
    /// default down vector and weight 55 a body gains 55 units/s of downward speed each second out
    /// of water and 5.5 in water.
    /// </summary>
    public Vector2 gravity = Vector2.down;
    public float weight = 55f;  
    /// <summary>
    /// Used by OnCollision when vel points into a surface. Simple and ballLike bodies keep (1 -
    /// friction) of the tangential velocity. Megaman and long-legged bodies lose friction times the
    /// tangential part, but only on ground contacts.
    /// </summary>
    public float friction = 0.3f;

    /// <summary>
    /// Draws probes and contacts with Debug.DrawRay. Probe rays are yellow. The penetration cut is
    /// blue, and contact normals are red for every contact, green for ground and yellow for walls;
    /// these last 1 second.
    /// </summary>
    public bool debugLines;

    //Events for me to expand upon later, ya that easy
    public delegate void ResEvent(ColInfo info);
    /// <summary>
    /// Describes one counted probe hit: the hit GameObject, hit point, probe vector, surface normal
    /// and the amount cut from the movement. The constructor takes the three flags in the order
    /// ground, inline, platform, which differs from the field order.
    /// </summary>
    public struct ColInfo { public GameObject gameObject; public Vector2 pos; public Vector2 direction; public Vector2 normal; public Vector2 penetration; public bool inline; public bool platform; public bool ground; public ColInfo(GameObject gameObject, Vector2 pos, Vector2 direction, Vector2 normal, Vector2 penetration, bool ground, bool inline, bool platform) { this.gameObject = gameObject; this.pos = pos; this.direction = direction; this.normal = normal; this.penetration = penetration; this.ground = ground; this.inline = inline; this.platform = platform; } }

    //further public info
    public ResEvent onCollision;
    /// <summary>
    /// Fired from OnCollision on a wall contact only while walled is still false. walled is cleared
    /// at the start of every Physics step, so this can fire once in each step that touches a wall.
    /// </summary>
    public ResEvent onWallEnter;
    /// <summary>
    /// Invoked from FixedUpdate when the body is grounded after more than 0.15 seconds of airtime.
    /// </summary>
    public Agent.Happening onGrounded;
    /// <summary>
    /// Layers that every layout's broad-phase overlap and main probes treat as solid.
    /// </summary>
    public LayerMask solidLayer;
    /// <summary>
    /// Probed by the extra downward platform rays, and together with solidLayer by singleRay and
    /// TouchingSomething. Hits on objects tagged "Platform" are filtered further in
    /// ResolvePenetration.
    /// </summary>
    public LayerMask platformLayer;
    /// <summary>
    /// Scales the mirrored normal velocity for simple and ballLike bodies in OnCollision. At 0 the
    /// normal part of vel is dropped entirely on impact.
    /// </summary>
    public float bounciness = 0;

    //what it says on the tin! use POS though
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    //What Z rotation the collider has. This does not affect how the collider is drawn, so you need to modify all of that yourself.
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }

    //IsMoving checks if the Resolver is being told to move by code in this frame. TRUE/FALSE
    protected bool IsMoving;

    //GROUNDED and WALLED checks collision in the last frame of physics
    bool grounded;
    /// <summary>
    /// Cleared at the start of every Physics step. OnCollision sets it when a hit normal is within
    /// 45 degrees of -gravity and the body is not in water. FixedUpdate reads it after Physics to
    /// reset airtime.
    /// </summary>
    public bool GROUNDED { get { return grounded; } set { grounded = value; } }
    bool walled;
    /// <summary>
    /// Set by OnCollision when a hit normal is within 45 degrees of either side axis and within 95
    /// degrees of up.
    /// </summary>
    public bool WALLED { get { return walled; } set { walled = value; } }
    /// <summary>
    /// Gives a short grace window: airtime resets only while grounded, so this stays true for 0.075
    /// seconds after leaving the ground.
    /// </summary>
    public bool CANJUMP { get { return airtime < 0.075f; } }
    /// <summary>
    /// Shared broad-phase buffer, created with 8 slots on first use. Colliders past the eighth are
    /// not seen when choosing which probes to cast.
    /// </summary>
    Collider2D[] hits;

    //the dot product of these should always be zero with the velocity, and the direct thingy of them should always be 1
    //unless you set the gravity somewhere else, i guess
    Vector2 groundnormal;
    /// <summary>
    /// Normal of the last ground contact. It is not cleared along with grounded, so it keeps its
    /// last value while airborne.
    /// </summary>
    public Vector2 GROUNDNORMAL { get { return groundnormal; } }
    Vector2 wallnormal;
    /// <summary>
    /// Normal of the last wall contact, also kept after walled clears.
    /// </summary>
    public Vector2 WALLNORMAL { get { return wallnormal; } }

    //DEAD makes the resolver not take any collisions, and just ignore by colliders
    Vector2 vel;
    bool dead;
    /// <summary>
    /// While true, FixedUpdate moves the body by vel with no probes, gravity or sleep.
    /// </summary>
    public bool DEAD { get { return dead; } set { dead = value; } }
    /// <summary>
    /// Seconds since the last grounded FixedUpdate. It drives onGrounded, CANJUMP and the megaman
    /// platform check.
    /// </summary>
    float airtime;

    /// <summary>
    /// While set, platform rays are skipped, Platform-tagged hits are ignored, and a sleeping body
    /// keeps running Physics.
    /// </summary>
    bool passThroughPlatforms;
    bool standingOnPlatform;
    /// <summary>
    /// Counts the first three Physics steps, during which the body cannot fall asleep.
    /// </summary>
    int framesAlive;

    /// <summary>
    /// True when vel has a component along gravity. It gates the platform rays so they only catch a
    /// body moving with gravity.
    /// </summary>
    public bool ISFALLING { get { return Vector2.Dot(VEL, gravity) > 0; } }

    //-------------------------

    private void Awake()
    {
        // Subclasses hook Awake and Start through InAwake and InStart, which are empty here.
        InAwake();
    }

    private void Start()
    {
        InStart();
    }

    protected virtual void InAwake()
    {
    }

    protected virtual void InStart()
    {
    }

    private void Update()
    {
        CheckIfInWater();
    }

    bool inwater;
    public bool InWATER { get { return inwater; } }
    public bool customWaterBehaviour;
    [HideInInspector]
    public Color waterColor;

    /// <summary>
    /// Tests only the body's center point against God.WATERMASK, once per rendered frame. While
    /// inside, vel is multiplied by 0.98 on each call, and waterColor copies the water's
    /// SpriteRenderer color if it has one. Frozen bodies and those with customWaterBehaviour skip
    /// the check, so inwater keeps its last value.
    /// </summary>
    public void CheckIfInWater()
    {
        if (FREEZE || customWaterBehaviour) return;
        Collider2D col = Physics2D.OverlapPoint(POS, God.WATERMASK);
        inwater = col != null;

        if (inwater)
        {
            vel *= 0.98f;
            SpriteRenderer rend = col.gameObject.GetComponent<SpriteRenderer>();
            if (rend != null) waterColor = rend.color;
        }
    }

    /// <summary>
    /// Assigning any non-zero velocity wakes a sleeping body. Writing the field vel directly, as
    /// the collision code does, does not.
    /// </summary>
    public Vector2 VEL { get { return vel; } set { if (sleeping && value.magnitude > 0) sleeping = false; vel = value; } }

    public bool IS_MOVING {
        get => IsMoving;
        set => IsMoving = value;
    }

    /// <summary>
    /// Set by Physics for a grounded body at rest. While true, Physics returns at once unless
    /// platforms are passed through, so the body neither moves nor probes until woken.
    /// </summary>
    public bool sleeping;
    public bool neverSleeps;

    /// <summary>
    /// Only simple and singleRay bodies step Physics from here; other types run no Physics in this
    /// method. The airtime bookkeeping below runs for every type and reads the grounded flag this
    /// step produced.
    /// </summary>
    private void FixedUpdate()
    {
        if (DEAD)
        {
            POS += vel * Time.deltaTime;
        }
        else if (collisionType == CollisionType.simple || collisionType == CollisionType.singleRay)
        {
            Physics();
        }

        if (GROUNDED)
        {
            // Zeroing airtime in the same step means a landing fires onGrounded once.
            if (airtime > 0.15f && onGrounded != null)
                onGrounded();
            airtime = 0;
            return;
        }

        airtime += Time.deltaTime;
    }

    /// <summary>
    /// OnCollision adds to this for each hit on a Solid whose MOVING is set. Physics consumes and
    /// clears it after the probes.
    /// </summary>
    int movingSolidHits;
    Vector2 movingSolidDir;

    /// <summary>
    /// Gravity is added to vel after the position update, so it first affects movement on the next
    /// step.
    /// </summary>
    public virtual void Physics()
    {
        if (collisionType == CollisionType.disabled) return;

        if (sleeping && !PASSTHROUGHPLATFORMS) return;

        Vector2 movement = vel;
        // Example: with terminal velocity 26 and vel (0,-30) out of water, movement has length 26
        // along vel before the deltaTime scaling. In water the cap is 20.8.
        float maxSpeed = terminalVelocity * (InWATER ? 0.8f : 1f);
        if (movement.magnitude > maxSpeed) movement = movement.normalized * maxSpeed;
        movement *= Time.deltaTime;

        // Contact state is rebuilt from scratch by the probes below.
        standingOnPlatform = false;
        grounded = false;
        walled = false;

        // A body with any velocity resets raycaststep to -1, so every probe runs this step. A body
        // at rest steps raycaststep at the end of each step, so it runs one probe index per step
        // instead of all of them.
        if (vel.sqrMagnitude > 0) raycaststep = -1;

        // ballLike shares the simple probe layout, and OnCollision treats both alike. ghost has no
        // layout, so a ghost body moves and falls without probes; disabled already returned above.
        if (collisionType == CollisionType.simple) SimpleCollisions(ref movement);
        if (collisionType == CollisionType.ballLike) SimpleCollisions(ref movement);
        if (collisionType == CollisionType.megamanLike) MegamanCollisions(ref movement);
        if (collisionType == CollisionType.longlegged) LongLegs(ref movement);
        if (collisionType == CollisionType.singleRay) SingleRayCollisions(ref movement);

        // Each moving Solid touched during the pass adds its VEL. The sum is averaged here, e.g.
        // two solids moving at (2,0) and (4,0) give (3,0), and that is added as carry for this
        // step only. A carried body does not sleep.
        int solidHits = movingSolidHits;
        if (movingSolidHits > 0)
        {
            Vector2 solidVelocity = movingSolidDir * (1f / movingSolidHits);
            movement += solidVelocity * Time.deltaTime;
            movingSolidHits = 0;
            movingSolidDir = Vector2.zero;
        }

        // After the first three steps, a grounded body with no Solid carry and speed under 0.001
        // sleeps. vel is zeroed, and this step's movement and gravity are skipped.
        if (framesAlive < 3)
        {
            framesAlive++;
        }
        else if (!neverSleeps && grounded && solidHits == 0 && vel.magnitude < 0.001f)
        {
            sleeping = true;
            vel = Vector2.zero;
            return;
        }

        // While frozen, movement and gravity are skipped, but the probes above still ran and may
        // have changed vel. The freeze timer counts down only here, so it does not advance in
        // steps where Physics returns early or is not called.
        if (!FREEZE)
        {
            POS += movement;
            if (!InWATER) vel += gravity * (weight * Time.deltaTime);
            else vel += gravity * (0.1f * weight * Time.deltaTime);
        }
        else
        {
            freezeTimer -= Time.deltaTime;
        }

        // Wraps after the last probe index, so a body at rest keeps cycling through the probes.
        raycaststep = (raycaststep + 1) % 10;
    }

    /// <summary>
    /// -1 means every probe runs; 0 to 9 picks the single probe index run this step. It starts at
    /// 0, so a new body at rest runs probe 0 on its first step.
    /// </summary>
    int raycaststep;

    //Returns true or false indicating if something is above you
    public bool TouchingSomething(Vector2 offset, Vector2 dir)
    {
        // Casts a ray of length dir.magnitude on the solid and platform layers, with no
        // Platform-tag filtering, so a platform counts from any side.
        RaycastHit2D hit = Physics2D.Raycast(POS + offset, dir, dir.magnitude, solidLayer + platformLayer);
        if (debugLines)
        {
            Debug.DrawRay(POS + offset, dir, Color.red);
            if (hit.collider) Debug.DrawRay(POS + offset, dir.normalized * hit.distance, Color.green);
        }
        return hit.collider != null;
    }

    //Applies a vertical force
    public void Jump(float force)
    {
        // In water the jump replaces the whole velocity with force along the direction of ROT. On
        // land it keeps the sideways part of vel and adds -gravity * force, e.g. (0,10) for
        // gravity (0,-1) and force 10.
        if (InWATER)
        {
            Vector2 dir = Uhh.VectorFromAngle(ROT);
            VEL = dir * force;
        }
        else
        {
            Vector2 hv = Uhh.Project(vel, Uhh.Perp(gravity));
            Vector2 gd = -gravity;
            VEL = (gd * force) + hv;
        }
        // Clears sleeping even when force is 0, which the VEL setter would not do.
        sleeping = false;
        grounded = false;
    }

    float freezeTimer;

    public bool FREEZE { get { return freezeTimer > 0; } }
    /// <summary>
    /// Overwrites rather than adds, e.g. Freeze(0.2) followed by Freeze() leaves 0.05 seconds.
    /// </summary>
    public void Freeze(float length = 0.05f)
    {
        freezeTimer = length;
    }

    /// <summary>
    /// Gap kept between a probe's reach and a hit surface. ResolvePenetration adds it to each ray
    /// and subtracts it from the hit distance.
    /// </summary>
    const float SKINWIDTH = 0.0025f;

    //The heart and soul of the resolver. This is what actually moves the Resolver around with the help of Input and the Physicsupdate method
    //this function checks for rays, normals and reacts accordingly.

    #region Collision System

    //  COLLISIONS -------------------------------

    //i divide the whole procedure into 8 smaller parts, leading to the most stable and reliable outcomes, wether
    //the collider collided diagonally across a full segment, or on a 2 pixel margin.

    public void SetColType(CollisionType ct)
    {
        // Sets both the current and the default type, so ResetCollisionType and DISABLED = false
        // return to it.
        collisionType = ct;
        defaultColType = ct;
    }

    //The first one us used by physics class instances like Boxes and stickers
    public enum CollisionType { simple, ballLike, megamanLike, longlegged, disabled, ghost, singleRay }
    public CollisionType collisionType;
    public CollisionType defaultColType;
    public bool forceCompleteRaycasting;

    protected int lookdir = 1; //simple left or right direction
    private void SingleRayCollisions(ref Vector2 movement)
    {
        // One ray of length WIDTH along the velocity direction, on the solid and platform layers.
        Vector2 velAdjusted = vel.normalized;
        ResolvePenetration(velAdjusted * WIDTH, Vector2.zero, ref movement, solidLayer + platformLayer);
    }
    private void SimpleCollisions(ref Vector2 movement)
    {
        Vector2 gd = -gravity;
        // Uses the direction of ROT as up when gravity is shorter than 0.1.
        if (gd.magnitude < 0.1f) gd = Uhh.VectorFromAngle(ROT);
        Vector2 hd = Uhh.Perp(-gd);

        // dirMult is -1 whenever there is no positive movement along hd, so the hd-side probe is
        // then cast toward -hd.
        int dirMult = (Vector2.Dot(movement, hd) > 0) ? 1 : -1;

        float maxDist = (WIDTH + WIDTH) * 0.5f;
        bool UP = false, SIDE1 = false, SIDE2 = false, DOWN = false;

        if (hits == null) hits = new Collider2D[8];

        float gdMagnitude = gd.magnitude;

        float margin = gdMagnitude;

        // Radius of the broad-phase circle. With gravity (0,-1) and WIDTH 0.5 both terms give 0.5
        // and maxDist is 0.5, so the radius is 0.6.
        margin = Mathf.Max(gdMagnitude * WIDTH, gdMagnitude * dirMult * WIDTH);
        margin = Mathf.Max(margin, maxDist);
        margin = margin + 0.1f;

        int numHits = Physics2D.OverlapCircleNonAlloc(POS, margin, hits, solidLayer);

        // Classifies by the direction to each collider's transform position, not its nearest
        // point. With unit gravity, a center within 60 degrees of an axis (dot > 0.5) marks that
        // side.
        for (int i = 0; i < numHits; i++)
        {
            Vector2 dir = ((Vector2)hits[i].transform.position - POS).normalized;
            float gdDot = Vector2.Dot(dir, gd);
            float hdDot = Vector2.Dot(dir, hd);

            if (gdDot > 0.5f) UP = true;
            else if (gdDot < -0.5f) DOWN = true;
            if (hdDot > 0.5f) SIDE1 = true;
            else if (hdDot < -0.5f) SIDE2 = true;
        }

        // Each probe runs when raycaststep is -1 or equals its index, and only if the overlap
        // found something on its side. Indices 8 and 9 have no probe in this layout, so a resting
        // simple body probes nothing on those steps.
        if ((raycaststep == -1 || raycaststep == 0) && UP)
            ResolvePenetration(gd * WIDTH, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 1) && SIDE1)
            ResolvePenetration(hd * dirMult * WIDTH, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 2) && SIDE2)
            ResolvePenetration(-hd * dirMult * WIDTH, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 3) && DOWN)
            ResolvePenetration(-gd * WIDTH, Vector2.zero, ref movement, solidLayer);

        // Downward probes offset sideways by 20% of WIDTH catch ground under either edge.
        if ((raycaststep == -1 || raycaststep == 4) && (DOWN || SIDE1))
            ResolvePenetration(-gd * WIDTH, hd * WIDTH * 0.2f, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 5) && (DOWN || SIDE2))
            ResolvePenetration(-gd * WIDTH, hd * WIDTH * -0.2f, ref movement, solidLayer);

        // Diagonal probes of length maxDist toward the upper corners.
        if ((raycaststep == -1 || raycaststep == 6) && (UP || SIDE2))
            ResolvePenetration((gd - hd).normalized * maxDist, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 7) && (UP || SIDE1))
            ResolvePenetration((gd + hd).normalized * maxDist, Vector2.zero, ref movement, solidLayer);

        // Platform rays run only when no solid ground was found this step, the body moves with
        // gravity and platforms are not being passed through. They ignore raycaststep.
        if (!grounded && !PASSTHROUGHPLATFORMS && ISFALLING)
        {
            ResolvePenetration(-gd * WIDTH, Vector2.zero, ref movement, platformLayer);
            ResolvePenetration(-gd * WIDTH, hd * WIDTH * .2f, ref movement, platformLayer);
            ResolvePenetration(-gd * WIDTH, hd * WIDTH * -.2f, ref movement, platformLayer);

            if (grounded) standingOnPlatform = true;
        }
    }

    /// <summary>
    /// Uses the same broad-phase classification as SimpleCollisions. Every qualifying probe is cast
    /// each step, with no raycaststep gating. Side probes are repeated offset 90% of HEIGHT up, and
    /// down probes are repeated offset 90% of WIDTH to each side.
    /// </summary>
    private void MegamanCollisions(ref Vector2 movement)
    {
        Vector2 gd = -gravity;
        if (gd.magnitude < 0.1f) gd = Uhh.VectorFromAngle(ROT);
        Vector2 hd = Uhh.Perp(-gd);
        float horisontalHalf = 0.9f;

        int dirMult = (Vector2.Dot(movement, hd) > 0) ? 1 : -1;

        bool UP = false, SIDE1 = false, SIDE2 = false, DOWN = false;

        if (hits == null) hits = new Collider2D[8];

        float gdMagnitude = gd.magnitude;
        float hdMagnitude = hd.magnitude;

        float margin = Mathf.Max(gdMagnitude * HEIGHT, hdMagnitude * WIDTH);
        margin = Mathf.Max(margin, gdMagnitude * HEIGHT + hdMagnitude * WIDTH * 0.25f);
        // The radius adds 0.5 to the largest probe reach.
        margin = margin + 0.5f;

        int numHits = Physics2D.OverlapCircleNonAlloc(POS, margin, hits, solidLayer);

        for (int i = 0; i < numHits; i++)
        {
            Vector2 dir = ((Vector2)hits[i].transform.position - POS).normalized;
            float gdDot = Vector2.Dot(dir, gd);
            float hdDot = Vector2.Dot(dir, hd);

            if (gdDot > 0.5f) UP = true;
            else if (gdDot < -0.5f) DOWN = true;
            if (hdDot > 0.5f) SIDE1 = true;
            else if (hdDot < -0.5f) SIDE2 = true;
        }

        if (UP) ResolvePenetration(gd * HEIGHT, Vector2.zero, ref movement, solidLayer);

        if (UP || SIDE1)
            ResolvePenetration(gd * HEIGHT + hd * WIDTH * 0.25f, Vector2.zero, ref movement, solidLayer);

        if (UP || SIDE2)
            ResolvePenetration(gd * HEIGHT - hd * WIDTH * 0.25f, Vector2.zero, ref movement, solidLayer);

        if (SIDE1)
            ResolvePenetration(hd * WIDTH, Vector2.zero, ref movement, solidLayer);

        if (SIDE2)
            ResolvePenetration(-hd * WIDTH, Vector2.zero, ref movement, solidLayer);

        if (UP || SIDE1)
            ResolvePenetration(hd * WIDTH, gd * HEIGHT * horisontalHalf, ref movement, solidLayer);

        if (UP || SIDE2)
            ResolvePenetration(-hd * WIDTH, gd * HEIGHT * horisontalHalf, ref movement, solidLayer);

        if (DOWN)
            ResolvePenetration(-gd * HEIGHT, Vector2.zero, ref movement, solidLayer);

        if (DOWN || SIDE1)
            ResolvePenetration(-gd * HEIGHT, dirMult * hd * WIDTH * horisontalHalf, ref movement, solidLayer);

        if (DOWN || SIDE2)
            ResolvePenetration(-gd * HEIGHT, -dirMult * hd * WIDTH * horisontalHalf, ref movement, solidLayer);

        // Unlike the other layouts, platform rays here also run within 0.05 seconds of airtime
        // even when not falling.
        if (!grounded && !PASSTHROUGHPLATFORMS && (airtime < 0.05f || ISFALLING))
        {
            ResolvePenetration(-gd * HEIGHT, Vector2.zero, ref movement, platformLayer);
            ResolvePenetration(-gd * HEIGHT, dirMult * hd * WIDTH * horisontalHalf, ref movement, platformLayer);
            ResolvePenetration(-gd * HEIGHT, -dirMult * hd * WIDTH * horisontalHalf, ref movement, platformLayer);

            if (grounded) standingOnPlatform = true;
        }
    }
    /// <summary>
    /// Upward probes reach legLength (1) instead of HEIGHT, and downward probes reach HEIGHT. The
    /// ten probes match raycaststep 0 to 9 one to one, so a resting body cycles through all of
    /// them.
    /// </summary>
    private void LongLegs(ref Vector2 movement)
    {
        Vector2 gd = -gravity;
        if (gd.magnitude < 0.1f) gd = Uhh.VectorFromAngle(ROT);
        Vector2 hd = Uhh.Perp(-gd);
        float horisontalHalf = 0.9f;
        float legLength = 1f;

        int dirMult = (Vector2.Dot(movement, hd) > 0) ? 1 : -1;

        bool UP = false, SIDE1 = false, SIDE2 = false, DOWN = false;

        if (hits == null) hits = new Collider2D[8];

        float gdMagnitude = gd.magnitude;

        //Might need some more due to the longer feet. Lets see! i did not.
        float margin = Mathf.Max(gdMagnitude * legLength, (gd * legLength + hd * WIDTH * 0.25f).magnitude);
        // With gravity (0,-1) the first term is already 1, so the final radius is at least 1.1.
        margin = Mathf.Max(margin, gdMagnitude * WIDTH);
        margin = Mathf.Max(margin, gdMagnitude * HEIGHT);
        margin = Mathf.Max(margin, (hd * WIDTH + gd * legLength * horisontalHalf).magnitude);
        margin = margin + 0.1f;

        int numHits = Physics2D.OverlapCircleNonAlloc(POS, margin, hits, solidLayer);

        for (int i = 0; i < numHits; i++)
        {
            Vector2 dir = ((Vector2)hits[i].transform.position - POS).normalized;
            float gdDot = Vector2.Dot(dir, gd);
            float hdDot = Vector2.Dot(dir, hd);

            if (gdDot > 0.5f) UP = true;
            else if (gdDot < -0.5f) DOWN = true;
            if (hdDot > 0.5f) SIDE1 = true;
            else if (hdDot < -0.5f) SIDE2 = true;
        }

        if ((raycaststep == -1 || raycaststep == 0) && UP)
            ResolvePenetration(gd * legLength, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 1) && (UP || SIDE1))
            ResolvePenetration(gd * legLength + hd * WIDTH * 0.25f, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 2) && (UP || SIDE2))
            ResolvePenetration(gd * legLength - hd * WIDTH * 0.25f, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 3) && SIDE1)
            ResolvePenetration(hd * WIDTH, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 4) && SIDE2)
            ResolvePenetration(-hd * WIDTH, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 5) && (UP || SIDE1))
            ResolvePenetration(hd * WIDTH, gd * legLength * horisontalHalf, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 6) && (UP || SIDE2))
            ResolvePenetration(-hd * WIDTH, gd * legLength * horisontalHalf, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 7) && DOWN)
            ResolvePenetration(-gd * HEIGHT, Vector2.zero, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 8) && (DOWN || SIDE1))
            ResolvePenetration(-gd * HEIGHT, dirMult * hd * WIDTH * horisontalHalf, ref movement, solidLayer);

        if ((raycaststep == -1 || raycaststep == 9) && (DOWN || SIDE2))
            ResolvePenetration(-gd * HEIGHT, -dirMult * hd * WIDTH * horisontalHalf, ref movement, solidLayer);

        if (!grounded && !PASSTHROUGHPLATFORMS && ISFALLING)
        {
            ResolvePenetration(-gd * HEIGHT, Vector2.zero, ref movement, platformLayer);
            ResolvePenetration(-gd * HEIGHT, dirMult * hd * WIDTH * horisontalHalf, ref movement, platformLayer);
            ResolvePenetration(-gd * HEIGHT, -dirMult * hd * WIDTH * horisontalHalf, ref movement, platformLayer);

            if (grounded) standingOnPlatform = true;
        }
    }

    //This function does the collisions, and resolves them. Penetration bubbles are a thing because we dont care about
    //the non-rigidbody actors penetrating with eachother, since they are not physics obejcts, and should not be able to push eachother either.
    //so collision bubbles!


    //MOVE!
    public virtual void Move(Vector2 dir) { VEL = dir; } //speed instantly

    /// <summary>
    /// Steers only the sideways part of VEL toward dir, blending by a factor
    /// Uhh.CoefficientAdjustment derives from control. The part along gravity is kept unchanged.
    /// </summary>
    public void SetHorisontalDirection(Vector2 dir, float control)
    {
        Vector2 hd = Uhh.Perp(gravity);
        Vector2 horisontalVelocity = Uhh.Project(Vector2.Lerp(VEL, Uhh.Project(dir, hd), Uhh.CoefficientAdjustment(control, 120f)), hd);
        Vector2 verticalVelocity = Uhh.Project(VEL, gravity);
        VEL = horisontalVelocity + verticalVelocity;
    }

    /// <summary>
    /// Casts one probe from POS + offset along dir. The ray reaches |dir| + SKINWIDTH, plus this
    /// step's movement along dir when moving that way. The cut leaves the center |dir| from the hit
    /// along the ray. With no movement the same formula pushes out: dir (0,-0.5) and a hit 0.4 away
    /// give distance 0.5025 and a cut of 0.1 along (0,-1), so movement becomes (0,0.1).
    /// </summary>
    bool ResolvePenetration(Vector2 dir, Vector2 offset, ref Vector2 movement, LayerMask layer)
    {
        bool movingInNormalDir = Vector2.Dot(dir.normalized, movement) > 0;

        Vector2 normDir = dir.normalized;
        float distance = dir.magnitude + SKINWIDTH;
        if (movingInNormalDir)
        {
            distance += Uhh.Project(movement, dir.normalized).magnitude;
        }

        if (debugLines)
            Debug.DrawRay(POS + offset, normDir * distance, Color.yellow);

        RaycastHit2D col = Physics2D.Raycast(POS + offset, normDir, distance, layer);
        if (col.collider)
        {
            // A Platform-tagged hit counts only when platforms are not passed through, when the
            // hit normal dotted with the platform's z-rotation direction exceeds 0.77, and when
            // the hit is no farther than this step's movement length.
            if (col.collider.gameObject.CompareTag("Platform"))
            {
                if (PASSTHROUGHPLATFORMS)
                    return false;
                if (Vector2.Dot(Uhh.VectorFromAngle(col.collider.transform.rotation.eulerAngles.z), col.normal) <= 0.77f)
                    return false;
                if (col.distance > movement.magnitude)
                    return false;
            }

            Vector2 penetration = ((normDir * ((distance) - (col.distance + SKINWIDTH))));
            movement -= penetration;

            if (debugLines) Debug.DrawRay(col.point, penetration, Color.blue, 1);

            // ground means the normal is within 45 degrees of -gravity. inline means the normal
            // opposes the current vel.
            bool ground = AngleLessThan(45, col.normal, -gravity);
            bool inlineWithVelocity = Vector2.Dot(col.normal, vel) < 0;

            OnCollision(new ColInfo(col.collider.gameObject, col.point, (dir), col.normal, penetration, ground, inlineWithVelocity, layer == platformLayer));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares the absolute Mathf.DeltaAngle, in degrees, between the two vectors'
    /// Uhh.AngleFromVector angles against angle.
    /// </summary>
    bool AngleLessThan(float angle, Vector2 v1, Vector2 v2)
    {
        return (Mathf.Abs(Mathf.DeltaAngle(Uhh.AngleFromVector(v1), Uhh.AngleFromVector(v2))) < angle);
    }

    /// <summary>
    /// Runs once per counted hit. Several probes hitting one surface in a step each bend vel again
    /// and each count a moving Solid again.
    /// </summary>
    void OnCollision(ColInfo info)
    {
        if (onCollision != null) onCollision(info);

        if (debugLines)
        {
            Debug.DrawRay(info.pos, info.normal, new Color(1, 0, 0), 1);
        }

        // Ground contacts do not set grounded while in water, so a submerged body cannot fall
        // asleep and keeps accumulating airtime.
        if (info.ground && !inwater)
        {
            if (debugLines)
            {
                Debug.DrawRay(info.pos, info.normal, new Color(0, 1, 0), 1);
            }

            grounded = true;
            groundnormal = info.normal;
        }

        if (AngleLessThan(95, info.normal, -gravity) && (AngleLessThan(45, info.normal, Uhh.Perp(gravity)) || AngleLessThan(45, info.normal, -Uhh.Perp(gravity))))
        {
            if (debugLines)
            {
                Debug.DrawRay(info.pos, info.normal, new Color(1, 1, 0), 1);
            }

            if (!walled && onWallEnter != null) onWallEnter(info);
            walled = true;
            wallnormal = info.normal;
        }

        if (Vector2.Dot(vel, info.normal) < 0) //if the velocity is pointing towards the plane of the normal
        {
            {
                // Example with bounciness 0 and friction 0.3: the normal part is dropped and 70%
                // of the tangential part is kept.
                if (collisionType == CollisionType.simple || collisionType == CollisionType.ballLike)
                {
                    Vector2 tangent = Uhh.Project(vel, Uhh.Perp(info.normal));
                    Vector2 normalVel = Uhh.Project(vel, info.normal);
                    tangent *= (1 - friction);
                    vel = tangent + Uhh.Mirror(normalVel, info.normal) * bounciness;
                }

                // The normal component is removed. On ground, if the normal leans against the
                // horizontal motion (groundDot > 0), up to half the tangential part is removed as
                // well, then friction times what remains.
                if (collisionType == CollisionType.megamanLike || collisionType == CollisionType.longlegged)
                {
                    Vector2 normal = info.normal;
                    Vector2 horisontalVelocity = Uhh.Project(vel, Uhh.Perp(gravity));
                    vel -= Uhh.Project(vel, info.normal);
                    if (info.ground)
                    {
                        float groundDot = Vector2.Dot(-normal, horisontalVelocity.normalized);
                        if (groundDot > 0) vel -= Uhh.Project(vel, Uhh.Perp(info.normal)) * 0.5f * groundDot;
                        if (friction > 0) vel -= Uhh.Project(vel, Uhh.Perp(info.normal)) * friction;
                    }
                }

            }
        }

        // Any hit on a Solid calls its onTouched. If it has MOVING, that object's VEL joins the
        // carry Physics averages, and Touch is called on it.
        Solid solid = info.gameObject.GetComponent<Solid>();
        if (solid != null)
        {
            if (solid.onTouched != null) solid.onTouched(this);
            if (solid.MOVING != null)
            {
                movingSolidHits++;
                movingSolidDir += solid.MOVING.VEL;
                solid.MOVING.Touch();
            }
        }
    }

    public void ResetCollisionType()
    {
        collisionType = defaultColType;
    }
    #endregion

    #region USEFUL FUNCTIONS
    /// <summary>
    /// Setting true switches to disabled. Setting false restores the default from SetColType, not
    /// the type active before.
    /// </summary>
    public bool DISABLED { get { return collisionType == CollisionType.disabled; } set { if (value) collisionType = CollisionType.disabled; else ResetCollisionType(); } }
    /// <summary>
    /// Changes only the current type and leaves defaultColType as it is.
    /// </summary>
    public CollisionType COLTYPE { get { return collisionType; } set { collisionType = value; } }

    public float WIDTH { get { return size.x; } set { size.x = value; } }
    public float HEIGHT { get { return size.y; } set { size.y = value; } }
    public bool PASSTHROUGHPLATFORMS { get { return passThroughPlatforms; } set { passThroughPlatforms = value; } }
    /// <summary>
    /// True when this step's platform rays made ground contact.
    /// </summary>
    public bool STANDINGONPLATFORM { get { return standingOnPlatform; } }


    /// <summary>
    /// A weight under 0.01 counts as weightless. Setting true zeroes weight; setting false leaves
    /// weight as it is.
    /// </summary>
    public bool WEIGHTLESS { get { return weight < 0.01f; } set { if (value) weight = 0; else weight = weight; } }
    /// <summary>
    /// ResolverFloater.Move sets this to 1 or -1 from the sideways velocity.
    /// </summary>
    public int LOOKDIR
    {
        get
        {
            return lookdir;
        }

        set
        {
            lookdir = value;
        }
    }
    #endregion
}
