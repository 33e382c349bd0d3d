/*
 * A shark that idles like the other fish until idleTimer runs out. It then checks each frame for
 * the closest controllable, unstunned target within 25 units. Once it has one, it chases for 5 to
 * 10 seconds with a speed that ramps up, and gives up early when the target can't be seen, is
 * stunned, is no longer controllable or is dead. After giving up it idles for 3 to 7 seconds
 * before looking again.
 */
using UnityEngine;

public class Shark : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public float chaseSpeedBase = 8;
    public float chaseSpeedIncreaseSpeed = 2;
    public float chaseSpeedModMax = 8;
    public float chaseSpeedMax = 64;

    private float chaseDuration;
    private DoubleSine dsine;

    private FishBase fish;
    private Agent agent;
    private ResolverFloater resolver;

    private bool hasTarget;
    private float chaseTimer;
    private Agent target;
    private float idleTimer;

    void Start()
    {
        fish = GetComponent<FishBase>();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();

        agent.ANIM.AddAnim(6, 3, "hurt");
        agent.ANIM.AddAnim(9, 5, "bite");

        agent.ANIM.TARROT = Uhh.RandomVector(1);

        dsine = new DoubleSine();

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    private void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/water/Shark/hurt", this);
    }

    private void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/water/Shark/death", this);
    }

    void FixedUpdate()
    {
        if (agent.ONSCREEN) agent.RESOLVER.Physics();
    }

    void Update()
    {
        if (resolver.InWATER)
        {
            if (agent.STUNNED)
            {
                agent.Spin(77);
                agent.ANIM.Load("hurt", true);
            }
            else
            {
                if (hasTarget)
                {
                    ChaseTarget();
                    // Extra damping during the chase keeps the eased chase speed from piling up.
                    agent.RESOLVER.VEL *= 0.98f;
                }
                else
                {
                    agent.ANIM.Load("idle", true);
                    SetRotation(agent.RESOLVER.VEL);
                    fish.IdleMovement();
                    fish.FindWaterEdge(resolver.VEL);
                    if (fish.hasWaterEdge)
                    {
                        resolver.IDLE_DIR = Uhh.Mirror(resolver.IDLE_DIR, fish.waterNorm);
                    }
                    if (idleTimer > 0)
                    {
                        idleTimer -= Time.deltaTime;
                    }
                    else
                    {
                        LookForTarget();
                    }
                }
            }
        }
    }

    void LookForTarget()
    {
        Agent result = God.ClosestIkk(agent, 25, God.Controllable, God.NotStunned);
        if (result != null)
        {
            target = result;
            hasTarget = true;
            ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
            SFXBrain.Play("sfx/Friendemies/water/Shark/getAggro", this);
            chaseDuration = Random.Range(5f, 10f);
        }
        // Resets the ramp, so each chase starts at base speed.
        chaseTimer = 0;
    }

    void ChaseTarget()
    {
        chaseDuration -= Time.deltaTime;
        // Any one of these conditions ends the chase and starts an idle cooldown.
        if (chaseDuration < 0 || target == null || !target.CONTROLLABLE || target.STUNNED || !God.Seeable(target, agent) || (target.IsIKK && target.IKK.dead))
        {
            target = null;
            hasTarget = false;
            ParticleBrain.Question(POS, agent.ANIM.COLOR);
            SFXBrain.Play("sfx/Friendemies/water/Shark/looseAggro", this);
            idleTimer = Random.Range(3f, 7f);
        }
        else
        {
            dsine.Update(Time.deltaTime);
            // The speed bonus grows by 2 per second up to 8. With the defaults, the multiplier
            // climbs from 8 to 16 over four seconds.
            chaseTimer += Time.deltaTime * chaseSpeedIncreaseSpeed;
            if (chaseTimer > chaseSpeedModMax) chaseTimer = chaseSpeedModMax;
            agent.ANIM.Load("bite", true);
            // The speed is proportional to the distance, then clamped between 2 and 64. For
            // example, 3 units at a multiplier of 10 gives 30, and 10 units at 16 gives 160, cut
            // to 64.
            Vector2 vel = (target.POS - POS) * (chaseSpeedBase + chaseTimer);
            if (vel.magnitude < 2)
            {
                vel = vel.normalized * 2;
            }
            if (vel.magnitude > chaseSpeedMax)
            {
                vel = vel.normalized * chaseSpeedMax;
            }
            // Adds a surge of plus or minus 20% and eases 2.5% toward it each frame.
            agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, vel * (1 + Mathf.Sin(dsine.sine1) * 0.2f), 0.025f);
            agent.ANIM.TARROT = vel;
            SetRotation(vel);
        }
    }

    void SetRotation(Vector2 d)
    {
        // Points the animation along the direction turned 90 degrees, with the turn's sign set by
        // facing.
        agent.ANIM.TARROT = Uhh.VectorFromAngle(Uhh.AngleFromVector(d) + 90 * agent.ANIM.lookdir);
    }
}
