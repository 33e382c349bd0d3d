/*
 * Base projectile. Setup must run after spawning and before the first Update, because it binds the
 * owner, caches components, creates the wobble and sets velocity from the current rotation. Each
 * Update destroys the object if it was marked dead, wobbles its scale, fades slow bullets into the
 * background and calls the virtual Draw. Draw runs one cheap overlap test ahead of the bullet to
 * decide whether agent and solid raycasts are needed, then moves the bullet with decay and weight.
 * Hits go through HitSolid and HitAgent, which bounce, damage or call Die. Die only sets a flag,
 * so removal happens on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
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
    public Agent OWNER
    {
        get { return owner; }
    }
    public Anim ANIM
    {
        get { return anim; }
    }
    public SpriteRenderer REN
    {
        get
        {
            if (anim == null) { return ren; }
            else { return anim.REN; }
        }
    }
    /// <summary>
    /// When false, agents whose animation is blinking are passed over in RayAgents.
    /// </summary>
    public bool hitsBlinking = true;
    public bool customRotation;
    public float movespeed = 15;
    public float speedVariation = 0.1f;
    public float damage = 1;
    /// <summary>
    /// Sideways offset of the two outer rays in RayAgents, and the minimum radius of the overlap
    /// probe in Draw.
    /// </summary>
    public float width = 0.5f;
    /// <summary>
    /// When speedDecay is above zero, a bullet below 5 units/s fades and dies. Below 0.25 it also
    /// stops moving unless weight is set.
    /// </summary>
    public bool dieWithSpeed = true;
    public float speedDecay;
    private float curSpeedDecay;
    public float weight;
    /// <summary>
    /// Bounces taken so far; bounces is the cap, and Setup raises it by bulletBounceMod for IKK
    /// owners.
    /// </summary>
    protected int bounceCounter;
    public int bounces;
    protected Agent owner;
    protected Anim anim;
    protected Vector2 vel;
    protected bool dead;
    /// <summary>
    /// Instance IDs of agents already hit. Only lasers use it, clearing it at the start of each
    /// RayAgents call so each agent is hit once per call across the three rays.
    /// </summary>
    List<int> hit_IDs = new List<int>();
    public bool dieWithOwner;
    public bool laser;
    private SpriteRenderer ren;
    private TileLight tilelight;
    protected float reach = 0.1f;
    protected List<Agent> avoidedAgents = new List<Agent>();
    [HideInInspector]
    public Vector2 scale;
    private DoubleSine dsine;
    private Gun gun;
    public Gun GUN
    {
        get { return gun; }
        set { gun = value; }
    }
    private Collider2D[] hits;
    private bool inwater;
    [HideInInspector]
    public Color waterColor;
    public bool INWATER
    {
        get { return inwater; }
    }

    protected bool customHitSounds;

    void Awake()
    {
        scale = Vector2.one;
        
    }

    public void Setup(Agent owner)
    {
        dsine = new DoubleSine();
        this.owner = owner;
        ren = GetComponent<SpriteRenderer>();
        tilelight = GetComponent<TileLight>();
        anim = GetComponent<Anim>();
        // Velocity follows the current z rotation, so rotation must be set before Setup. A
        // speedVariation of 0.1 multiplies the speed by a value in [1, 1.1].
        vel = Uhh.VectorFromAngle(ROT) * movespeed;
        if (speedVariation > 0)
        {
            vel *= Random.Range(1, 1f + speedVariation);
        }
        dead = false;
        
        // Shared hit buffer for RayAgents; each ray reports at most 32 hits.
        rays = new RaycastHit2D[32];

        // Per-bullet decay is randomized to 80–110% of speedDecay, so a volley spreads out as it
        // slows.
        curSpeedDecay = speedDecay * Random.Range(0.8f, 1.1f);
        // Init runs after vel and the components are set, so overrides can read and reshape them.
        Init();
        if (OWNER.IsIKK)
        {
            ren.color = ColorScheme.BULLET;
        }
        else
        {
            ren.color = ColorScheme.ENEMYBULLET;
        }
        if (owner.IsIKK)
        {
            bounces += owner.IKK.bulletBounceMod;
        }
    }
    public void DontHit(Agent subject)
    {
        avoidedAgents.Add(subject);
    }
    void Update()
    {
        // Destroy takes effect at the end of the frame, so the rest of Update, including Draw,
        // still runs this frame.
        if (dead)
        {
            Destroy(gameObject);
        }

        Wobble();

        if (dieWithSpeed && speedDecay > 0 && vel.magnitude < 5)
        {
            if (ren != null)
            {
                Color fadeColor = Color.Lerp(CameraBrain.BGC, Color.black, 0.2f);
                // The bullet dies once the summed RGB distance to the fade color is under 0.1.
                // Each frame moves 45% of the remaining way, so a distance of 1 takes about four
                // frames (0.55^4 ≈ 0.09).
                if (Mathf.Abs(ren.color.r - fadeColor.r) + Mathf.Abs(ren.color.g - fadeColor.g) + Mathf.Abs(ren.color.b - fadeColor.b) < 0.1f)
                {
                    dead = true;
                }
                else
                {
                    ren.color = Color.Lerp(ren.color, fadeColor, 0.45f);
                    tilelight.Dim();
                }
            }
        }
        if (dieWithOwner)
        {
            if (owner == null || owner.DEAD)
            {
                dead = true;
            }
        }

        Draw();
    }

    void Wobble()
    {
        if (dsine == null)
        {
            print("wat");
        }
        dsine.Update(Time.deltaTime * 25);
        float a = 0.075f;
        if (anim != null)
        {
            Vector2 b = dsine.Dir(0) * a;
            // Both axes add the same b.x offset, and the result is enlarged by a further 7.5%.
            anim.TARSCALE = new Vector2(scale.x + b.x, scale.y + b.x) * (1 + a);
        }
    }


    public virtual void Init()
    {

    }
    public virtual void Draw()
    {
        Vector2 alteredVel = vel * Time.deltaTime;

        #region Raycastoptimizer

        bool addAgents = false;
        bool addSolids = false;
        if (hits == null)
        {
            hits = new Collider2D[8];
        }
        // The probe is centered 1.5 frame-steps ahead, with a radius of three steps (at least
        // width) plus 0.1. At 15 units/s and 60 fps a step is 0.25, giving a center 0.375 ahead
        // and a radius of 0.85.
        float circleradius = Mathf.Max(alteredVel.magnitude * 3f, width);
        circleradius += 0.1f;

        int hitCount = Physics2D.OverlapCircleNonAlloc(POS + alteredVel * 1.5f, circleradius, hits, God.AGENTMASK | God.SOLIDMASK);

        // Sorts overlapped colliders by layer bit and stops once both kinds are found, so raycasts
        // run only when something is near.
        for (int i = 0; i < hitCount; i++)
        {
            int layer = hits[i].gameObject.layer;
            if ((God.AGENTMASK & (1 << layer)) != 0)
            {
                addAgents = true;
            }
            else if ((God.SOLIDMASK & (1 << layer)) != 0)
            {
                addSolids = true;
            }
            if (addAgents && addSolids)
            {
                break;
            }

        }
        #endregion
        // Agent rays reach three frame-steps ahead and solid rays only one, so agents are detected
        // sooner than walls.
        if (addAgents) { RayAgents(POS, alteredVel * 3f); }
        if (addSolids) { RaySolid(POS, alteredVel); }

        bool almostStopped = vel.magnitude< 0.25f;
        // Movement continues unless the bullet dies with speed, is nearly stopped and is close to
        // weightless.
        if (!dieWithSpeed || !almostStopped || Mathf.Abs(weight)>0.1f)
        {
            // In water the position advances at half speed, while vel itself is unchanged.
            POS += vel * Time.deltaTime * (inwater? 0.5f : 1);
            // With curSpeedDecay 2 at 60 fps, each frame keeps about 96.7% of the speed.
            vel *= (1f - curSpeedDecay * Time.deltaTime);
            // weight acts as downward acceleration; a negative weight lifts.
            vel += Vector2.down * Time.deltaTime * weight;
            if (!customRotation) { ROT = Uhh.AngleFromVector(vel); }
        }
        CheckIfInWater();
    }
    void CheckIfInWater()
    {
        inwater = Physics2D.OverlapPoint(POS, God.WATERMASK)!=null;
      
    }
    public virtual void RaySolid(Vector2 start, Vector2 dir)
    {
        RaycastHit2D ray = Physics2D.Raycast(start, dir, dir.magnitude, God.SOLIDMASK);


        Debug.DrawRay(start, dir, Color.red);
        if (ray.collider)
        {
            Debug.DrawRay(start, dir, Color.green, 1);
            HitSolid(ray);
        }
    }
    protected virtual void HitSolid(RaycastHit2D ray)
    {
        // Hits outside Uhh.Onscreen with margin 4 are ignored, and the bullet lives on.
        if (!Uhh.Onscreen(ray.point, 4)) { return; }

        if (dead) { return; }
        Solid solid = ray.collider.gameObject.GetComponent<Solid>();
        if (solid != null)
        {
            solid.BulletHit(this);
        }
        // Bounces only while under the cap and while moving into the surface (negative dot
        // product), so a bullet already leaving a wall is not reflected again.
        if (bounceCounter < bounces && Vector2.Dot(vel, ray.normal) < 0f)
        {
            SolidBounce(ray);
        }
        else
        {
            if (REN != null)
            {
                ParticleBrain.BulletFlash(ray.point + ray.normal * 0.5f, - vel.normalized + ray.normal, REN.color, scale.magnitude);
                if (!customHitSounds)
                {
                    SFXBrain.Play("sfx/player/bulletBounce");
                }
            }
            Die();
        }
    }
    protected virtual void SolidBounce(RaycastHit2D ray)
    {
        bounceCounter++;
        // Reflects vel about the normal and snaps to the hit point before re-aiming the sprite.
        vel = Uhh.Mirror(vel, ray.normal);
        POS = ray.point;
        ROT = Uhh.AngleFromVector(vel);
        if (!customHitSounds)
        {
            SFXBrain.Play("sfx/player/bulletBounce");
        }
        ParticleBrain.BulletDeflect(ray.point + ray.normal * 0.6f, ray.normal + Uhh.RandomVector(0.2f), REN.color);
    }
    RaycastHit2D[] rays;
    public virtual void RayAgents(Vector2 start, Vector2 dir)
    {

        bool ownerExists = owner != null;

        float maxdist = dir.magnitude;

        Vector2 widthOffset = Uhh.Perp(dir.normalized) * width;

        if (laser)
        {
            hit_IDs.Clear();
        }

        // Casts three parallel rays, one through the center and one offset by width to each side
        // perpendicular to travel, so a target grazed by one edge is still found.
        for (int j = 0; j < 3; j++)
        {
            Vector2 offsetStart = Vector2.zero;
            if (j == 1)
            {
                offsetStart = widthOffset;
            }
            if (j == 2)
            {
                offsetStart = -widthOffset;
            }
            int numHits = Physics2D.RaycastNonAlloc(start + offsetStart, dir.normalized, rays, maxdist, God.AGENTMASK);
            for (int i = 0; i < numHits; i++)
            {
                RaycastHit2D ray = rays[i];

                Debug.DrawRay(start + offsetStart, dir, Color.red);

                if (ray.collider)
                {
                    // Skips the owner's own collider; the hitbox check below also skips hitboxes
                    // whose agent is the owner.
                    if (owner == null || ray.collider.gameObject != owner.gameObject)
                    {
                        Debug.DrawRay(start + offsetStart, dir, Color.green, 1);
                        Hitbox hitbox = ray.collider.gameObject.GetComponentInParent<Hitbox>();

                        if (hitbox != null)
                        {
                            if (!hitbox.harmless || hitbox.shootable)
                            {
                                if (!ownerExists || hitbox.AGENT != owner)
                                {
                                    if (hitsBlinking || !hitbox.AGENT.ANIM.BLINKING)
                                    {

                                        // An IKK target can be hit only while it is not dashing
                                        // and is controllable. With friendly fire off, bullets
                                        // from an IKK owner never hit IKK agents.
                                        bool canHit = !hitbox.AGENT.IsIKK || (!hitbox.AGENT.IKK.DASHING && hitbox.AGENT.IKK.CONTROLLABLE);

                                        if (ownerExists && hitbox.AGENT.IsIKK && owner.IsIKK && !GameSettings.FRIENDLYFIRE)
                                        {
                                            canHit = false;
                                        }

                                        if (canHit)
                                        {
                                            // A non-laser calls HitAgent for the first valid
                                            // hitbox and leaves that ray's loop. Once a hit has
                                            // killed the bullet, the dead check in HitAgent stops
                                            // the remaining rays.
                                            if (!laser || !hit_IDs.Contains(hitbox.AGENT.GetInstanceID()))
                                            {
                                                HitAgent(ray, hitbox);
                                            }
                                            if (!laser)
                                            {
                                                break; // bullets have 1 hit/target
                                            }
                                            hit_IDs.Add(hitbox.AGENT.GetInstanceID());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    protected bool ShouldAvoid(Hitbox hitbox)
    {
        // True for the owner's hitbox or when any of the hitbox's agents was registered through
        // DontHit.
        if (hitbox.AGENT == owner) { return true; }

        foreach (var item in hitbox.agents)
        {
            if (avoidedAgents.Contains(item))
            {
                return true;
            }
        }
        return false;
    }
    protected virtual void HitAgent(RaycastHit2D ray, Hitbox hitbox)
    {
        if (dead) { return; }
        if (ShouldAvoid(hitbox)) { return; }
        if (!Uhh.Onscreen(ray.point, 4)) { return; }

        // The push is half of movespeed: the default 15 gives 7.5.
        hitbox.Push(ray.point, vel.normalized * (movespeed * 0.5f));

        if (hitbox.onHit != null)
        {
            hitbox.onHit.Invoke(owner, vel);
        }

        if (hitbox.shootable)
        {
            Agent posOwner = owner;
            // Ownerless bullets hurt through God.GetDummy at the bullet's position, so Hurt gets
            // an agent even when owner is null.
            if (owner == null)
            {
                posOwner = God.GetDummy(POS);
            }
            else if (owner.IsIKK)
            {
                // Player hits add 1 to the bulletHits stat.
                owner.IKK.STATS.AddTo(IkkStats.bulletHits, 1);
            }

            hitbox.Hurt(posOwner, damage);
            Vector2 reverseDir = ray.normal - vel.normalized;
            // Blood count is damage rounded up, so 1.5 damage gives 2.
            hitbox.Bleed(Mathf.CeilToInt(damage), ray.point, reverseDir);
            ParticleBrain.BulletFlash(ray.point, reverseDir, REN.color, scale.magnitude);
            
            Die();
        }
        else
        {
            ParticleBrain.BulletDeflect(ray.point + ray.normal * 0.5f, ray.normal, REN.color);
            SFXBrain.Play("sfx/Friendemies/snail/snailShell");
            // A non-shootable hitbox deflects the bullet with a mirrored velocity while it is
            // under the bounce cap; otherwise the bullet dies.
            ROT = Uhh.AngleFromVector(vel);
            if (bounceCounter < bounces)
            {
                bounceCounter++;
                vel = Uhh.Mirror(vel, ray.normal);
                ROT = Uhh.AngleFromVector(vel);
            }
            else
            {
                Die();
            }
        }
    }

    /// <summary>
    /// Only sets the flag. The next Update destroys the object, and HitSolid and HitAgent ignore a
    /// dead bullet.
    /// </summary>
    public virtual void Die()
    {
        dead = true;
    }
}
