/*
 * A squid that cycles through waiting, aiming and moving states, changing state every moveDelay
 * seconds. While waiting it slows down and picks a random heading. While aiming it stretches and
 * turns toward that heading, and at the end of the aim it bursts forward and fires ink backward
 * when a controllable agent is near. While moving it bounces off water edges and solids and keeps
 * thrusting along its facing. All of this runs only on screen and in water, and a stunned squid
 * just spins.
 */
using UnityEngine;

public class Squid : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    private float movespeed = 18;
    private float moveDelay = 1;

    private FishBase fish;
    private Agent agent;
    private ResolverFloater resolver;
    private BulletShooter shooter;

    void Start()
    {
        shooter = GetComponent<BulletShooter>();

        fish = GetComponent<FishBase>();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();

        agent.ANIM.AddAnim(6, 6, "swim");
        agent.ANIM.AddAnim(12, 3, "hurt");

        agent.ANIM.TARROT = Uhh.RandomVector(1);

        moveDir = Uhh.RandomVector(1);
        // A random starting phase keeps nearby squids from pulsing in step.
        moveTimer = Random.Range(0, moveDelay);

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
        agent.RESOLVER.onCollision += OnSolidCollish;
    }

    /// <summary>
    /// The bounce sound only plays during the moving state.
    /// </summary>
    private void OnSolidCollish(Resolver.ColInfo info)
    {
        if (movestate == MOVING)
        {
            SFXBrain.Play("sfx/Friendemies/water/Squid/bounce", this);
        }
    }

    private void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/water/Squid/hurt", this);
    }

    private void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/water/Squid/death", this);
    }

    void FixedUpdate()
    {
        if (agent.ONSCREEN) agent.RESOLVER.Physics();
    }

    void Update()
    {
        if (agent.OFFSCREEN) return;

        if (resolver.InWATER)
        {
            if (agent.STUNNED)
            {
                agent.Spin(77);
                agent.ANIM.Load("hurt", true);
            }
            else
            {
                Movements();
                if (resolver.IDLE_MOVING)
                {
                    // Facing comes from the idle direction's component along the tangent to
                    // gravity.
                    if (Vector2.Dot(resolver.IDLE_DIR, Uhh.Perp(agent.RESOLVER.gravity)) > 0)
                    {
                        agent.ANIM.lookdir = 1;
                    }
                    else
                    {
                        agent.ANIM.lookdir = -1;
                    }
                }
            }
        }
    }

    int movestate;

    const int WAITING = 0;
    const int AIMING = 1;
    const int MOVING = 2;

    Vector2 moveDir;

    float moveTimer;
    void Movements()
    {
        moveTimer += Time.deltaTime;

        // True on the frame the current state's time runs out. It also triggers that state's
        // one-time actions below.
        bool nextThing = moveTimer > moveDelay;

        if (movestate == WAITING)
        {
            // The heading is rerolled every waiting frame, so the aim uses whichever one was
            // rolled last.
            moveDir = Uhh.RandomVector(1);
            agent.ANIM.Load("idle");
            resolver.VEL *= 0.97f;
        }

        if (movestate == AIMING)
        {
            agent.ANIM.Load("idle");
            // The stretch grows from 0 to 0.4 across the aim. Halfway through, that gives 0.2, so
            // the scale heads toward (1.2, 0.8).
            float chargeAwayMod = (moveTimer / moveDelay) * 0.4f;
            agent.ANIM.SCALE = Vector2.Lerp(agent.ANIM.TARSCALE, new Vector2(1 + chargeAwayMod, 1 - chargeAwayMod), 0.1f);
            agent.ANIM.TARROT = Vector2.Lerp(agent.ANIM.TARROT, moveDir, 0.1f);

            if (nextThing)
            {
                // The burst adds 18 units of speed in one frame.
                resolver.VEL += moveDir * movespeed;
                if (God.ClosestIkk(agent, 30, God.Controllable) != null)
                {
                    // Ink is fired opposite the burst at speed 15 when a controllable agent is
                    // within 30 units. Within 15 units, two more shots are fired, splayed 3 units
                    // to either side, along with a flash and a sound.
                    shooter.Shoot(agent, POS, -moveDir * 15);
                    if (God.ClosestIkk(agent, 15, God.Controllable) != null)
                    {
                        shooter.Shoot(agent, POS, -moveDir * 12 + Uhh.Perp(-moveDir) * 3);
                        shooter.Shoot(agent, POS, -moveDir * 12 + Uhh.Perp(moveDir) * 3);
                        ParticleBrain.MuzzleFlash(POS, -moveDir, ColorScheme.ENEMYBULLET);
                        SFXBrain.Play("sfx/Friendemies/water/Squid/ink", this);
                    }
                }
            }
        }

        if (movestate == MOVING)
        {
            // Water edges are checked first, and solids within 3 units only when there is no edge.
            fish.FindWaterEdge(resolver.VEL.normalized);
            if (fish.hasWaterEdge)
            {
                resolver.VEL = Uhh.Mirror(resolver.VEL, fish.waterNorm);
            }
            else
            {
                RaycastHit2D ray = Physics2D.Raycast(POS, resolver.VEL.normalized, 3, God.SOLIDMASK);
                if (ray.collider)
                {
                    resolver.VEL = Uhh.Mirror(resolver.VEL, ray.normal);
                }
            }
            if (resolver.VEL.magnitude > 0.3f)
            {
                agent.ANIM.TARROT = resolver.VEL;
            }

            // Keeps thrusting along the facing at 18 units per second.
            resolver.VEL += (agent.ANIM.ROT.normalized * (movespeed * Time.deltaTime));
            agent.ANIM.Load("swim", true);
            if (nextThing)
            {
                // Squashes the body at the end of a move, just before the state wraps back to
                // waiting.
                agent.ANIM.SCALE = new Vector2(1.2f, 0.8f);
                SFXBrain.Play("sfx/Friendemies/water/Squid/pause", this);
            }
        }

        if (nextThing)
        {
            // Moves to the next state and wraps from MOVING back to WAITING, restarting the timer.
            movestate++;
            moveTimer = 0;
            if (movestate > MOVING)
            {
                movestate = WAITING;
            }
        }
    }
}
