/*
 * Drives one controllable character. Update reads button presses from a Rewired player.
 * FixedUpdate reads the stick axes, steers the ResolverWalker through normal, dashing or droplet
 * movement, runs physics, agent contacts and animation. LateUpdate draws the droplet outline.
 * Jumps, air jumps and dashes are budgeted by counters that ResetMoves refills on the ground, on
 * walls, in water or when weightless. A hit taken while wearing head gear turns the character into
 * a droplet (the Agent's stunned flag), which later gets back up; a hit without it kills.
 * HandleAnimations picks the "walled" clip that WALLSLIDING reads, so wall state in one physics
 * step comes from the previous step's animation.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariRel;
using Rewired;
using Rewired.ControllerExtensions;

public class Ikk : MonoBehaviour
{
    /// <summary>
    /// Base jump strength. Droplet mode halves it temporarily, and normaljumpheight keeps the value
    /// to restore.
    /// </summary>
    public float jumpheight = 20;
    public float wallPushFriction = 0.4f;
    public float wallIdleFriction = 0.2f;
    /// <summary>
    /// Number of extra jumps allowed in the air before ResetMoves runs again; airJumpCounter counts
    /// the ones used.
    /// </summary>
    public int airJumps = 1;
    public float dashSpeed = 30;
    public float dashLength = 0.3f;
    /// <summary>
    /// Number of dashes allowed before ResetMoves runs again; dashCounter counts the ones used.
    /// </summary>
    public int dashes = 1;
    public float ammoMod = 1;
    public bool dropGearOnHurt = true;

    /// <summary>
    /// Rate at which airborne velocity bleeds off with no movement input. It is scaled by 60 *
    /// deltaTime, so it is roughly a per-step loss at 60 steps per second.
    /// </summary>
    public float airFriction = 0.25f;

    /// <summary>
    /// Of these events, only onJump (in Jump) and onResetMoves (in ResetMoves) are raised in this
    /// class.
    /// </summary>
    public Agent.Happening onGetGun;
    public Agent.Happening onGetHead;
    public Agent.Happening onGetBackpack;
    public Agent.Happening onGetUpgrade;
    public Agent.Happening onJump;
    public Agent.Happening onResetMoves;
    /// <summary>
    /// Held gear. UseGear adds an entry only when no gear of that type is already listed.
    /// </summary>
    private List<IkkGear> gears = new List<IkkGear>();
    public Anim[] gearArrows;

    /// <summary>
    /// Delay in seconds between pressing an air jump and the queued Jump call. During that time
    /// buildingAirJump is true and a dash can cancel the jump.
    /// </summary>
    private float airJumpWeightTime = 0.125f;
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
    Vector2 aimDir = Vector2.right;
    Vector2 aimDirTarget = Vector2.right;
    /// <summary>
    /// Movement stick, clamped to unit length each physics step. StickToWall and the droplet branch
    /// may zero or replace it before resolver.Move uses it.
    /// </summary>
    Vector2 inputdir;
    Vector2 rightinputdir;
    /// <summary>
    /// Counts down in Update. While above zero, DropGear refuses to drop another item, giving 0.1 s
    /// between drops.
    /// </summary>
    float hoveringGearTimer;
    public Vector2 INPUTDIR { get { return inputdir; } }
    public float OFFSCREEN_TIME { get { return offscreenTimer; } }
    public bool dead = false;
    private float timeSinceJumped = 0;

    /// <summary>
    /// Of these modifiers, speedMod, jumpMod, dashLengthMod, teddyMod, gravityMod and heavyMod are
    /// read in this class; the others are only stored here.
    /// </summary>
    public int hpMod;
    public float speedMod;
    public float jumpMod;
    public int bulletBounceMod;
    public float damageMod;
    public bool freeBuy;
    public int ghostmod;
    public bool teddyMod;
    public bool gravityMod;
    public float dashLengthMod;
    public bool explodeMod;
    public bool heavyMod;
    public bool ammoDropMod;

    /// <summary>
    /// True only on the frame the button goes down, so holding jump does not retrigger TryToJump.
    /// </summary>
    public bool JUMPBUTTON { get { return rewired.GetButtonDown("jump"); } }
    public bool JUMPBUTTONPRESSED { get { return rewired.GetButton("jump"); } }

    /// <summary>
    /// When FLIP_SHOOT_BUTTON is set, the "shoot" and "dash" actions swap roles for shooting and
    /// dashing.
    /// </summary>
    public bool SHOOTBUTTON { get { return rewired.GetButton(GameSettings.FLIP_SHOOT_BUTTON ? "dash" : "shoot"); } }
    public bool SHOOTBUTTONDOWN { get { return rewired.GetButtonDown(GameSettings.FLIP_SHOOT_BUTTON ? "dash" : "shoot"); } }
    public bool DASHBUTTON { get { return rewired.GetButtonDown(GameSettings.FLIP_SHOOT_BUTTON ? "shoot" : "dash"); } }
    public bool JUGGLEBUTTONDOWN { get { return rewired.GetButtonDown("drop"); } }

    /// <summary>
    /// Setting true opens a 0.1 s window and setting false puts the timer at -1; the getter reports
    /// whether that window is still running.
    /// </summary>
    public bool HOVERINGGEAR { get { return hoveringGearTimer > 0; } set { hoveringGearTimer = value ? 0.1f : -1; } }

    public bool DASHING
    {
        // A droplet never counts as dashing, even if dashTimer is still positive.
        get { return !DROPLET && dashTimer > 0; }
        // Assigning true attempts a dash, which can fail under CAN_DASH rules; assigning false
        // always runs StopDashing's exit logic.
        set { if (value) TryToDash(); else StopDashing(); }
    }
    public Vector2 DASHDIR { get { return dashDir; } }
    /// <summary>
    /// Depends on the animation clip name that HandleAnimations chose last step, not on a direct
    /// wall test.
    /// </summary>
    public bool WALLSLIDING { get { return !DASHING && !resolver.GROUNDED && !resolver.WEIGHTLESS && anim.CURANIMNAME == "walled"; } }

    //Misc Components
    [HideInInspector]
    public Player rewired;

    [HideInInspector]
    public Agent agent;

    [HideInInspector]
    public ResolverWalker resolver;

    [HideInInspector]
    public Anim anim;

    public void SetGUI(GonnerGUI gui) { this.gui = gui; }
    private GonnerGUI gui;
    public GonnerGUI GUI { get { return gui; } }

    private IkkStats stats;
    public IkkStats STATS { get { return stats; } }

    /// <summary>
    /// Caches sibling components and registers named clips that HandleAnimations loads. It also
    /// subscribes to solid collisions and hurt events. The agent is made immortal so that OnHurt,
    /// not the Agent, decides between droplet and death.
    /// </summary>
    void Awake()
    {
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverWalker>();
        anim = GetComponent<Anim>();
        stats = GetComponent<IkkStats>();

        anim.AddAnim(7, 7, "run");
        anim.AddAnim(14, 2, "jump");
        anim.AddAnim(16, 2, "air");
        anim.AddAnim(18, 2, "fall");
        anim.AddAnim(20, 2, "walled");
        anim.AddAnim(22, 2, "droplet");
        anim.AddAnim(24, 8, "dropidle");

        // Kept so StopDroplet can undo the halving that droplet mode applies to jumpheight.
        normaljumpheight = jumpheight;
        // Fixed buffer for OverlapCircleNonAlloc in AgentCollisions; at most 32 overlapping
        // colliders are examined per step.
        cols = new Collider2D[32];

        resolver.onCollision += OnSolidCollision;

        agent.SetImmortal(true);
        agent.onHurt += OnHurt;
    }
    public int controlid = 0;
    /// <summary>
    /// Clearing onFloored first leaves Die as its only handler. An offscreen distance of 0 makes
    /// OFFSCREEN apply as soon as the agent leaves view.
    /// </summary>
    void Start()
    {
        SetControlID(controlid);
        agent.onFloored = null;
        agent.onFloored += Die;

        agent.OFFSCREENDISTANCE = 0;
        // The outline is parented to the sprite renderer so it follows position, flip and
        // rotation. Sorting order -1000 draws it behind the sprite.
        dropletOutline = new GameObject("droplet outline").AddComponent<SpriteRenderer>();
        dropletOutline.transform.SetParent(anim.REN.transform);
        dropletOutline.transform.localPosition = Vector2.zero;
        dropletOutline.sortingOrder = -1000;

        resolver.onGrounded += OnGrounded;

        tail = GetComponentInChildren<WormTail>();
    }

    bool gettingBackUp;
    float getBackUpTimer;

    SpriteRenderer dropletOutline;

    float playtime;

    WormTail tail;

    protected float offscreenTimer;

    SFXCell sfx_wallslide;

    Vector2 turnDir;

    /// <summary>
    /// Per-frame logic: button presses, timers, getting back up from droplet mode, offscreen death
    /// and the playtime stat. Movement itself happens in FixedUpdate.
    /// </summary>
    void Update()
    {
        // A dead character is parked at God.NOWHERE every frame, with velocity zeroed and both
        // resolver and hitbox disabled, so nothing can move or hit it.
        if (dead)
        {
            POS = God.NOWHERE;
            agent.RESOLVER.VEL = Vector2.zero;
            agent.RESOLVER.DISABLED = true;
            agent.SetHitboxEnabled(false);
            return;
        }

        if (GameSettings.IN_MENU || GameSettings.PAUSED)
        {
            return;
        }

        if (GameSettings.DEBUGGING)
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                SnakeHead head = FindObjectOfType<SnakeHead>();
                POS = head.POS;
                CameraBrain.SetPos(POS);
            }
        }

        // Combo coins picked up within one second of each other form a streak. PickupComboCoin
        // resets the delay to 1, and the count feeds a sound parameter until the delay lapses.
        if (comboCoins > 0)
        {
            comboCoinDelay -= Time.deltaTime;
            if (comboCoinDelay < 0)
            {
                comboCoins = 0;
            }
        }

        // In water or weightless, jumps and dashes refill every frame unless a dash is in
        // progress.
        if (resolver.WEIGHTLESS || resolver.InWATER)
        {
            if (!DASHING)
                ResetMoves();
        }

        if (HOVERINGGEAR)
        {
            hoveringGearTimer -= Time.deltaTime;
        }

        if (bopDeflectCooldown >= 0)
        {
            bopDeflectCooldown -= Time.deltaTime;
        }

        // A droplet can only wake itself after 0.75 s (CANGETUP). Waking with jump or dash
        // restores color and hurts everything within God.HurtRadius of this agent.
        if (DROPLET && CANGETUP)
        {
            if (JUMPBUTTON || DASHBUTTON)
            {
                StopDroplet();
                UpdateColors();
                God.HurtRadius(agent);
                CameraBrain.Shake(1);
            }
        }
        else if (CONTROLLABLE && !God.IsNowhere(POS))
        {
            if (JUMPBUTTON)
            {
                TryToJump();
            }

            if (DASHBUTTON)
            {
                TryToDash();
            }

            if (SHOOTBUTTONDOWN)
            {
                anim.SCALE = new Vector2(0.9f, 1.1f);
            }

            if (JUGGLEBUTTONDOWN)
            {
                // Ignored during the 0.1 s window after a drop, so one press cannot shed several
                // items.
                if (!HOVERINGGEAR)
                    DropGear();
            }
        }

        if (!DROPLET && CONTROLLABLE && WALLSLIDING)
        {
            // One looping slide sound is kept while wall sliding, with slidespeed from StickToWall
            // as its parameter. It is stopped and cleared once sliding ends.
            if (sfx_wallslide == null)
            {
                sfx_wallslide = SFXBrain.Play("sfx/player/wallSlide", this, "SlideSpeed", slidespeed);
            }
        }
        else if (sfx_wallslide != null)
        {
            sfx_wallslide.Stop();
            sfx_wallslide = null;
        }

        if (DROPLET)
        {
            if (gettingBackUp)
            {
                // Each crossing of a whole-second boundary counts as one tick. Casting to int
                // truncates toward zero, so going from 2.01 to 1.99 compares 1 with 2 and ticks.
                float pre = getBackUpTimer;

                getBackUpTimer -= Time.deltaTime;

                if ((int)getBackUpTimer < (int)pre)
                {

                    // Without head gear the countdown is abandoned and the droplet stays down.
                    // With head gear, each tick shows sweat and exclamation particles.
                    if (!HasGear(IkkGear.GearType.head))
                    {
                        gettingBackUp = false;
                    }
                    else
                    {
                        ParticleBrain.Sweat(POS, resolver.gravity * -10, anim.COLOR);
                        ParticleBrain.Exclam(POS, anim.COLOR);
                    }
                }
                else
                {
                    // The last second never ticks, because 0.01 and -0.01 both truncate to 0. This
                    // branch ends droplet mode once the timer passes below zero instead.
                    if (getBackUpTimer < 0)
                    {
                        StopDroplet();
                    }
                }
            }
        }
        else
        {
            gettingBackUp = false;
        }

        //Dying
        if (!CurrentLevel.IsCHILL && agent.OFFSCREEN && !God.IsNowhere(agent))
        {
            offscreenTimer += Time.deltaTime;
            if (offscreenTimer > 3)
            {
                offscreenTimer = 0;
                Die();
            }
        }
        else
        {
            offscreenTimer = 0;
        }

        // Adds to the time stat once per second of live, non-friendly play. The leftover past 1 s
        // is dropped, so the count runs slightly slow.
        if (!CurrentLevel.IsFRIENDLY && !dead && !agent.SNAKEFOOD)
        {
            playtime += Time.deltaTime;
            if (playtime > 1)
            {
                STATS.AddTo(IkkStats.time);
                playtime = 0;
            }
        }

        //turning sound and squash effect
        TurningSound();
    }

    /// <summary>
    /// Only runs while any gear is held. When the aim swings more than 90 degrees from turnDir
    /// (negative dot product), turnDir snaps to it and a squash plays: a duck on the ground, a
    /// stretch in the air, nothing on a wall. Afterwards turnDir eases 12.5% toward the aim each
    /// frame.
    /// </summary>
    private void TurningSound()
    {
        if (gears.Count > 0)
        {
            if (Vector2.Dot(turnDir, AIMDIR) < 0)
            {
                turnDir = AIMDIR;

                if (resolver.GROUNDED)
                {
                    SFXBrain.Play("sfx/player/duck", this);
                    anim.SCALE = new Vector2(1.35f, 0.65f);
                }
                else if (!WALLSLIDING)
                {
                    SFXBrain.Play("sfx/player/stretch", this);
                    anim.SCALE = new Vector2(1.2f, 0.8f);
                }
            }
            turnDir = Vector2.Lerp(turnDir, AIMDIR, 0.125f);
        }
    }

    /// <summary>
    /// Runs in LateUpdate, after the Anim has set this frame's sprite, and copies that sprite
    /// scaled by 1.25 behind the character as an outline.
    /// </summary>
    void UpdateDropletOutline()
    {
        if (dead)
        {
            return;
        }

        float width = 0.25f;

        if (DROPLET && !CurrentLevel.IsFRIENDLY)
        {
            dropletOutline.transform.localScale = Vector3.one * (1 + width);

            dropletOutline.sprite = anim.REN.sprite;

            dropletTimer += Time.deltaTime;

            bool ready = true;

            // The outline blinks during the first 2 s of droplet mode, and for as long as a Head
            // is assigned. (t*7)%2 > 1 switches state every 1/7 s. For example, t=0.2 gives 1.4
            // (lit) and t=0.1 gives 0.7 (shadow).
            if (dropletTimer < 2 || HEAD != null)
            {
                ready = (dropletTimer * 7) % 2 > 1;
            }

            dropletOutline.color = ready ? Color.Lerp(ColorScheme.WHITE, anim.COLOR, 0.2f) : ColorScheme.SHADOW;
        }
        else
        {
            dropletTimer = 0;

            dropletOutline.color = Color.clear;
        }

        // On the ground the outline is raised by 0.025 (width * 0.1).
        if (agent.RESOLVER.GROUNDED && DROPLET)
        {
            dropletOutline.transform.localPosition = Vector2.up * (width * 0.1f);
        }
        else
        {
            dropletOutline.transform.localPosition = Vector2.zero;
        }
    }

    float dropletTimer;

    /// <summary>
    /// Starts the countdown that Update uses to end droplet mode.
    /// </summary>
    public void GetBackUp(float delay)
    {
        getBackUpTimer = delay;
        gettingBackUp = true;
    }

    /// <summary>
    /// Drops one item per press, in the priority gun, head, backpack. The throw velocity is 20
    /// units against gravity, cut to 15 when moving faster than 1, plus the current velocity. For
    /// example, with gravity down and velocity (3,0), the item leaves at (3,15).
    /// </summary>
    void DropGear()
    {
        bool droppedGear = false;

        Vector2 vel = -resolver.gravity * 20;

        if (resolver.VEL.magnitude > 1)
            vel *= 0.75f;

        vel += resolver.VEL;

        if (!HOVERINGGEAR)
        {
            if (HasGear(IkkGear.GearType.gun))
            {
                GetGear(IkkGear.GearType.gun).Drop(vel);
                droppedGear = true;
            }
            else if (HasGear(IkkGear.GearType.head))
            {
                GetGear(IkkGear.GearType.head).Drop(vel);
                droppedGear = true;
            }
            else if (HasGear(IkkGear.GearType.backpack))
            {
                GetGear(IkkGear.GearType.backpack).Drop(vel);
                droppedGear = true;
            }
            else
            {
                // With no gear left, the button instead hops (if grounded), turns the character
                // into a droplet if canDroplet allows, and cancels any dash.
                if (resolver.GROUNDED)
                    UncontrolledJump();
                if (canDroplet)
                    TurnDroplet();

                DASHING = false;
            }

            if (droppedGear)
                HOVERINGGEAR = true;
        }

        anim.SCALE = new Vector2(0.8f, 1.2f);
    }

    /// <summary>
    /// Runs after Update and animation, so the outline copies the final sprite of the frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateDropletOutline();
    }

    /// <summary>
    /// Physics-rate movement. It reads the axes, picks droplet, free or dash movement, then runs
    /// resolver physics, agent contacts, animation, move refills, optional mods, and the jump,
    /// friction and control timers, in that order.
    /// </summary>
    void FixedUpdate()
    {
        if (dead)
        {
            return;
        }

        inputdir = rewired.GetAxis2D("hori", "vert");

        // Clamping keeps diagonal stick input from moving faster than straight input.
        if (inputdir.magnitude > 1)
            inputdir.Normalize();

        rightinputdir = rewired.GetAxis2D("horiright", "vertright");

        if (rightinputdir.magnitude > 1)
            rightinputdir.Normalize();

        TryPassingThroughPlatforms();

        // The tail is only drawn with a meaningful speed bonus (speedMod above 0.1); otherwise it
        // is reset.
        if (speedMod > 0.1f && !agent.SNAKEFOOD)
        {
            tail.UpdateTail();
            tail.SetColor(Color.Lerp(ColorScheme.BGC, anim.COLOR, Uhh.CoefficientAdjustment(0.2f, 120)));
        }
        else
        {
            tail.ResetTail();
        }

        //Moving
        if (DROPLET)
        {
            DROPLET = true;

            // Droplet hops reach half the normal height. StopDroplet restores normaljumpheight.
            jumpheight = normaljumpheight * 0.5f;

            droptimer += Time.deltaTime;

            if (CONTROLLABLE)
            {
                UpdateAiming();

                if (resolver.GROUNDED)
                {
                    // On the ground a droplet loses 20% of its velocity each step.
                    resolver.VEL *= 0.8f;
                }

                if (!resolver.InWATER && !resolver.WEIGHTLESS)
                {
                    // On land, a droplet moves only by hopping. Sideways input above 0.3 across
                    // gravity triggers a hop when grounded, and weaker input is zeroed. In water
                    // or weightless the input passes through as is.
                    if (Mathf.Abs(Vector2.Dot(inputdir, Uhh.Perp(resolver.gravity))) > 0.3f)
                    {
                        if (resolver.GROUNDED)
                        {
                            TryToJump();
                        }
                    }
                    else
                    {
                        inputdir = Vector2.zero;
                    }
                }

                Vector2 norminput = inputdir;

                if (norminput.magnitude > 1)
                    norminput = norminput.normalized;

                resolver.Move(norminput * (1 + speedMod));
            }
        }
        else if (CONTROLLABLE && !DASHING)
        {
            UpdateAiming();

            StickToWall();

            // Speed grows with the combo level. For example, speedMod 0 at combo level 4 gives a
            // factor of 1 + 0.1 = 1.1.
            resolver.Move(inputdir * (1 + speedMod + God.COMBO.level * 0.025f));

            // With no movement input in the air or weightless, velocity bleeds off. The direction
            // is clamped to unit length and scaled by airFriction*60*dt, which is 0.25 per step at
            // 60 steps per second. Under gravity, only the sideways part is reduced, so falling
            // speed is untouched.
            if (!resolver.IS_MOVING && (!resolver.GROUNDED || resolver.WEIGHTLESS))
            {
                Vector2 norv = resolver.VEL;

                if (norv.magnitude > 1)
                    norv = norv.normalized;

                if (resolver.WEIGHTLESS)
                    resolver.VEL -= norv * airFriction * 60 * Time.deltaTime;
                else
                    resolver.VEL -= (Uhh.Project(norv, Uhh.Perp(resolver.gravity)) * airFriction * 60 * Time.deltaTime);
            }
        }
        else
        {
            // Dashing or uncontrollable: aiming still updates, but only the dash drives velocity.
            UpdateAiming();

            UpdateDashing();
        }

        resolver.Physics();

        // Droplets and parked characters skip contact checks entirely.
        if (!DROPLET && !God.IsNowhere(POS))
            AgentCollisions();

        HandleAnimations();

        // Touching ground or a wall, or being weightless, refills jumps and dashes every step.
        if (resolver.GROUNDED || WALLSLIDING || resolver.WEIGHTLESS)
        {
            ResetMoves();
        }

        // teddyMod lets the dash curve toward the current aim and turns the sprite toward the aim
        // while airborne.
        if (teddyMod && !resolver.InWATER)
        {
            if (DASHING)
            {
                dashDir = Vector2.Lerp(dashDir, AIMDIR, Uhh.CoefficientAdjustment(0.175f, 120));
            }


            if (!resolver.GROUNDED && !DROPLET && !WALLSLIDING)
                agent.ANIM.TARROT = AIMDIR;
        }

        // gravityMod makes gravity follow surfaces. On a wall, gravity points into the wall, with
        // a push of 10. On ground tilted more than about 71 degrees from flat (dot with down below
        // 0.33), gravity follows the ground normal, with a push into it if gravity was not already
        // aligned. Flatter ground resets gravity to down, and in the air gravity eases back toward
        // down.
        if (gravityMod)
        {
            if (!resolver.InWATER)
            {
                if (WALLSLIDING)
                {
                    resolver.gravity = -resolver.WALLNORMAL;
                    resolver.VEL = resolver.gravity * 10;
                }
                else if (resolver.GROUNDED)
                {
                    if (Vector2.Dot(Vector2.down, -resolver.GROUNDNORMAL) < 0.33f)
                    {
                        if (Vector2.Dot(resolver.gravity, -resolver.GROUNDNORMAL) < 1)
                        {
                            resolver.VEL = -resolver.GROUNDNORMAL * 10;
                        }

                        resolver.gravity = -resolver.GROUNDNORMAL;
                    }
                    else
                    {
                        resolver.gravity = Vector2.down;
                    }
                }
                else
                {
                    resolver.gravity = Vector2.Lerp(resolver.gravity, Vector2.down, Uhh.CoefficientAdjustment(0.1f, 120));
                }
            }
            else
            {
                resolver.gravity = Vector2.down;
            }
        }

        if (!resolver.GROUNDED)
        {
            // Falling counts as long since a jump, which enables the wall and falling checks that
            // need timeSinceJumped > 0.25. The timer pauses during dashes.
            if (resolver.ISFALLING)
                timeSinceJumped = 1;
            if (!DASHING)
                timeSinceJumped += Time.deltaTime;
        }

        if (resolver.GROUNDED)
        {
            // Ground friction ramps up at 4 per second and snaps to 1 once above 0.8, so from zero
            // it reaches full grip in about 0.2 s. In the air friction is zero.
            resolver.friction += Time.deltaTime * 4;

            if (resolver.friction > 0.8f)
            {
                resolver.friction = 1;
            }
        }
        else
        {
            resolver.friction = 0;
        }

        // The lockout set by SetUncontrollable only counts down in physics steps where control is
        // lost.
        if (!CONTROLLABLE)
            uncontrollableTimer -= Time.deltaTime;
    }

    void TryPassingThroughPlatforms()
    {
        //Pass through the platform while pressing down
        if (CONTROLLABLE && resolver.GROUNDED && resolver.STANDINGONPLATFORM)
        {
            // Drops through a platform when the stick is pushed firmly (magnitude above 0.6) and
            // mostly along gravity (dot above 0.667).
            if (inputdir.magnitude > 0.6f && Vector2.Dot(inputdir, resolver.gravity) > 0.667f)
            {
                resolver.PassThroughPlatforms();
                anim.SCALE = new Vector2(1.2f, 0.8f);
            }
        }
    }

    /// <summary>
    /// Returns the first listed gear of that type, or null.
    /// </summary>
    public IkkGear GetGear(IkkGear.GearType type)
    {
        for (int i = 0; i < gears.Count; i++)
        {
            if (gears[i].type == type)
            {
                return gears[i];
            }
        }

        return null;
    }

    /// <summary>
    /// With force, any held gear of the same type is dropped first and null entries are pruned.
    /// After Drop, the index and count step back just as they do after RemoveAt. The new gear is
    /// then added only if no gear of its type remains.
    /// </summary>
    public void UseGear(IkkGear gear, bool force)
    {
        if (force)
        {
            int count = gears.Count;

            for (int i = 0; i < count; i++)
            {
                if (gears[i] == null)
                {
                    gears.RemoveAt(i);
                    i--;
                    count--;

                    continue;
                }

                if (gears[i].type == gear.type)
                {
                    gears[i].Drop();
                    i--;
                    count--;
                }
            }
        }

        if (!HasGear(gear.type))
        {
            gears.Add(gear);
        }
    }

    public Gun gun;
    public Gun GUN { get { return gun; } set { gun = value; } }

    private Head head;
    public Head HEAD { get { return head; } set { head = value; } }

    private Backpack backpack;
    public Backpack BACKPACK { get { return backpack; } set { backpack = value; } }

    public bool HasGear(IkkGear.GearType type)
    {
        for (int i = 0; i < gears.Count; i++)
        {
            if (gears[i].type == type && GetGear(type) != null)
                return true;
        }
        return false;
    }

    private Collider2D[] cols;
    private float bopDeflectCooldown;

    /// <summary>
    /// Removes every entry of the given type, stepping back the index after each removal so no
    /// neighbour is skipped.
    /// </summary>
    public void RemoveGearFromList(IkkGear.GearType type)
    {
        int count = gears.Count;

        for (int i = 0; i < count; i++)
        {
            if (gears[i].type == type)
            {
                gears.RemoveAt(i);
                i--;
                count--;
            }
        }
    }

    /// <summary>
    /// The loop keeps i at 0 and counts down count, so Drop is called on gears[0] once per original
    /// entry. The list is then replaced with a new empty one.
    /// </summary>
    public void DropAllGear()
    {
        int count = gears.Count;

        for (int i = 0; i < count; i++, count--, i--)
        {
            gears[i].Drop();
        }

        gears = new List<IkkGear>();
    }

    /// <summary>
    /// Resolves contact with other agents' hitboxes within 0.5 units: dash hits, head bops,
    /// friendly bops and touch damage. It is skipped while dead, uncontrollable, frozen or a
    /// droplet.
    /// </summary>
    void AgentCollisions()
    {
        if (dead)
        {
            return;
        }

        if (!CONTROLLABLE)
        {
            return;
        }

        if (resolver.FREEZE)
        {
            return;
        }

        if (DROPLET)
        {
            return;
        }

        int colcount = Physics2D.OverlapCircleNonAlloc(POS, 0.5f, cols, God.AGENTMASK);

        float contactDistance = 0.3f;

        for (int i = 0; i < colcount; i++)
        {
            Hitbox h = cols[i].GetComponent<Hitbox>();

            if (h != null) // if the collider has a hitbox
            {
                if (h.AGENT != agent)
                {
                    // A bop needs this character to be on the far side of the target from gravity.
                    // For example, with gravity (0,-1), self at y=1 and target at y=0, the dot is
                    // -1, so it is a bop. Water and weightlessness rule bops out.
                    bool bop = Vector2.Dot(resolver.gravity, POS - h.POS) < 0;

                    if (resolver.InWATER || resolver.WEIGHTLESS)
                        bop = false;

                    // Contacts proceed here for non-Ikk agents, droplet Ikks, and controllable
                    // Ikks when friendly fire is on. A non-droplet Ikk that is uncontrollable, or
                    // met with friendly fire off, goes to the else branch.
                    if (!((h.AGENT.IsIKK && !h.AGENT.IKK.DROPLET) && ((!h.AGENT.IKK.CONTROLLABLE || !GameSettings.FRIENDLYFIRE))))
                    {
                        // Two dashing Ikks that meet both refill and re-dash away from each other,
                        // bouncing apart.
                        if (DASHING && h.AGENT.IsIKK && h.AGENT.IKK.DASHING)
                        {
                            ResetMoves();
                            aimDir = POS - h.POS;
                            TryToDash();

                            h.AGENT.IKK.ResetMoves();
                            h.AGENT.IKK.aimDir = h.POS - POS;
                            h.AGENT.IKK.TryToDash();
                        }
                        else
                        {
                            // A dash hurts non-harmless hitboxes. It also hurts harmless ones
                            // while in water or when the dash has any downward y component.
                            if (DASHING && (!h.harmless || resolver.InWATER || dashDir.y < 0))
                            {
                                DashTarget(h);
                                h.Bop(agent);
                                if (h.onHit != null)
                                {
                                    h.onHit.Invoke(agent, resolver.VEL);
                                }
                            }
                            else if (bop && !h.spiky && (!h.harmless || !resolver.GROUNDED))
                            {
                                BopTarget(h);
                            }
                            else
                            {
                                if (!h.AGENT.ANIM.BLINKING)
                                {
                                    // Touch damage is measured to the hitbox's closest point and
                                    // needs less than 0.3 units. Blinking targets, harmless ones,
                                    // uncontrollable, droplet or dead Ikks, and Ikks with friendly
                                    // fire off never deal it.
                                    Vector2 hpos = h.ClosestPos(POS);
                                    Vector2 diff = POS - hpos;

                                    bool shouldTakeDamage = !h.harmless && diff.magnitude < contactDistance;

                                    if (h.AGENT.IsIKK && !h.AGENT.IKK.CONTROLLABLE)
                                    {
                                        shouldTakeDamage = false;
                                    }

                                    if (h.AGENT.IsIKK && !GameSettings.FRIENDLYFIRE)
                                    {
                                        shouldTakeDamage = false;
                                    }

                                    if (h.AGENT.IsIKK)
                                    {
                                        if (h.AGENT.IKK.DROPLET || h.AGENT.IKK.dead)
                                            shouldTakeDamage = false;
                                    }

                                    if (shouldTakeDamage)
                                    {
                                        agent.Hurt(h.AGENT);
                                        // Blood and sweat particles fly along the contact
                                        // direction at a random 20 to 30 units.
                                        diff = diff.normalized * Random.Range(20f, 30f);
                                        Color c = Color.Lerp(ColorScheme.GEAR, anim.COLOR, 0.5f);
                                        ParticleBrain.Sweat(POS, -diff, c);
                                        ParticleBrain.Blood(POS, -diff + Uhh.RandomVector(5), c);
                                        ParticleBrain.Blood(POS, diff + Uhh.RandomVector(5), c);

                                        // Hitboxes that hurt from touch are damaged back by the
                                        // same contact.
                                        if (h.hurtsFromTouch)
                                        {
                                            h.Hurt(agent);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if ((agent.RESOLVER.VEL.y < 0 && !GameSettings.FRIENDLYFIRE && (h.AGENT.IsIKK && h.AGENT.IKK.CONTROLLABLE)) && bop && !resolver.GROUNDED)
                    {
                        FriendlyBop(h);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Head bop. It pushes the target away and, if the target is boppable and this character is
    /// falling (or the target hurts from touch), deals damage and feedback. Otherwise the bop
    /// glances off. Either way the character hops and refills moves.
    /// </summary>
    void BopTarget(Hitbox h)
    {
        // A harmless target that does not hurt from touch is only bopped while falling.
        if (!resolver.ISFALLING && h.harmless && !h.hurtsFromTouch)
        {
            return;
        }

        if (h.AGENT.IsIKK && !GameSettings.FRIENDLYFIRE)
        {
            return;
        }

        // hpos lies 75% of the way from the target toward this character and is used as the push
        // and bleed point.
        Vector2 hpos = Vector2.Lerp(h.POS, POS, 0.75f);
        Vector2 diff = POS - hpos;

        bool pushed = false;

        if (!h.AGENT.ANIM.BLINKING)
        {
            // The push is dashSpeed*0.75, or *1.75 with heavyMod. With dashSpeed 30 that is 22.5
            // or 52.5.
            float dmod = 0.75f;

            if (heavyMod)
                dmod = 1.75f;

            h.Push(hpos, -diff.normalized * dashSpeed * dmod);

            if (h.harmless)
                h.Bop(agent);

            // && binds tighter than ||, so this reads (boppable && falling) || hurtsFromTouch.
            if (h.boppable && resolver.ISFALLING || h.hurtsFromTouch)
            {
                Enemy.AddToAmmoCounter(1);

                // Damage equals the number of Ikks, doubled with heavyMod. For example, two Ikks
                // with heavyMod deal 4.
                int damage = God.IKKS.Count;

                if (heavyMod)
                    damage *= 2;

                h.Hurt(agent, damage);
                h.Bop(agent);
                h.Bleed(1, hpos, diff);

                resolver.Freeze(0.0125f);
                ParticleBrain.BulletFlash(POS, -resolver.gravity + diff.normalized * 0.75f, anim.COLOR, 1);
                if (h.AGENT.IsENEMY)
                {
                    SFXBrain.Play("sfx/Friendemies/enemyBopped", this);
                    stats.AddTo(IkkStats.headbops, 1);
                }
                else
                {
                    SFXBrain.Play("sfx/player/bounce", this);
                }

                pushed = true;
            }
        }

        // A glancing bop gives a weak push of dashSpeed*0.25. Deflect effects and the onBopDeflect
        // event are limited to once per 0.175 s by bopDeflectCooldown.
        if (!pushed)
        {
            h.Push(hpos, -diff.normalized * dashSpeed * 0.25f);

            if (bopDeflectCooldown < 0)
            {
                ParticleBrain.BulletDeflect(POS, diff, anim.COLOR);
                SFXBrain.Play("sfx/Friendemies/snail/snailShell", this);

                if (h.AGENT.onBopDeflect != null)
                {
                    h.AGENT.onBopDeflect.Invoke(agent);
                }

                bopDeflectCooldown = 0.175f;
            }
        }

        UncontrolledJump();
        ResetMoves();
    }

    /// <summary>
    /// Bop on a teammate when friendly fire is off. The teammate is pushed, hurt in a radius and
    /// turned into a droplet, and this character hops. At most once per 0.175 s, deflect effects
    /// play and an ammo pickup spawns, thrown sideways at up to 25 units.
    /// </summary>
    void FriendlyBop(Hitbox h)
    {
        Vector2 hpos = Vector2.Lerp(h.POS, POS, 0.75f);
        Vector2 diff = POS - hpos;

        h.Push(hpos, -diff.normalized * dashSpeed * 0.25f);

        if (bopDeflectCooldown < 0)
        {
            ParticleBrain.BulletDeflect(POS, diff, anim.COLOR);
            SFXBrain.Play("sfx/Friendemies/snail/snailShell", this);

            if (h.AGENT.onBopDeflect != null)
            {
                h.AGENT.onBopDeflect.Invoke(agent);
            }

            bopDeflectCooldown = 0.175f;

            Spawner.Ammo(hpos, Uhh.Perp(diff).normalized * Random.Range(-1f, 1f) * 25);
        }

        God.HurtRadius(h.AGENT);

        h.AGENT.IKK.TurnDroplet();

        ResetMoves();
        UncontrolledJump();
    }

    /// <summary>
    /// Dash hit. Harmless hitboxes that are not boppable are ignored. Otherwise moves refill,
    /// control locks for 0.125 s, and the target is pushed along the dash.
    /// </summary>
    void DashTarget(Hitbox h)
    {
        if (h.harmless && !h.boppable)
        {
            return;
        }

        Vector2 hpos = Vector2.Lerp(h.POS, POS, 0.75f);
        Vector2 diff = POS - hpos;


        ResetMoves();
        SetUncontrollable(0.125f);

        // A rebound not pointing clearly against gravity (dot above -0.3) is rebuilt as its
        // sideways part plus one unit up. For example, with gravity (0,-1), diff (0.5,0) becomes
        // (0.5,1), which normalizes to about (0.447, 0.894).
        if (Vector2.Dot(diff, resolver.gravity) > -0.3f)
        {
            diff = (Uhh.Project(diff, Uhh.Perp(resolver.gravity)) - resolver.gravity).normalized;
        }

        resolver.VEL = diff * jumpheight;

        h.Push(hpos, dashDir.normalized * dashSpeed * 0.75f);

        if (h.boppable)
        {
            // Dash damage grows with player count: 1 Ikk gives 1, 2 give 1.5, 3 give 2.5, plus
            // dashLengthMod.
            float hitMod = 1 + Mathf.Max(0, God.IKKS.Count - 1.5f);

            Enemy.AddToAmmoCounter(1);

            h.Hurt(agent, (hitMod + dashLengthMod));
            h.Bop(agent);
            h.Bleed(1, hpos, -dashDir);

            resolver.Freeze(0.0125f);

            ParticleBrain.BulletFlash(POS, -dashDir.normalized, anim.COLOR, 1);

            SFXBrain.Play("sfx/player/dashHitEnemy", this);

            CameraBrain.Push(dashDir.normalized * 3);
        }
        else
        {
            ParticleBrain.BulletDeflect(POS, (POS - hpos).normalized, anim.COLOR);
            SFXBrain.Play("sfx/Friendemies/snail/snailShell", this);
        }

        // StopDashing sets the exit velocity from dashDir, so flipping it first sends the
        // character back at half dash speed.
        dashDir = -dashDir;
        StopDashing();
    }

    /// <summary>
    /// Handles all hurt events itself; the agent is immortal and its own hurt is cancelled.
    /// Droplets ignore hits. Otherwise the dash ends, a knockback is applied, and the character
    /// either sheds its head gear and becomes a droplet, or dies.
    /// </summary>
    void OnHurt(Agent caller)
    {
        if (dead)
        {
            return;
        }

        buildingAirJump = false;

        if (DROPLET)
        {
            agent.CancelHurt();
            return;
        }

        if (DASHING)
            StopDashing();

        agent.CancelHurt();

        SFXBrain.Play("sfx/player/hurt", this);

        if (caller != null)
        {
            Vector2 awayFromCaller = POS - caller.POS;

            // Knockback is one unit against gravity plus one unit away from the caller sideways,
            // normalized, times jumpheight*0.75 (2 in water). For example, gravity down with the
            // caller on the left gives (0.707, 0.707)*15 when jumpheight is 20.
            Vector2 knockbackDir = -resolver.gravity + Uhh.Project(awayFromCaller, Uhh.Perp(resolver.gravity)).normalized;

            float mod = 0.75f;

            if (resolver.InWATER)
                mod = 2;

            resolver.VEL = knockbackDir.normalized * (jumpheight * mod);

            if (caller.IsENEMY)
                caller.ENEMY.HitIkk(agent);
        }

        CameraBrain.Shake(2);

        if (HasGear(IkkGear.GearType.head))
        {
            // The head gear's own agent takes the hit in place of this character.
            GetGear(IkkGear.GearType.head).AGENT.Hurt(caller);

            if (dropGearOnHurt)
                DropAllGear();

            // Slows the game to a tenth of normal speed; nothing in this method restores it.
            Time.timeScale = 0.1f;
            SetUncontrollable(1);

            if (caller != null && caller.IsIKK)
                God.COMBO.DamageHappened();

            TurnDroplet();
        }
        else
        {
            if (caller != null && caller.IsIKK)
                God.COMBO.Dong(caller.IKK);

            Die();
        }
    }

    float droptimer = 0f;
    /// <summary>
    /// Droplets can wake only after 0.75 s and never while the agent is snake food.
    /// </summary>
    bool CANGETUP { get { return droptimer > 0.75f && !agent.SNAKEFOOD; } }
    bool canDroplet = true;

    int deaths = 0;

    /// <summary>
    /// Droplet mode is stored as the Agent's stunned flag rather than a field here.
    /// </summary>
    public bool DROPLET { get { return agent.STUNNED; } set { agent.STUNNED = value; } }

    /// <summary>
    /// Enters droplet mode. droptimer restarts only when entering, so repeated calls do not delay
    /// getting up. canDroplet blocks a voluntary droplet until ResetMoves.
    /// </summary>
    public void TurnDroplet()
    {
        if (DASHING)
        {
            StopDashing();
        }

        SetUncontrollable(0.025f);

        if (!DROPLET)
            droptimer = 0;

        agent.SetHitboxEnabled(false);
        DROPLET = true;
        canDroplet = false;
    }

    /// <summary>
    /// Leaves droplet mode and restores jump height and hitbox. It does not clear gettingBackUp;
    /// Update does that on the next frame once DROPLET is false.
    /// </summary>
    public void StopDroplet()
    {
        DROPLET = false;

        jumpheight = normaljumpheight;

        agent.SetHitboxEnabled(true);

        if (!agent.SNAKEFOOD)
        SFXBrain.Play("sfx/player/getBackUp", this);
    }

    public int DEATHS { get { return deaths; } }

    /// <summary>
    /// With CANT_DIE, death becomes a droplet plus slow motion. Otherwise the dead guard makes the
    /// death handling run only once. On FREE_RESPAWN levels the GameObject is destroyed.
    /// </summary>
    public void Die()
    {
        gui.WipePickupText();

        if (GameSettings.CANT_DIE)
        {
            ParticleBrain.Skull(POS, anim.COLOR, 3, 3);
            TurnDroplet();
            Time.timeScale = 0.1f;
        }
        else if (!dead)
        {
            deaths++;

            PlayerDeathBrain.ReportDeath();

            DropAllGear();

            SFXBrain.Play("sfx/player/death", this);

            ParticleBrain.Skull(POS, anim.COLOR, 3, 3);

            dead = true;

            ParticleBrain.Droplet(POS, resolver.VEL * 0.75f, anim.COLOR, -1);

            Time.timeScale = 0.1f;

            God.COMBO.Flush();

            if (CurrentLevel.FREE_RESPAWN)
            {
                Destroy(gameObject);
            }
        }
    }

    public bool SEEABLE { get { return CONTROLLABLE && !DROPLET && !dead; } }

    /// <summary>
    /// Control is lost while the game is paused or during a SetUncontrollable lockout.
    /// </summary>
    public bool CONTROLLABLE { get { return !GameSettings.GAMEPAUSED && uncontrollableTimer <= 0; } }

    public bool SHOOTINGOVERRIDE { get { return shootingOverride; } set { shootingOverride = value; } }

    bool shootingOverride = false;

    float uncontrollableTimer;

    /// <summary>
    /// Only ever extends the lockout. For example, a timer of 0.5 stays 0.5 after
    /// SetUncontrollable(0.125).
    /// </summary>
    public void SetUncontrollable(float time)
    {
        if (uncontrollableTimer < time)
            uncontrollableTimer = time;
    }

    int wallJumpCounter;
    Vector2 wallJumpPos;

    bool buildingAirJump = false;
    bool interuptAirJump = false;
    float normaljumpheight;

    /// <summary>
    /// Chooses between ground or coyote jump, wall jump and air jump. It is refused while an air
    /// jump is pending or during a dash, and always in water or weightless. Droplets never air
    /// jump. A failed attempt sweats and plays a refusal sound.
    /// </summary>
    void TryToJump()
    {
        if (buildingAirJump || DASHING)
            return;

        bool canJump = resolver.CANJUMP || WALLSLIDING;

        if (resolver.WEIGHTLESS || resolver.InWATER)
        {
            canJump = false;
        }
        else if (!DROPLET)
        {
            if (!canJump && airJumpCounter < airJumps)
            {
                airJumpCounter++;
                canJump = true;

                buildingAirJump = true;
            }
        }

        if (canJump)
        {
            if (WALLSLIDING)
            {
                // Wall jump: velocity along gravity is kept, and the sideways velocity is replaced
                // by the wall normal's sideways part times jumpheight, facing away from the wall.
                resolver.VEL = Uhh.Project(resolver.VEL, resolver.gravity) + Uhh.Project(resolver.WALLNORMAL, Uhh.Perp(resolver.gravity)) * jumpheight;
                resolver.LOOKDIR *= -1;

                // The sound pitch tracks how far the character has climbed since the first wall
                // jump of a chain, capped at 50 units. Climbing 25 gives 0.5, and ending up below
                // the start point resets the reference.
                if (wallJumpCounter == 0)
                {
                    wallJumpPos = POS;
                }

                float dislimit = 50;
                Vector2 diff = POS - wallJumpPos;

                if (diff.magnitude > dislimit)
                {
                    diff = diff.normalized * dislimit;
                }

                if (Vector2.Dot(diff, resolver.gravity) > 0)
                {
                    diff = Vector2.zero;
                    wallJumpPos = POS;
                }

                float mod = diff.magnitude / dislimit;

                SFXBrain.Play("sfx/player/jumpWall", this, "wallJumpCounter", mod);

                wallJumpCounter++;
            }
            else
            {
                wallJumpCounter = 0;

                if (agent.RESOLVER.GROUNDED)
                {
                    // Ground jump sound is skipped if the last jump was within 0.1 s.
                    if (timeSinceJumped > 0.1f)
                    {
                        SFXBrain.Play("sfx/player/jump", this);
                    }
                }
                else SFXBrain.Play("sfx/player/doubleJump", this);

                // Sideways velocity is cut by half times the share of the stick not pushed
                // sideways. No sideways input halves it, and full sideways input keeps it.
                float sidemove = 1 - Uhh.Project(inputdir, Uhh.Perp(resolver.gravity)).magnitude;
                resolver.VEL -= sidemove * Uhh.Project(resolver.VEL, Uhh.Perp(resolver.gravity)) * 0.5f;
            }

            STATS.AddTo(IkkStats.jumps, 1);

            if (buildingAirJump)
            {
                // An air jump while falling drops the vertical velocity and keeps 75% of the
                // sideways velocity, then shows a platform and fires Jump after airJumpWeightTime.
                if (resolver.ISFALLING)
                {
                    resolver.VEL = Uhh.Project(resolver.VEL, Uhh.Perp(resolver.gravity)) * 0.75f;
                }

                Color c = anim.COLOR;

                if (ColorScheme.ONLYONECOLOR)
                    c = ColorScheme.SINGLECOLOR;

                ParticleBrain.Platform(POS + Vector2.down * 0.9f, resolver.VEL, Color.Lerp(c, ColorScheme.SHADOW, 0.5f), airJumpWeightTime);
                Invoke("Jump", airJumpWeightTime);
            }
            else
            {
                Jump();
            }
        }
        else
        {
            agent.Sweat();
            SFXBrain.Play("sfx/player/cantShoot", this);
        }
    }

    public bool FALLING { get { return !buildingAirJump && !resolver.GROUNDED && timeSinceJumped > 0.25f && Vector2.Dot(resolver.VEL, resolver.gravity) > 0; } }

    /// <summary>
    /// Applies the jump impulse without checks. Callers such as bops use it directly, and if an air
    /// jump was pending it is cancelled with the same velocity flattening. The impulse is
    /// jumpheight*(1+jumpMod*0.15); for example, jumpMod 2 gives 1.3 times.
    /// </summary>
    void UncontrolledJump()
    {
        if (buildingAirJump)
        {
            resolver.VEL = Uhh.Project(resolver.VEL, Uhh.Perp(resolver.gravity)) * 0.75f;
        }
        buildingAirJump = false;

        timeSinceJumped = 0;

        anim.Load("jump", true, true);
        timeSinceWalled = 1;

        resolver.WALLED = false;

        // The transform is rotated to the sprite's angle only for the resolver.Jump call, then set
        // back to 0.
        ROT = Uhh.AngleFromVector(anim.ROT);
        resolver.Jump(jumpheight * (1 + jumpMod * 0.15f));
        ROT = 0;

        anim.SCALE = new Vector2(0.8f, 1.2f);
    }

    /// <summary>
    /// Target of the delayed Invoke. A dash started in the meantime sets interuptAirJump, which
    /// cancels the jump and clears both flags.
    /// </summary>
    public void Jump()
    {
        if (dead || interuptAirJump)
        {
            interuptAirJump = buildingAirJump = false;
            return;
        }

        UncontrolledJump();

        if (onJump != null)
            onJump.Invoke();
    }

    public int airJumpCounter = 0;
    public int dashCounter = 0;

    /// <summary>
    /// Refills air jumps and dashes and allows a voluntary droplet again.
    /// </summary>
    public void ResetMoves()
    {
        airJumpCounter = 0;
        dashCounter = 0;

        canDroplet = true;

        if (onResetMoves != null)
            onResetMoves.Invoke();
    }

    public void PoopSetup()
    {
        timeSinceWalled = 1;
        timeSinceJumped = 1;
    }

    float wallStickTimer;

    float timeSinceWalled = 0;

    float slidespeed;

    /// <summary>
    /// Wall sliding grip. Pushing into the wall uses wallPushFriction, otherwise wallIdleFriction.
    /// Pulling away above 0.3 holds the character with full friction for 0.125 s, then turns input
    /// into the wall normal and lets go.
    /// </summary>
    void StickToWall()
    {
        if (WALLSLIDING)
        {
            Vector2 wallnorm = Uhh.Project(resolver.WALLNORMAL, Uhh.Perp(resolver.gravity)).normalized;

            float frict = wallIdleFriction;

            float norminp = Vector2.Dot(inputdir, wallnorm);

            if (norminp < 0)
                frict = wallPushFriction;

            if (norminp > 0.3f)
            {
                if (wallStickTimer < 0.125f)
                {
                    frict = 1;
                    wallStickTimer += Time.deltaTime;
                }
                else
                {
                    inputdir = wallnorm;
                    timeSinceWalled = 1;
                    return;
                }
            }
            else
            {
                wallStickTimer = 0;
            }

            // grip is 1 when aiming level or up and 0 when aiming straight along gravity. Aiming
            // down shrinks wall friction below one third, so the player slides faster, and sets
            // the slide sound parameter.
            float grip = 1 - Mathf.Clamp01(Vector2.Dot(resolver.gravity, AIMDIR));

            if (GameSettings.MOUSEAIMING && controlid == 4)
            {
                grip = 1 - Mathf.Clamp01(-inputdir.y);
            }

            // For example, grip 1 gives -2 and grip 0 gives 1.
            slidespeed = 1 - grip * 3;

            // Below one third grip, friction is scaled by grip+0.075. For example, grip 0.2 with
            // idle friction 0.2 gives 0.055.
            if (grip < 0.333f)
                frict *= grip + 0.075f;

            // While touching the wall, a small pull holds the character to it, and along-wall
            // velocity loses frict*0.5 each step.
            if (resolver.WALLED)
            {
                timeSinceWalled = 0;
                resolver.VEL += resolver.WALLNORMAL * Time.deltaTime * -5;
                resolver.VEL -= Uhh.Project(resolver.VEL, Uhh.Perp(resolver.WALLNORMAL)) * frict * 0.5f;
            }
            else timeSinceWalled += Time.deltaTime;

            // Input is cleared so resolver.Move does not fight the wall.
            inputdir = Vector2.zero;
        }
    }

    /// <summary>
    /// Needs control and dashes left. In water or weightless it also needs 0.25 s since the last
    /// jump and no dash already running.
    /// </summary>
    public bool CAN_DASH { get { return CONTROLLABLE && dashCounter < dashes && (((!resolver.InWATER && !resolver.WEIGHTLESS)) || (timeSinceJumped > 0.25f && !DASHING)); } }

    /// <summary>
    /// Starts a dash along the current aim. It lifts the character off ground and wall and cancels
    /// any pending air jump. Duration is dashLength*(1+dashLengthMod); for example, 0.3 with mod
    /// 0.5 lasts 0.45 s. The sound marks the last available dash.
    /// </summary>
    void TryToDash()
    {
        if (CAN_DASH)
        {
            dashCounter++;
            dashDir = AIMDIR.normalized;
            resolver.WALLED = false;
            resolver.GROUNDED = false;
            interuptAirJump = true;

            dashTimer = dashLength * (1 + dashLengthMod);

            anim.SCALE = new Vector2(1.4f, 0.7f);

            ParticleBrain.BulletFlash(POS, -dashDir, Color.Lerp(anim.COLOR, ColorScheme.BGC, 0.75f), 1);

            bool lastdash = dashCounter == dashes;

            SFXBrain.Play("sfx/player/dash", this, "Special", lastdash ? 0 : 1);

            STATS.AddTo(IkkStats.dashes);
            CameraBrain.Shake(0.5f);
        }
        else
        {
            agent.Sweat();
            SFXBrain.Play("sfx/player/cantDash", this);
        }
    }

    /// <summary>
    /// Ends a dash. The exit velocity is half dash speed along dashDir (except for droplets).
    /// Gravity is reset to down, platform collision restored, the air jump counter refilled and the
    /// auto-aim target cleared.
    /// </summary>
    public void StopDashing()
    {
        resolver.PASSTHROUGHPLATFORMS = false;
        if (!DROPLET)
            resolver.VEL = dashDir * dashSpeed * 0.5f;
        resolver.gravity = Vector2.down;
        dashTimer = -1;
        resolver.COLTYPE = Resolver.CollisionType.megamanLike;
        airJumpCounter = 0;

        timeSinceWalled = 1;

        timeSinceJumped = 0;
        dashTarget = null;

        interuptAirJump = false;

        if (dashes == dashCounter)
        {
            ParticleBrain.Sweat(POS, resolver.VEL.normalized * dashSpeed, Color.Lerp(anim.COLOR, ColorScheme.BGC, 0.75f));
            SFXBrain.Play("sfx/player/stretch", this);
        }
        else
        {
            SFXBrain.Play("sfx/player/duck", this);
        }
    }

    /// <summary>
    /// During a dash, hitting a surface at a shallow angle (|dot| below 0.3) slides the dash along
    /// it, nudged 0.1 away. A breakable solid hit head-on is attacked and the dash mirrors off at
    /// 75%. Any other solid ends the dash only when the dash moves into it.
    /// </summary>
    void OnSolidCollision(Resolver.ColInfo info)
    {
        if (DASHING && info.inline)
        {
            if (Mathf.Abs(Vector2.Dot(dashDir, info.normal)) < 0.3f)
            {
                dashDir = Uhh.Project(dashDir, Uhh.Perp(info.normal)).normalized + info.normal * 0.1f;
                ParticleBrain.BulletDeflect(info.pos + info.normal * 0.5f, info.normal, anim.COLOR);
            }
            else
            {
                Solid s = info.gameObject.GetComponent<Solid>();

                if (s != null && s.breakable)
                {
                    dashDir = Uhh.Mirror(dashDir, info.normal) * 0.75f;
                    aimDirTarget = aimDir = dashDir;
                    s.AgentAttack(agent);
                    StopDashing();
                    ResetMoves();
                    ParticleBrain.BulletFlash(info.pos, info.normal, anim.COLOR, 1);

                    SFXBrain.Play("sfx/player/dashHitSolid", this);
                }
                else
                {
                    if (Vector2.Dot(dashDir, info.normal) < 0)
                    {
                        StopDashing();
                        timeSinceJumped = 0;
                        SFXBrain.Play("sfx/player/dashHitSolid", this);
                    }
                }
            }
        }
    }

    Agent dashTarget;

    /// <summary>
    /// Each step holds the dash at full speed with gravity off. For the first half of the dash,
    /// without a stick pushed past 0.3 and without mouse aiming, it steers toward the closest
    /// enemy, or Ikk with friendly fire, within 10 units and inside about 48 degrees (cos 0.6667).
    /// It turns 10% toward that target per step.
    /// </summary>
    void UpdateDashing()
    {
        if (DASHING)
        {
            resolver.VEL = dashDir * dashSpeed * (1 + dashLengthMod);
            resolver.gravity = Vector2.zero;

            dashTimer -= Time.deltaTime;

            resolver.PASSTHROUGHPLATFORMS = true;

            Vector2 littleInputDir = inputdir;

            bool autoAim = true;

            if (controlid == 4 && GameSettings.MOUSEAIMING)
            {
                autoAim = false;
            }
            else if (dashTimer < dashLength * 0.5f)
            {
                autoAim = false;
            }
            else if (littleInputDir.magnitude > 0.3f)
            {
                autoAim = false;
            }

            if (autoAim)
            {
                //auto aiming
                float perfectcos = 0.6667f;

                if (dashTarget == null)
                {
                    dashTarget = God.ClosestEnemy(agent, 10f, God.InSight, God.DashTarget);

                    if (dashTarget != null)
                    {
                        Vector2 target = (dashTarget.POS - POS);

                        if (Vector2.Dot(target.normalized, dashDir.normalized) <= perfectcos)
                        {
                            dashTarget = null;
                        }
                    }
                    else if (GameSettings.FRIENDLYFIRE)
                    {
                        dashTarget = God.ClosestIkk(agent, 10f, God.InSight);

                        if (dashTarget != null)
                        {
                            Vector2 target = (dashTarget.POS - POS);

                            if (Vector2.Dot(target.normalized, dashDir.normalized) <= perfectcos)
                            {
                                dashTarget = null;
                            }
                        }
                    }
                }
                else
                {
                    Vector2 target = (dashTarget.POS - POS);

                    if (Vector2.Dot(target.normalized, dashDir.normalized) > perfectcos)
                    {
                        Vector2 toTarget = dashTarget.POS - POS;
                        dashDir = Vector2.Lerp(dashDir, toTarget, 0.1f).normalized;
                    }
                    else
                    {
                        dashTarget = null;
                    }
                }
            }

            // DASHING turns false once dashTimer runs out, so the dash ends here.
            if (!DASHING)
            {
                StopDashing();
            }
        }
    }

    float dashTimer = -1;
    Vector2 dashDir = Vector2.right;

    void OnGrounded()
    {
        STATS.AddTo(IkkStats.landings);
    }

    /// <summary>
    /// Combines shot recoil with current motion. Any part of the recoil pointing against gravity is
    /// doubled, and sideways recoil is doubled while moving. For example, gravity (0,-1), recoil
    /// (0,5) and velocity (2,-3) give (0,10) for the upward part, 0 sideways, and (2,-3)+(0,5)
    /// projected on gravity, which results in (0,2).
    /// </summary>
    public void ShootRecoil(Vector2 targetvel)
    {
        if (Vector2.Dot(targetvel, resolver.gravity) < 0)
        {
            targetvel += Uhh.Project(targetvel, resolver.gravity);
        }

        Vector2 sideVel = Uhh.Project(targetvel, Uhh.Perp(resolver.gravity));

        if (resolver.IS_MOVING)
        {
            sideVel *= 2;
        }

        Vector2 gravityVel = Uhh.Project((resolver.ISFALLING ? targetvel : (resolver.VEL + targetvel * 0.5f)), resolver.gravity);

        // Nearly weightless bodies take only the recoil's own gravity part.
        if (resolver.weight < 0.1f)
        {
            gravityVel = Uhh.Project(targetvel, resolver.gravity);
        }

        resolver.VEL = sideVel + gravityVel;
    }

    /// <summary>
    /// Setting the aim snaps both current and target, skipping the easing in UpdateAiming.
    /// </summary>
    public Vector2 AIMDIR { get { return aimDir.normalized; } set { aimDirTarget = aimDir = value; } }

    /// <summary>
    /// Aim priority: right stick above 0.2, then left stick, then an easing toward the ground
    /// tangent in the facing direction (wall normal on walls), or the mouse for controlid 4 with
    /// mouse aiming. The aim eases 45% per step, or 2.5% while shooting a gun with ammo that uses
    /// slow aiming.
    /// </summary>
    void UpdateAiming()
    {
        int clookdir = anim.lookdir;

        Vector2 defaultAimDir = Uhh.Perp(-resolver.GROUNDNORMAL) * clookdir;

        if (WALLSLIDING)
        {
            defaultAimDir = resolver.WALLNORMAL;
        }

        if (rightinputdir.magnitude > 0.2f)
        {
            aimDirTarget = rightinputdir;
        }
        else if (inputdir.magnitude > 0.2f)
        {
            aimDirTarget = inputdir.normalized;
        }
        else if (resolver.GROUNDED || WALLSLIDING)
        {
            aimDirTarget = Vector2.Lerp(aimDirTarget, defaultAimDir, 0.1f);
        }

        if (controlid == 4 && GameSettings.MOUSEAIMING)
        {
            aimDirTarget = Uhh.MousePosition() - POS;
        }

        bool slowShootAim = false;

        if (HasGear(IkkGear.GearType.gun))
        {
            Gun g = GetGear(IkkGear.GearType.gun).GetComponent<Gun>();
            slowShootAim = !g.OUTOFAMMO && g.slowShootAiming;
        }

        if (SHOOTBUTTON && slowShootAim)
        {
            aimDir = Vector2.Lerp(aimDir, aimDirTarget.normalized, 0.025f);
        }
        else
        {
            aimDir = Vector2.Lerp(aimDir, aimDirTarget.normalized, 0.45f);
        }

        // Facing follows the sideways sign of the aim, or of the wall normal while sliding. A zero
        // result keeps the previous facing.
        if (!DASHING)
        {
            int newlookdir = Mathf.RoundToInt(Mathf.Sign(Vector2.Dot(aimDir, Uhh.Perp(resolver.gravity))));

            if (WALLSLIDING)
            {
                newlookdir = (int)Mathf.Sign(Vector2.Dot(defaultAimDir, Uhh.Perp(resolver.gravity)));
            }

            if (newlookdir != 0)
                anim.lookdir = newlookdir;
        }

        Debug.DrawRay(POS, AIMDIR, Color.white);
        Debug.DrawRay(POS + Uhh.Perp(AIMDIR) * clookdir * 0.1f, AIMDIR, Color.black);
        Debug.DrawRay(POS - Uhh.Perp(AIMDIR) * clookdir * 0.1f, AIMDIR, Color.grey);
    }

    int colorID = -1;
    /// <summary>
    /// -1 means no color override, so the control id picks the color.
    /// </summary>
    public int COLOR_ID { get { return colorID != -1 ? colorID : controlid; } }

    public void SetColorID(int colorID)
    {
        this.colorID = colorID;
    }

    /// <summary>
    /// Binds input to the Rewired player with this id and lights any DualShock 4 light bar in the
    /// player color.
    /// </summary>
    public void SetControlID(int id)
    {
        controlid = id;
        rewired = ReInput.players.GetPlayer(controlid);

        foreach(Joystick j in rewired.controllers.Joysticks)
        {
            IDualShock4Extension ds4 = j.GetExtension<IDualShock4Extension>();

            if(ds4 != null)
                ds4.SetLightColor(PlayerColor());
        }
    }

    public Color PlayerColor()
    {
        return ColorScheme.Player(COLOR_ID);
    }

    void UpdateColors()
    {
        anim.COLOR = PlayerColor();
    }

    int comboCoins;
    float comboCoinDelay;

    /// <summary>
    /// Each coin adds the current combo level to the score and stats. The sound parameter is the
    /// streak count before this coin.
    /// </summary>
    public void PickupComboCoin(Vector2 pos)
    {
        God.COMBO.Ding(1);
        int lvl = God.COMBO.CUR_LEVEL;
        God.COMBO.score += lvl;

        STATS.AddTo(IkkStats.score, lvl);
        SFXBrain.Play("ui/combocoinPickup", this, "ComboCoinAmount", comboCoins);

        comboCoins++;
        comboCoinDelay = 1;
    }

    bool wasgrounded = false;

    /// <summary>
    /// Picks the clip, scale punch and target rotation for the current state. It is skipped while
    /// frozen or disabled. wasgrounded marks the landing frame, so the squash and land sound play
    /// once.
    /// </summary>
    void HandleAnimations()
    {
        if (resolver.FREEZE)
        {
            return;
        }

        if (resolver.DISABLED)
        {
            return;
        }

        if (colorID == -1)
        {
            anim.COLOR = ColorScheme.Player(controlid);
        }
        else
        {
            anim.COLOR = ColorScheme.Player(colorID);
        }

        if (DROPLET)
        {
            if (resolver.GROUNDED)
            {
                if (!wasgrounded)
                {
                    anim.SCALE = new Vector2(0.8f, 1.4f);
                    anim.ROT = resolver.GROUNDNORMAL;

                    SFXBrain.Play("sfx/player/land", this);
                }

                anim.Load("dropidle", true, true);
                anim.ROT = anim.TARROT = resolver.GROUNDNORMAL;
            }
            else
            {
                anim.Load("droplet", true, true);
                anim.TARROT = resolver.VEL;
            }
        }
        else if (DASHING)
        {
            anim.Load("droplet", true, true);
            anim.TARROT = dashDir;
        }
        else if (resolver.InWATER)
        {
            if (resolver.IS_MOVING)
            {
                anim.Load("run", true, true);

                if (anim.FRAME == 0)
                {
                    SFXBrain.Play("sfx/player/swim", this);
                }
            }
            else
            {
                anim.Load("jump", true, true);
            }

            anim.TARROT = AIMDIR;
        }
        else if (resolver.WEIGHTLESS)
        {
            if (resolver.IS_MOVING)
            {
                anim.Load("run", true, true);
            }
            else
            {
                anim.Load("jump", true, true);
            }

            anim.TARROT = AIMDIR;
        }
        else if (resolver.GROUNDED || buildingAirJump)
        {
            // An air jump that is still pending uses the grounded clips. The land sound plays only
            // on real contact.
            if (!wasgrounded)
            {
                anim.SCALE = new Vector2(1.3f, 0.8f);

                if (resolver.GROUNDED)
                {
                    SFXBrain.Play("sfx/player/land", this);
                }
            }

            if (resolver.IS_MOVING && !resolver.WALLED)
            {
                anim.Load("run", true, true);
            }
            else
            {
                anim.Load("idle", true, true);
            }

            anim.TARROT = resolver.GROUNDNORMAL;
        }
        else if ((timeSinceWalled < 0.125f || (timeSinceJumped > 0.25f && resolver.WALLED)))
        {
            if (anim.CURANIMNAME != "walled")
            {
                anim.ROT = resolver.WALLNORMAL;
                anim.SCALE = new Vector2(1.3f, 0.8f);
            }

            anim.Load("walled", true, true);
            anim.TARROT = resolver.WALLNORMAL;
            resolver.LOOKDIR = 1;
            if (Vector2.Dot(resolver.WALLNORMAL, Uhh.Perp(-resolver.gravity)) < 0)
            {
                resolver.LOOKDIR = resolver.LOOKDIR * -1;
            }
        }
        else
        {
            // Moving against gravity by more than 0.1 shows the jump clip; anything else shows
            // fall.
            if (Vector2.Dot(resolver.VEL.normalized, resolver.gravity) < -0.1f)
            {
                anim.Load("jump", true, true);
            }
            else
            {
                anim.Load("fall", true, true);
            }

            anim.TARROT = Vector2.Lerp(anim.TARROT, -resolver.gravity, 0.3f);
        }

        wasgrounded = resolver.GROUNDED;
    }
}
