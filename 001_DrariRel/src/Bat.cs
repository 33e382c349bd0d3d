/*
 * Drives a flying enemy: each frame it manages a looping flap sound, holds a hurt pose and spins
 * while stunned, tilts against gravity toward its travel direction, and chases the closest visible
 * controllable agent. targetpos is the shared anchor. It tracks a seen target, keeps the last seen
 * spot after sight is lost, and is reset to the current position on stun, so the bat flies to
 * where it last saw someone before giving up. Physics runs in FixedUpdate only while onscreen, and
 * Start subscribes to the agent's hurt and death events.
 */
using UnityEngine;

public class Bat : MonoBehaviour
{
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT
    {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    Agent agent;
    ResolverFloater resolver;

    /// <summary>
    /// True from the first frame a target is seen until the bat reaches targetpos; it gates the
    /// aggro and lose-aggro effects so each plays once per chase.
    /// </summary>
    bool followingTarget = false;
    Vector2 targetpos;

    SFXCell sfx_flying;

    DoubleSine dsine;

    // Start is called before the first frame update
    void Start()
    {
        dsine = new DoubleSine();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();
        agent.ANIM.AddAnim(6, 3, "hurt");
        targetpos = POS;
        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/Bats/batHurt", this);
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/Bats/batDeath", this);
        // Stops the flap loop so it does not keep playing after death.
        if (sfx_flying != null)
        {
            sfx_flying.Stop();
            sfx_flying = null;
        }
    }

    private void FixedUpdate()
    {
        if (!agent.OFFSCREEN)
        {
            agent.RESOLVER.Physics();
        }
    }

    float idleMoveTimer = 0f;
    // Update is called once per frame
    void Update()
    {
        // The flap loop runs only while onscreen and not stunned; here it is stopped and dropped,
        // so the next active frame starts a fresh one.
        if (agent.OFFSCREEN || agent.STUNNED)
        {
            if(sfx_flying != null)
            {
                sfx_flying.Stop();
                sfx_flying = null;
            }
        }
        else
        {
            if (sfx_flying == null)
            {
                sfx_flying = SFXBrain.Play("sfx/Friendemies/Bats/batFlap", this);
                if (sfx_flying != null)
                {
                    // Starts silent and is raised by player proximity on later frames, so it does
                    // not pop in at full volume.
                    sfx_flying.clip.setVolume(0);
                }
            }
            else
            {
                sfx_flying.UpdateVolumeWithPlayerProximity(agent, 25);
            }
        }

        if (agent.STUNNED)
        {
            agent.ANIM.Load("hurt");
            followingTarget = false;
            // Anchors targetpos where the stun leaves the bat, so after recovering it holds there
            // instead of flying back to an old target.
            targetpos = POS;
            if (!agent.RESOLVER.GROUNDED)
            {
                agent.Spin(77);
            }
        }
        else
        {
            agent.ANIM.Load("idle");

            float degree = Uhh.AngleFromVector(agent.ANIM.TARROT);
            // Pointing against gravity, plus 0.7 of the unit velocity, leans the bat toward its
            // motion; a lerp factor of 0.2 per frame smooths the turn.
            float target = Uhh.AngleFromVector(
                -agent.RESOLVER.gravity + agent.RESOLVER.VEL.normalized * 0.7f
                );
            degree = Mathf.LerpAngle(degree, target, 0.2f);

            agent.ANIM.TARROT = Uhh.VectorFromAngle(degree);
            agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;
        }

        if (!agent.STUNNED && agent.ONSCREEN)
        {
            Agent target = God.ClosestIkk(agent, 20f, God.Controllable, God.NotStunned, God.InSight);
            if (target != null)
            {
                if (!followingTarget)
                {
                    SFXBrain.Play("sfx/Friendemies/Bats/batAggro", this);
                    ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
                }
                targetpos = target.POS;
                followingTarget = true;
            }
            else
            {
                // With no target seen, idle flying is added, but the distance check below still
                // pulls toward targetpos, which is the last seen spot or the anchor.
                IdleMovement();
            }

            // Within 0.25 units the bat stops; if it was chasing, this is where it gives up and
            // plays the lose-aggro sound and question mark.
            if ((targetpos - POS).magnitude > 0.25f)
            {
                resolver.Follow(targetpos);
            }
            else
            {
                resolver.Move(Vector2.zero);
                if (followingTarget)
                {
                    SFXBrain.Play("sfx/Friendemies/Bats/batLoseAggro", this);
                    ParticleBrain.Question(POS, agent.ANIM.COLOR);
                }
                followingTarget = false;
            }
        }
        // Runs every frame, even when stunned or offscreen.
        agent.KeepAwayFromOthers(2f);
    }

    void IdleMovement()
    {
        resolver.IdleFlying();
    }
}
