/*
 * Health, stun, screen visibility and water state for one game object, plus events that other code
 * subscribes to. Awake caches the sibling components and marks the agent fake when no Resolver is
 * present. Start then adds real agents to God's lists, and OnDestroy removes them. Each Update
 * counts down stun, releases a frozen rotation, raises onFloored (which Awake wires to Die) for
 * agents that fall below the level floor, refreshes the onscreen flag and tracks water entry.
 * Hurt, Die, Push, Bleed and Spin all work through the cached Resolver and Anim.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class Agent : MonoBehaviour {
    public delegate void Happening();
    public delegate void Interaction(Agent subject);

    /// <summary>
    /// Starting health. Awake copies it into maxhp and curhp, and AlterHP rewrites all three.
    /// </summary>
    public int hp = 1;
    List<Hitbox> hitboxes = new List<Hitbox>();

    public bool avoidigle = true;

    public Interaction onHurt;
    public Interaction onBopDeflect;
    public Interaction onBopped;
    public Interaction onPickedUpCoin;
    public Happening onDeath;
    public Happening onFloored;

    public bool getsCollectibles;

    Collectable collectable;
    IkkGear gear;
    Enemy enemy;
    Ikk ikk;
    TileLight light;
    Resolver resolver;
    Anim anim;
    SFX sfx;
    ColorBrain colorBrain;

    #region BASICS
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public Resolver RESOLVER {
        get {
            return resolver;
        }
    }
    public TileLight LIGHT {
        get {
            return light;
        }
    }
    public Anim ANIM {
        get {
            return anim;
        }
        set {
            anim = value;
        }
    }
    public Vector2 FORWARD {
        get {
            return Uhh.Perp(anim.ROT) * -anim.lookdir;
        }
    }
    public bool STUNNED {
        get {
            return stuntimer > 0;
        }
        set {
            // Setting true restarts the timer at hurtStunLength (0.75 s unless STUNLENGTH changes
            // it). Setting false stores -1, which the getter reads as not stunned.
            stuntimer = value ? hurtStunLength : -1;
        }
    }
    public bool SNAKEFOOD {
        get {
            return snakeFood;
        }
        set {
            snakeFood = value;
        }
    }
    float stuntimer;
    #endregion

    [HideInInspector]
    public bool getstuck;
    [HideInInspector]
    public bool stucklast;
    [HideInInspector]
    public int countTowardsSnakeSpotlightAegro;

    #region CONTROLLED
    public bool CONTROLLABLE {
        get { return !IsIKK || ikk.CONTROLLABLE; }
    }
    #endregion

    #region ATTRIBUTES
    bool snakeFood;
    public float HP {
        get { return curhp; }
        set { curhp = value; }
    }
    public float STUNLENGTH {
        get {
            return hurtStunLength;
        }
        set {
            hurtStunLength = value;
        }
    }
    public bool HASSOUNDS {
        get { return sfx != null; }
    }
    public bool DEAD {
        get { return curhp <= 0; }
        // Setting false brings the agent back with exactly 1 HP, not with maxhp.
        set { curhp = value ? 0 : 1; }
    }
    public float MAX_HP {
        get { return maxhp; }
        set { maxhp = value; }
    }
    public bool REAL {
        get { return !fake; }
    }
    public SFX SFX {
        get {
            return sfx;
        }
    }

    public float maxhp;
    public float curhp;
    float hurtStunLength = 0.75f;
    #endregion

    public void SetStunned(float time) {
        stuntimer = time;
    }

    public void AlterHP(float multiplier) {
        // Multipliers above 1 are scaled down before use. With hp 3 and multiplier 2, the factor
        // becomes 1.32, and 3 × 1.32 = 3.96 rounds up to 4. Multipliers at or below 1 apply as
        // given: 3 × 0.5 = 1.5 rounds up to 2. Current HP is then refilled to the new maximum.
        if (multiplier > 1) multiplier *= 0.66f;
        hp = Mathf.CeilToInt(hp * multiplier);
        maxhp = curhp = hp;
    }

    #region INDENTIFIERS
    public bool IsCOLLECTABLE {
        get { return collectable != null; }
    }
    public bool IsENEMY {
        get { return enemy != null; }
    }
    public bool IsIKK {
        get { return ikk != null; }
    }
    public bool IsGEAR {
        get { return gear != null; }
    }

    public Collectable COLLECTABLE {
        get { return collectable; }
    }
    public IkkGear GEAR {
        get { return gear; }
    }
    public Enemy ENEMY {
        get { return enemy; }
    }
    public Ikk IKK {
        get { return ikk; }
    }
    public ColorBrain COLORBRAIN {
        get {
            return colorBrain;
        }
    }

    bool fake;
    #endregion

    #region QUIRKS
    public bool careAboutWater = true;
    #endregion

    void Awake() {
        ikk = GetComponent<Ikk>();
        enemy = GetComponent<Enemy>();
        gear = GetComponent<IkkGear>();
        collectable = GetComponent<Collectable>();
        anim = GetComponent<Anim>();
        light = GetComponent<TileLight>();
        sfx = GetComponent<SFX>();
        colorBrain = GetComponent<ColorBrain>();
        resolver = GetComponent<Resolver>();

        foreach (var h in GetComponentsInChildren<Hitbox>()) hitboxes.Add(h);

        maxhp = curhp = hp;
        // A fake agent reports REAL as false. It is never registered with God, and it skips water
        // effects, Push, Bleed and the stun part of Hurt.
        if (resolver == null) fake = true;

        onFloored += OnFloored;
    }

    void Start() {
        AddToGodLists();
    }

    public void AddToGodLists() {
        if (!REAL) return;
        // Collectables never go into AGENTS. The Contains checks let this run again without adding
        // duplicates.
        if (!COLLECTABLE && !God.AGENTS.Contains(this)) God.AGENTS.Add(this);
        if (IsIKK && !God.IKKS.Contains(this)) God.IKKS.Add(this);
        if (IsENEMY && !God.ENEMIES.Contains(this)) God.ENEMIES.Add(this);
    }

    void OnDestroy() {
        // If any of God's lists is null, nothing is removed.
        if (God.AGENTS == null || God.IKKS == null || God.ENEMIES == null) return;
        if (IsIKK) God.IKKS.Remove(this);
        if (IsENEMY) God.ENEMIES.Remove(this);
        God.AGENTS.Remove(this);
    }

    void OnFloored() {
        Die();
    }

    void Update() {

        // Dead agents parked at God's nowhere position skip the whole update.
        if (DEAD && God.IsNowhere(this)) return;

        if (STUNNED) {
            // Stun only counts down while grounded or weightless, so an agent knocked into the air
            // stays stunned until it lands.
            if (resolver.GROUNDED || resolver.WEIGHTLESS) {
                stuntimer -= Time.deltaTime;
            }
        }

        // Hurt freezes the Anim rotation. This releases it once the Resolver's own freeze has
        // ended.
        if (resolver != null && anim != null
            && anim.freezeRotation && !resolver.FREEZE) {
            anim.freezeRotation = false;
        }

        if (REAL && !SNAKEFOOD) {
            // onFloored fires only when fall flooring is on, the agent is below the floor,
            // Uhh.Onscreen(POS, 10) is false and God.IsSomewhere(POS) holds. Snake food and fake
            // agents are exempt.
            if (CurrentLevel.FALLFLOORING && POS.y < CurrentLevel.FLOOR
            && !Uhh.Onscreen(POS, 10) && God.IsSomewhere(POS) && onFloored != null) onFloored();
        }

        CheckIfOnScreen();

        // Water state is only tracked while onscreen, so wasunderwater can be stale when the agent
        // comes back into view.
        if (careAboutWater && REAL && !OFFSCREEN) UpdateUnderWater(resolver.InWATER);
    }

    bool wasunderwater;
    /// <summary>
    /// Compares this frame's water state with the previous one. On a change, a splash appears only
    /// if more than 0.5 s have passed since the last change and the speed is above 0.1. Entering
    /// throws one particle against the velocity; leaving throws three along it. The timer resets on
    /// every change, so an agent bobbing at the surface does not splash each time it crosses.
    /// </summary>
    public void UpdateUnderWater(bool inwater) {
        float splashforce = 15;
        if (wasunderwater != inwater) {
            if (timesinceWaterChange > 0.5f) {
                if (resolver.VEL.magnitude > 0.1f) {
                    if (inwater) {
                        ParticleBrain.WaterSplash(POS, -resolver.VEL.normalized * splashforce, 1);
                    } else {
                        ParticleBrain.WaterSplash(POS, resolver.VEL.normalized * splashforce, 3);
                    }
                }
            }
            timesinceWaterChange = 0;
        }
        wasunderwater = inwater;
        // Capping the timer keeps it from growing without end while the state stays the same.
        if (timesinceWaterChange < 10) timesinceWaterChange += Time.deltaTime;
        if (!inwater) return;

        if (resolver.DISABLED) return;
        // Gear that an owner is holding makes no bubbles.
        if (IsGEAR && GEAR.HAS_OWNER) return;

        // Faster movement drains the delay faster. At speed 4 the rate is 1 + 4 × 0.75 = 4 per
        // second, so the 2.5 s delay lasts 0.625 s. Speed is clamped at 10, which gives at most
        // 8.5 times the base rate.
        bubbleDelay -= Time.deltaTime * (1 + Mathf.Clamp(resolver.VEL.magnitude, 0, 10) * 0.75f);
        if (bubbleDelay < 0) {
            bubbleDelay = 2.5f;
            ParticleBrain.WaterBubble(POS, resolver.VEL * 0.25f);
        }
    }
    float bubbleDelay;
    float timesinceWaterChange;


    #region DEATH

    bool immortal;
    public bool IMMORTAL { get { return immortal; } }
    public void SetImmortal(bool value = true) { immortal = value; }

    /// <summary>
    /// HP is set to 0 even for immortal agents, so they read as DEAD but stay in the scene.
    /// Collectables are moved to God.NOWHERE and have collision disabled instead of being
    /// destroyed, which matches the early return in Update.
    /// </summary>
    public void Die() {
        HP = 0;
        if (!immortal) {
            if (COLORBRAIN != null) COLORBRAIN.UpdateColors();
            if (onDeath != null) onDeath();
            if (IsCOLLECTABLE) {
                POS = God.NOWHERE;
                if (REAL) resolver.COLTYPE = Resolver.CollisionType.disabled;
            } else Destroy(gameObject);
        }
    }
    #endregion

    #region OFFSCREEN
    float onscreenCheckDelay;
    bool offscreen;
    float offscreenDistance = 5;

    public bool OFFSCREEN {
        get {
            return offscreen;
        }
    }
    public bool ONSCREEN {
        get {
            return !offscreen;
        }
    }
    public float OFFSCREENDISTANCE {
        get {
            return offscreenDistance;
        }
        set {
            offscreenDistance = value;
        }
    }
    void CheckIfOnScreen() {
        onscreenCheckDelay -= Time.deltaTime;
        if (onscreenCheckDelay < 0) {
            offscreen = Uhh.Offscreen(POS, offscreenDistance);
            // A random 0.25–0.5 s delay spreads these checks across frames instead of running them
            // every frame.
            onscreenCheckDelay = Random.Range(0.25f, 0.5f);
        }
    }
    #endregion

    public void Sweat() {
        anim.SCALE = new Vector2(1.2f, 0.8f);
    }

    #region HURT
    bool avoidHurt;
    float lastHurtAmount;
    public float LAST_HURT_AMOUNT {
        get {
            return lastHurtAmount;
        }
    }

    /// <summary>
    /// Sets a flag that the next non-fake Hurt consumes to refund its damage. Hurt calls onHurt
    /// before it checks the flag, so an onHurt handler can cancel the hit it is reacting to.
    /// </summary>
    public void CancelHurt() {
        avoidHurt = true;
    }

    public void Hurt(Agent caller, float dmg = 1) {
        if (IsIKK && caller != null && caller.IsIKK && !GameSettings.FRIENDLYFIRE) return; // avoid friendlyfire

        if (DEAD) return;

        // A stunned player ignores hits, and that stun only counts down while grounded or
        // weightless.
        if (IsIKK && STUNNED) return; //don't hurt already hit player

        // Damage is subtracted before onHurt runs, so handlers see the reduced HP. Fake agents
        // return before the refund check, which means they keep the damage and only die.
        lastHurtAmount = dmg;
        curhp -= dmg;
        if (onHurt != null) {
            onHurt(caller);
        }

        if (!REAL) {
            if (DEAD) Die();
            return;
        }

        if (avoidHurt) {
            curhp += dmg;
            avoidHurt = false;
        } else {
            resolver.Freeze(0.05f);
            STUNNED = true;
            if (anim != null) {
                anim.freezeRotation = true;
                anim.Blink(0.125f);
                if (DEAD) anim.Blink(0.01f);
            }

            // The combo only grows when a player damages a coin-dropping enemy outside chill
            // levels.
            if (caller != null
                && caller.IsIKK
                && !CurrentLevel.IsCHILL
                && IsENEMY
                && enemy.dropCoins) God.COMBO.DamageHappened(); // increase combo!!

        }

        if (DEAD) Die();
    }
    #endregion

    public void Push(Vector2 pos, Vector2 dir, float forceMitigation = 0) {
        if (!REAL) return;

        // a measures how well the push lines up with the current velocity, clamped to 0..1. When a
        // is 1, dir is simply added to the velocity. When a is 0 (opposite or perpendicular), the
        // velocity moves toward dir by 1 − forceMitigation, so with no mitigation it becomes dir.
        float a = Mathf.Clamp01(Vector2.Dot(dir.normalized, resolver.VEL.normalized));
        resolver.VEL = Vector2.Lerp(resolver.VEL + dir * a, dir, (1 - a) * (1 - forceMitigation));

        if (resolver.GROUNDED) {
            // A grounded agent has its velocity replaced: resolver.gravity is subtracted from the
            // normalized direction, and the result is scaled by the push's length.
            resolver.VEL = (dir.normalized - resolver.gravity) * dir.magnitude;
        }
    }

    public void Bleed(int dmg, Vector2 pos, Vector2 dir) {
        if (!REAL) return;
        if (offscreen) return;

        // One particle per damage point plus one, at most 7, and at most 3 once the unchill combo
        // level reaches 10. For example, dmg 2 gives 3 particles.
        int amount = 1 + dmg;
        float a = Mathf.Clamp(amount, 0, 7);
        if (God.COMBO.CUR_LEVEL_UNCHILL >= 10) if (a > 3f) a = 3f;

        for (int i = 0; i < a; i++) {
            // Offsets alternate in side and grow: i = 0 gives −30°, i = 1 gives 60°, i = 2 gives
            // −90°. Each offset is added at half length to the normalized direction.
            float angle = i + 1; if (i % 2 == 0) angle *= -1;
            Vector2 d = dir.normalized + Uhh.VectorFromAngle(angle * 30) * 0.5f;
            ParticleBrain.Blood(pos, d * Random.Range(20f, 30f), anim.COLOR);
        }
    }

    public void Spin(float speed = 77f) {
        if (offscreen) return;
        if (resolver.COLTYPE == Resolver.CollisionType.disabled) return;

        // Spin speed comes from vertical speed. Light agents (weight below 1) use horizontal speed
        // instead when it is larger. The direction follows LOOKDIR.
        float added = Mathf.Abs(resolver.VEL.y);
        if (resolver.weight < 1 && added < Mathf.Abs(resolver.VEL.x)) added = Mathf.Abs(resolver.VEL.x);

        // If Anim handles rotation, the transform is turned directly. Otherwise the Anim's target
        // rotation vector is turned.
        if (anim.handleRotation) ROT += added * resolver.LOOKDIR * Time.deltaTime * speed;
        else {
            float a = Uhh.AngleFromVector(anim.TARROT);
            a += added * resolver.LOOKDIR * Time.deltaTime * speed;
            anim.TARROT = Uhh.VectorFromAngle(a);
        }
    }

    public void SetHitboxEnabled(bool value) {
        for (int i = 0; i < hitboxes.Count; i++) hitboxes[i].gameObject.SetActive(value);
    }

    public void KeepAwayFromOthers(float distanceToKeep = 2) {
        if (offscreen) return;

        // Looks for the closest enemy within distanceToKeep that passes both God.OnScreen and
        // God.Avoidigle.
        Agent other = God.ClosestEnemy(this, distanceToKeep, new Func<Agent, Agent, bool>[] { God.OnScreen, God.Avoidigle });
        if (other != null) {
            Debug.DrawRay(POS, other.POS - POS, Color.white);
            var difference = POS - other.POS;
            // The push weakens linearly with distance. At distance 0.5 with distanceToKeep 2 the
            // factor is 0.75, applied at 200 per second.
            difference = (difference.normalized) * (1 - Mathf.Clamp01(difference.magnitude / distanceToKeep));
            resolver.VEL += difference * Time.deltaTime * 200;
        }
    }

    /// <summary>
    /// For each solid collider within 7.5 that is nearer than the best so far, casts a ray slightly
    /// past its closest point and keeps the hit normal. The result is negated, so with nothing
    /// found it returns down.
    /// </summary>
    public Vector2 FindClosestSolidNormal() {
        float shortest = 7.5f;
        Vector2 ret = Vector2.up;
        var cols = Physics2D.OverlapCircleAll(POS, shortest, God.SOLIDMASK);
        for (int i = 0; i < cols.Length; i++) {
            Vector2 closest = cols[i].ClosestPoint(POS) - POS;
            float mag = closest.magnitude;
            if (mag < shortest) {
                shortest = mag;
                RaycastHit2D hit = Physics2D.Raycast(POS, closest.normalized, closest.magnitude + 0.1f, God.SOLIDMASK);
                if (hit) ret = hit.normal;
            }
        }
        return -ret;
    }
}
