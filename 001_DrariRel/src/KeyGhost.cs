/*
 * Runs a floating eye that chases the nearest controllable player, can be knocked out for timed
 * spells, and can be pulled into a final boss's eye socket. Update is the hub: FindPlayer rebinds
 * the target, then following, holding, the disable countdown, spacing from other eyes and visual
 * updates run in that order. disableTimer carries the disabled state: 0 or above means disabled,
 * and StopDisabled parks it at -1. openess is eased in UpdateAnimations; it sizes the pupil, iris
 * and eye white and gates CAN_SHOOT. On game over the eyes line up at the screen bottom.
 */
using UnityEngine;

public class KeyGhost : MonoBehaviour
{
    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public Vector2 LOCPOS
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float LOCROT
    {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }
    //I shoot
    public bool CAN_SHOOT
    {
        // Active eyes ease toward an openness of 0.9 to 1 and disabled ones toward 0.1 to 0.2, so
        // only an active eye passes 0.75.
        get { return openess > 0.75f; }
    }
    //I aim
    public Vector2 AIM
    {
        // UpdateAnimations moves the pupil toward the followed player, so this points where the
        // eye is looking.
        get { return (pupil.POS - POS).normalized; }
    }
    //I am bound to someone
    public bool IS_FOLLOWING
    {
        get { return player != null; }
    }
    //I am disabled
    public bool DISABLED
    {
        // The field starts at 0, so an eye counts as disabled from the moment it is created.
        get { return disableTimer >= 0; }
    }
    public bool BEING_HELD
    {
        get { return holdingMe != null; }
    }

    public float speed = 20;
    /// <summary>
    /// Follow speed swings by up to speedFlux with a sine: 20 ± 9 spans 11 to 29.
    /// </summary>
    public float speedFlux = 9;
    public float sizemod = 1;

    public CircleCollider2D circ;
    /// <summary>
    /// This holds half the designed radius. The radius is later set to twice this times a size
    /// factor, which gives back the designed size at factor 1.
    /// </summary>
    float baseRadius;
    public int index;
    Hitbox hitbox;
    DoubleSine dsine;
    DoubleSine dsine2;
    [HideInInspector]
    public Agent agent;
    public Ikk player = null;
    public void GetHeld(Transform subject)
    {
        // Only the first call takes effect. A held eye keeps its holder until ReleaseHolding or
        // BossDeath clears it.
        if (!BEING_HELD)
        {
            holdingMe = subject;
            holdsuckspeed = 1;
            Squish(1);
            hitbox = GetComponentInChildren<Hitbox>(true);
            hitbox.boppable = true;
        }
    }
    public void Squish(float openessTarget)
    {
        agent.ANIM.SCALE = new Vector2(.95f, 1.05f);
        Vector2 dir = agent.ANIM.ROT.normalized;
        ParticleBrain.Sweat(POS + dir * 3, dir * 20, agent.ANIM.COLOR);
        openess = Mathf.Lerp(openess, openessTarget, 0.5f);
    }
    public void DilatePupil(float size)
    {
        pupil.TARSCALE = Vector2.one * size;
    }
    public void ReleaseHolding()
    {
        if (BEING_HELD)
        {
            holdingMe = null;
            Squish(1);
        }
    }
    float disableTimer;
    public Anim shine;
    public Anim shine2;
    public Anim pupil;
    public Anim iris;
    public SpriteRenderer eyeWhite;
    ColorBrain shineBrain;
    ColorBrain pupilBrain;
    FinalBoss finalboss;
    bool hasFinalboss;
    Transform holdingMe;
    bool inGrip;
    float holdsuckspeed;
    public Vector2 shinePos1;
    public Vector2 shinePos2;
    void UpdateHolding()
    {
        Vector2 dest = holdingMe.position;
        Vector2 toDest = dest - POS;
        // Once gripped, the eye snaps to the holder every frame wherever the holder moves. The
        // 1-unit capture distance only matters before the first grip.
        if (toDest.magnitude < 1 || inGrip)
        {
            agent.RESOLVER.VEL = Vector2.zero;
            POS = dest;
            if (!inGrip)
            {
                agent.ANIM.SCALE = new Vector2(.95f, 1.05f);
                openess *= 0.5f;
                Vector2 dir = toDest.normalized;
                ParticleBrain.Sweat(POS + dir * 3, dir * 20 + Uhh.RandomVector(5), ColorScheme.WATER);
                ParticleBrain.Sweat(POS + dir * 3, -dir * 20 + Uhh.RandomVector(5), ColorScheme.WATER);
                SFXBrain.Play("sfx/Friendemies/grannyBoss/bigeyeattach");
                inGrip = true;
            }
            ROT = Mathf.LerpAngle(ROT, 0, 0.2f);
        }
        else
        {
            // The pull grows with distance and with holdsuckspeed. holdsuckspeed rises each second
            // by four times its own value, roughly e^(4t), so it reaches about 55 after one second
            // of pulling.
            agent.RESOLVER.VEL += toDest * (holdsuckspeed * Time.deltaTime);
            holdsuckspeed += Time.deltaTime * (holdsuckspeed * 4);
            agent.Spin(77);
            if (inGrip)
            {
                SFXBrain.Play("sfx/Friendemies/grannyBoss/bigeyedetach");
                inGrip = false;
            }
        }
    }
    public void Setup(int index)
    {
        // The boss is looked up again on every call. An eye spawned before the boss therefore
        // attaches on a later FindPlayer pass once a player is found.
        finalboss = FindObjectOfType<FinalBoss>();
        if (finalboss != null)
        {
            // Hooks the boss hurt handler only when not already held; Setup is called again from
            // FindPlayer, so the handler is taken off first and is never hooked twice.
            if (!BEING_HELD)
            {
                agent.onHurt -= finalboss.ShotInEye;
                agent.onHurt += finalboss.ShotInEye;
            }
            GetHeld(finalboss.GetFreeEyeSocket(index));
            hasFinalboss = true;
        }
        this.index = index;
    }
    void Awake()
    {
        agent = GetComponent<Agent>();
        shineBrain = shine.gameObject.GetComponent<ColorBrain>();
        pupilBrain = pupil.gameObject.GetComponent<ColorBrain>();
        transform.localScale = Vector2.zero;
    }
    void Start()
    {
        agent.onHurt += OnHurt;
        agent.onBopped += OnBopped;
        agent.SetImmortal(true);
        dsine = new DoubleSine();
        dsine2 = new DoubleSine();
        // The timer field defaults to 0, so this call counts as already disabled and skips the
        // squash. The later SetDisabled(5) replaces it, so the eye starts with a 5-second disable.
        SetDisabled(0.25f);
        baseRadius = circ.radius * 0.5f;
        // Each eye gets a band of five sorting orders above 750. Index 0 uses 755 for the body,
        // 756 for the white, 757 for the iris, 758 for the pupil and 759 for both shines.
        agent.ANIM.SORTINGORDER = 750 + (index + 1) * 5;
        eyeWhite.sortingOrder = agent.ANIM.SORTINGORDER + 1;
        pupil.SORTINGORDER = agent.ANIM.SORTINGORDER + 3;
        iris.SORTINGORDER = agent.ANIM.SORTINGORDER + 2;
        shine.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
        shine2.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
        agent.ANIM.SCALE = agent.ANIM.TARSCALE = Vector2.zero;
        pupil.SCALE = pupil.TARSCALE = Vector2.zero;
        iris.SCALE = iris.TARSCALE = Vector2.zero;
        shine.SCALE = shine.TARSCALE = Vector2.zero;
        shine2.SCALE = shine2.TARSCALE = Vector2.zero;
        eyeWhite.transform.localScale = Vector2.zero;
        SetDisabled(5);
        agent.OFFSCREENDISTANCE = 0;
    }
    void OnHurt(Agent caller)
    {
        SetDisabled(6);
        SFXBrain.Play("sfx/Friendemies/grannyBoss/hurtEye");
        ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
        Vector2 dir = (caller.POS - POS).normalized;
        ParticleBrain.Sweat(POS + dir * 3, dir * 20, ColorScheme.WATER);
    }
    void OnBopped(Agent caller)
    {
        SetDisabled(2.5f);
        SFXBrain.Play("sfx/Friendemies/grannyBoss/dashEye");
        ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
    }

    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
        // Drag applies only to a free, disabled eye: its velocity keeps 0.9925 of itself each
        // physics step.
        if (DISABLED && !BEING_HELD)
            agent.RESOLVER.VEL *= 0.9925f;
    }
    void Update()
    {
        transform.localScale = Vector2.Lerp(transform.localScale, Vector2.one, 0.2f);
        dsine.Update(Time.deltaTime);
        dsine2.Update(Time.deltaTime * 4);
        // After the boss dies the eye stays disabled and drifts upward, gaining 10 units per
        // second of speed each second.
        if (hasFinalboss && finalboss.DEAD)
        {
            SetDisabled(2.5f);
            agent.RESOLVER.VEL += Vector2.up * (Time.deltaTime * 10);
        }
        if (GameSettings.GAMEOVER)
        {
            // Game over forces the eye active, so DISABLED is false, and then lifts every part
            // onto the UI layer at order 9001 and above.
            if (DISABLED)
                StopDisabled();
            pupil.REN.sortingLayerName =
            shine.REN.sortingLayerName =
            shine2.REN.sortingLayerName =
            agent.ANIM.REN.sortingLayerName =
            iris.REN.sortingLayerName =
            eyeWhite.sortingLayerName = "UI";
            agent.ANIM.SORTINGORDER = 9001;
            eyeWhite.sortingOrder = agent.ANIM.SORTINGORDER + 1;
            iris.SORTINGORDER = agent.ANIM.SORTINGORDER + 2;
            pupil.SORTINGORDER = agent.ANIM.SORTINGORDER + 3;
            shine.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
            shine2.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
            // Eyes line up 6 units above the screen bottom, 8 units apart: index 0 at -8, index 1
            // at 0 and index 2 at +8.
            Vector2 target = Uhh.ScreenBottom() + Vector2.up * 6;
            float spacing = 8;
            target += Vector2.left * spacing + Vector2.right * index * spacing;
            FollowPosition(target);
            UpdateAnimations(1);
        }
        else
        {
            FindPlayer();
            if (!BEING_HELD)
            {
                if (!DISABLED)
                {
                    FollowPlayer();
                }
                else
                {
                    KeepDistance();
                }
                if (!GameSettings.FINALBOSS_OVERLAY && !hasFinalboss)
                {
                    StayOnScreen();
                }

                // Without a usable player, the timer is re-armed to 1 second every frame. The
                // question mark shows only on the frame the eye goes from active to disabled.
                if (player == null || player.DROPLET)
                {
                    if (!DISABLED)
                        ParticleBrain.Question(POS, agent.ANIM.COLOR);
                    SetDisabled(1);
                }
            }
            if (BEING_HELD)
            {
                UpdateHolding();
            }
            else
            {
                if (inGrip)
                {
                    SFXBrain.Play("sfx/Friendemies/grannyBoss/bigeyedetach");
                    inGrip = false;
                }
            }

            // In friendly and bonus levels the timer is re-armed every frame, so the eye never
            // becomes active.
            if (CurrentLevel.IsFRIENDLY || CurrentLevel.IsBONUS_LEVEL)
            {
                SetDisabled(2.5f);
            }

            if (DISABLED)
            {
                // The countdown runs only outside game over. Crossing below 0 calls StopDisabled,
                // which parks the timer at -1; for example, 0.01 minus a 0.016 frame gives -0.006.
                disableTimer -= Time.deltaTime;
                if (!DISABLED)
                    StopDisabled();
            }

            if (!BEING_HELD)
            {
                KeepFromOtherEyes();
            }
            agent.HP = 666;
            float ghostmod = 1;
            if (BEING_HELD)
            {
                agent.RESOLVER.TERMINALVELOCITY = 50;
                UpdateEyeShines(this.sizemod);
            }
            else if (IS_FOLLOWING)
            {
                // A player ghostmod of 1 gives a size factor of 0.8, a terminal velocity of 10.5
                // and a collider radius of 1.6 times baseRadius.
                ghostmod = 1f - (player.ghostmod * 0.2f);
                agent.RESOLVER.TERMINALVELOCITY = 17.5f - player.ghostmod * 7;
                circ.radius = baseRadius * ghostmod * 2;
                UpdateEyeShines(this.sizemod);
            }
            else
            {
                agent.RESOLVER.TERMINALVELOCITY = 17.5f;
                circ.radius = baseRadius * 2;
                UpdateEyeShines(this.sizemod);
            }
            UpdateAnimations(ghostmod * this.sizemod);
            this.sizemod = Mathf.Lerp(this.sizemod, 1, 0.1f);
        }
    }
    float openess;
    void UpdateEyeShines(float scale)
    {
        shine.TARSCALE = new Vector2(1.5f, 1) * scale;
        shine2.TARSCALE = new Vector2(.8f, .8f) * scale;
        // Highlight offsets scale with the body's x scale. shine2's wobble is rotated 130 to 190
        // degrees from shine's, so the two highlights drift apart.
        shine.POS = POS + shinePos1 * agent.ANIM.SCALE.x + dsine2.Dir() * 0.025f;
        shine2.POS = POS + shinePos2 * agent.ANIM.SCALE.x + Uhh.RotatedVector(dsine2.Dir(), (160 + 30f * Mathf.Sin(dsine.sine1))) * 0.025f;
        shine.TARROT = shinePos1;
        shine2.TARROT = shinePos2;
    }
    void UpdateAnimations(float ghostmod)
    {
        if (agent.STUNNED)//shaking eyes
        {
            // Stunned pupils jitter, circle once per second and shrink toward the centre by 1%
            // each frame.
            pupil.LOCPOS = Uhh.RotatedVector(pupil.LOCPOS + dsine2.Dir() * 0.05f, Time.deltaTime * 360) * 0.99f;
            iris.LOCPOS = Uhh.RotatedVector(iris.LOCPOS + dsine2.Dir() * 0.06f, Time.deltaTime * 360) * 0.99f;
        }
        else if (DISABLED || GameSettings.GAMEOVER)
        {
            float wobble = 0.01f;
            // Wobble rises as the last second runs out: a timer of 0.5 gives 0.15. At game over
            // the timer is -1, which gives 0.6.
            if (disableTimer < 1)
            {
                wobble = (0.3f * (1 - disableTimer));
            }
            pupil.LOCPOS = Vector2.Lerp(pupil.LOCPOS, Vector2.up * .5f + dsine2.Dir() * (wobble), 0.1f);
            iris.LOCPOS = Vector2.Lerp(iris.LOCPOS, Vector2.up * .5f + dsine2.Dir() * (wobble), 0.1f);
        }
        else
        {
            if (IS_FOLLOWING)
            {
                // The look offset is a tenth of the distance to the player, capped at 1 unit.
                Vector2 lookDir = (player.POS - POS) * 0.1f;
                if (lookDir.magnitude > 1)
                        lookDir = lookDir.normalized;
                pupil.POS = Vector2.Lerp(pupil.POS, POS + lookDir + dsine2.Dir() * 0.2f, 0.05f);
                iris.POS = Vector2.Lerp(iris.POS, POS + lookDir + dsine2.Dir() * 0.2f, 0.05f);
            }
        }
        float opennessTarget = 0;
        if (hasFinalboss && finalboss.DEAD)
        {
            BossDeath();
            // The target hovers around 0.02 ± 0.1, so the eye stays nearly shut.
            opennessTarget = (0.2f + Mathf.Sin(dsine.sine1)) * 0.1f;
        }
        else if (agent.STUNNED)
        {
            opennessTarget = -1;
        }
        else if (DISABLED)
        {
            opennessTarget = 0.15f;
        }
        else
        {
            opennessTarget = 0.95f;
        }
        // Pupil lightness stays 0 while more than a second of disable remains, then climbs to
        // 0.25. Active eyes, with the timer at -1, sit at 0.25.
        if (disableTimer > 1)
        {
            pupilBrain.lightness = 0;
        }
        else
        {
            pupilBrain.lightness = 0.25f * (1 - Mathf.Clamp01(disableTimer));
        }
        openess = Mathf.Lerp(openess, Mathf.Clamp01(opennessTarget + Mathf.Sin(dsine.sine1) * 0.05f), 0.1f);
        // An openness of 1 gives a pupil scale of 2.8 and an iris scale of 6. An openness of 0
        // gives 4.4 and 6.4. Both are then multiplied by ghostmod.
        pupil.TARSCALE = Vector2.Lerp(pupil.TARSCALE, Vector2.one * (1.1f - openess * .4f) * 4 * ghostmod, 0.2f);
        iris.TARSCALE = Vector2.Lerp(iris.TARSCALE, Vector2.one * (1.6f - openess * .1f) * 4 * ghostmod, 0.2f);
        agent.ANIM.TARSCALE = Vector2.Lerp(agent.ANIM.TARSCALE, new Vector2(1.05f - openess * 0.05f, .96f + openess * 0.04f) * ghostmod, 0.2f);
        // The white's height follows openness directly, which is what makes the eye look open or
        // shut.
        eyeWhite.transform.localScale = Vector2.Lerp(eyeWhite.transform.localScale, new Vector2(1, openess) * 0.9f * ghostmod, 0.2f);
        eyeWhite.transform.localPosition = dsine.Dir() * 0.05f;
        agent.COLORBRAIN.lightness = 0.05f + openess * 1.1f;
        if (!BEING_HELD)
        {
            ROT = Mathf.Sin(dsine.sine1) * 5;
        }
    }
    void BossDeath()
    {
        holdingMe = null;
    }
    void KeepDistance()
    {
        if (player != null)
        {
            Vector2 diff = player.POS - POS;
            // While disabled, the eye is pushed out to three quarters of CameraBrain.Ortho() from
            // the player. With a value of 20 that makes a 15-unit ring, and the eye only moves
            // when it is inside that ring.
            float minDistance = CameraBrain.Ortho() * .75f;
            if (diff.magnitude < minDistance)
            {
                Vector2 target = player.POS - diff.normalized * minDistance;
                FollowPosition(target);
            }
        }
    }
    public void StopDisabled()
    {
        // Active eyes sort at 1250 and up, above the bands set in Start for any index under 99.
        agent.ANIM.SORTINGORDER = 1250;
        eyeWhite.sortingOrder = agent.ANIM.SORTINGORDER + 1;
        iris.SORTINGORDER = agent.ANIM.SORTINGORDER + 2;
        pupil.SORTINGORDER = agent.ANIM.SORTINGORDER + 3;
        shine.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
        shine2.SORTINGORDER = agent.ANIM.SORTINGORDER + 4;
        if (IS_FOLLOWING)
        {
            Vector2 toPlayer = (player.POS - POS).normalized;
            ParticleBrain.Bloop(POS + toPlayer * 4, toPlayer.normalized, agent.ANIM.COLOR);
        }
        // With no boss present, only the eye at index 0 plays the reaction sound, so several eyes
        // waking together make one sound.
        if (finalboss != null || index == 0)
        {
            SFXBrain.Play("sfx/Friendemies/keyGhosts/react");
        }
        agent.SetHitboxEnabled(true);
        disableTimer = -1f;
        Agent closest = God.ClosestIkk(POS, 666);
        if (closest != null)
        {
            player = closest.IKK;
        }
    }
    public void SetDisabled(float t)
    {
        if (!DISABLED)
            agent.ANIM.SCALE = new Vector2(1.05f, 0.95f);
        agent.SetHitboxEnabled(false);
        // The timer is replaced, not extended: a 6-second disable followed by SetDisabled(1)
        // leaves 1 second.
        disableTimer = t;
    }
    void FollowPlayer()
    {
        if (!IS_FOLLOWING)
        {
            return;
        }
        if (player.agent.SNAKEFOOD || player.dead)
        {
            return;
        }
        FollowPosition(player.POS);
    }
    void FollowPosition(Vector2 target)
    {
        // The direction is a fifth of the offset, capped at length 1. A target 3 units away gives
        // 0.6, and anything past 5 units gives full length.
        Vector2 dir = (target - POS) * 0.2f;
        if (dir.magnitude > 1)
            dir = dir.normalized;
        if (dir.x > 0.05f)
        {
            agent.ANIM.lookdir = 1;
        }
        if (dir.x < -0.05f)
        {
            agent.ANIM.lookdir = -1;
        }
        float sp = speed;

        if (IS_FOLLOWING)
        {
            // A ghostmod of 1 cuts a speed of 20 to about 13.3, and water multiplies the result by
            // 0.75.
            sp /= 1f + player.ghostmod * 0.5f;
        }
        if (agent.RESOLVER.InWATER)
            sp *= 0.75f;
        agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, dir * (sp + Mathf.Sin(dsine.sine1) * speedFlux), 0.01f);
    }
    float playerUpdateTimer;
    void FindPlayer()
    {
        if (GameSettings.GAMEOVER)
        {
            return;
        }
        playerUpdateTimer += Time.deltaTime;
        // Every 1.25 seconds, and never at game over, the closest controllable agent within 666
        // units is taken and Setup reruns. The timer resets even when no agent is found.
        if (playerUpdateTimer > 1.25f)
        {
            Agent dude = God.ClosestIkk(agent, 666, God.Controllable);
            if (dude != null)
            {
                player = dude.IKK;
                Setup(index);
            }
            playerUpdateTimer = 0;
        }
    }
    void KeepFromOtherEyes()
    {
        // General avoidance runs only when this is the sole eye.
        bool otherEyeExists = false;
        foreach (var keyghost in God.KEY_GHOSTS)
        {
            if (keyghost != null)
            {
                if (keyghost != this)
                {
                    Vector2 diff = POS - keyghost.POS;
                    // The push falls linearly from full strength at contact to nothing at 5 units.
                    // Two eyes 2 units apart get a factor of 0.6, which adds 120 units per second
                    // of speed each second away from the other eye.
                    diff = diff.normalized * (1f - Mathf.Clamp01(diff.magnitude / 5));
                    agent.RESOLVER.VEL += diff * Time.deltaTime * 200;
                    otherEyeExists = true;
                }
            }
        }
        if (!otherEyeExists)
        {
            agent.KeepAwayFromOthers(5);
        }
    }
    void StayOnScreen()
    {
        if (player == null || player.dead)
        {
            return;
        }
        if (agent.OFFSCREEN)
        {
            // Off screen, the eye is nudged toward the camera at 7 units per second. Any velocity
            // pointing away from the camera is cancelled, and a pull toward the camera adds 30
            // units per second of speed each second.
            Vector2 toCamera = CameraBrain.POS - POS;
            POS += toCamera.normalized * (Time.deltaTime * 7);
            if (agent.RESOLVER.VEL.magnitude > .01f && Vector2.Dot(agent.RESOLVER.VEL, toCamera) < 0)
            {
                agent.RESOLVER.VEL = Vector2.zero;
            }
            agent.RESOLVER.VEL += toCamera.normalized * Time.deltaTime * 30;
        }
    }
}
