/*
 * A knife that orbits the boss at a set offset with no solid layer, so it passes through walls.
 * PrepareToShoot starts a rustle countdown; OnShoot then launches it along SHOOTDIR with
 * collisions on. In flight, it accelerates, turns toward a nearby controllable, unstunned player,
 * and either bounces off or sticks in surfaces. It returns to orbit through Reset after being
 * stuck for 9 seconds or off screen for 5 seconds. The knife destroys itself once the boss is
 * gone.
 */
using UnityEngine;

public class DeathKnife : MonoBehaviour
{
    private DeathBoss boss;
    private Vector2 offset;

    public LayerMask nothing;
    public LayerMask solid;

    /// <summary>
    /// Radius in which a player is searched for while the knife flies.
    /// </summary>
    private float mindist = 30f;
    private float speed = 75f;
    private float shootSpeed = 25f;

    private float rustleTimer;

    private float offscreencooldown = 5f;
    private float cooldowntimer;

    private float stuckDuration = 9f;

    private bool shooting;

    /// <summary>
    /// Seconds of rustling between PrepareToShoot and the launch.
    /// </summary>
    private float rustleDuration = 0.75f;

    private bool stuck;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
    public bool SHOOTING { get => shooting; }

    private bool RUSTLING { get => rustleTimer > 0; }

    /// <summary>
    /// The flight direction is the negated vector of ROT, so the knife travels opposite the way its
    /// rotation points.
    /// </summary>
    private Vector2 SHOOTDIR { get => -Uhh.VectorFromAngle(ROT); }


    private Agent agent;
    private DeathBossPart bossPart;
    private DoubleSine dsine;
    private void Awake()
    {
        agent = GetComponent<Agent>();
        bossPart = GetComponent<DeathBossPart>();
        // Binds to whichever DeathBoss FindObjectOfType returns at Awake.
        boss = FindObjectOfType<DeathBoss>();
        dsine = new DoubleSine();
        agent.OFFSCREENDISTANCE = 15;
    }

    private void Start()
    {
        agent.RESOLVER.onCollision += this.HitSolid;

        agent.RESOLVER.SetColType(Resolver.CollisionType.longlegged);

        // Reset puts the knife in orbit mode with solidLayer set to nothing.
        Reset();
    }

    private void Update()
    {
        if (boss == null)
        {
            Destroy(gameObject);
            return;
        }

        dsine.Update(Time.deltaTime);
        if (stuck)
        {
            // A stuck knife stops rustling and waits stuckDuration (9 s) before returning to
            // orbit.
            bossPart.StopRustle();
            cooldowntimer += Time.deltaTime;
            if (cooldowntimer > stuckDuration)
            {
                Reset();
            }
        }
        else if (shooting)
        {
            // While shooting, gravity points along the flight direction.
            agent.RESOLVER.gravity = SHOOTDIR;

            if (RUSTLING)
            {
                bossPart.Rustle();
                rustleTimer -= Time.deltaTime;
                // Becomes true on the frame the timer crosses zero, so OnShoot runs once per shot.
                if (!RUSTLING)
                {
                    OnShoot();
                }
            }
            else
            {
                bossPart.StopRustle();
                agent.RESOLVER.VEL += SHOOTDIR * speed * Time.deltaTime;
                Agent ikk = God.ClosestIkk(agent, mindist, God.Controllable, God.NotStunned);
                if (ikk != null)
                {
                    Vector2 awayFromIkk = POS - ikk.POS;
                    // Turns the knife toward the angle of the vector from the player to the knife.
                    // Because SHOOTDIR negates ROT, this bends the flight toward that player.
                    float rotDif = Mathf.DeltaAngle(ROT, Uhh.AngleFromVector(awayFromIkk));
                    float cap = 30;
                    if (Mathf.Abs(rotDif) > cap)
                    {
                        // Caps the correction at 30 degrees, so with the ×20 factor the base angle
                        // turns at most 600 degrees per second.
                        rotDif = Mathf.Sign(rotDif) * cap;
                    }
                    bossPart.Rotate(rotDif * 20 * Time.deltaTime);
                }

                // A knife off screen for more than offscreencooldown seconds in a row returns to
                // orbit; the same timer counts stuck time.
                if (agent.OFFSCREEN)
                {
                    cooldowntimer += Time.deltaTime;
                    if (cooldowntimer > offscreencooldown)
                    {
                        Reset();
                        return;
                    }
                }
                else cooldowntimer = 0;
            }
        }
        else
        {
            Vector2 target = (boss.POS + offset);
            Vector2 dif = target - POS;
            // Orbit spring: 75 × 0.2 = 15 units of velocity per second for each unit of distance
            // to the slot.
            agent.RESOLVER.VEL += dif * speed * 0.2f * Time.deltaTime;
            if (dif.magnitude < 1.5f)
            {
                // Damps the velocity per frame once within 1.5 units, so the knife settles instead
                // of oscillating.
                agent.RESOLVER.VEL *= 0.9f;
            }
            // While orbiting, the knife's base angle points at the boss.
            bossPart.SetTargetRotation(Uhh.AngleFromVector(boss.POS - POS));
        }
    }


    private void HitSolid(Resolver.ColInfo info)
    {
        // Once stuck, further contacts are ignored until Reset.
        if (stuck)
        {
            return;
        }

        // A positive dot product between the surface normal and the facing means the knife hit
        // point first and sticks. Otherwise it hops and its rotation is mirrored off the surface.
        if (Vector2.Dot(info.normal, agent.ANIM.ROT) > 0)
        {
            stuck = true;
            agent.RESOLVER.VEL = Vector2.zero;
            cooldowntimer = 0;
        }
        else
        {
            agent.RESOLVER.Jump(25);
            ROT = Uhh.AngleFromVector(Uhh.Mirror(SHOOTDIR, info.normal));
        }
    }

    private void Reset()
    {
        agent.RESOLVER.VEL = Vector2.zero;
        if (agent.RESOLVER.GROUNDED)
        {
            // Hops off the ground so the return to orbit starts airborne.
            agent.RESOLVER.Jump(25);
        }
        shooting = false;
        stuck = false;
        cooldowntimer = 0;

        // A layer mask of nothing lets the orbiting knife pass through level geometry.
        agent.RESOLVER.solidLayer = nothing;
    }

    private void OnShoot()
    {
        // An impulse of 25 along the flight direction; the per-frame acceleration in Update then
        // adds to it.
        agent.RESOLVER.VEL += SHOOTDIR * shootSpeed;
        bossPart.StopRustle();
        // Collisions start only at launch, which is what lets HitSolid fire.
        agent.RESOLVER.solidLayer = solid;
    }

    public void SetupOffset(Vector2 offset)
    {
        this.offset = offset;
    }

    public void PrepareToShoot()
    {
        shooting = true;
        rustleTimer = rustleDuration;
    }

}
