/*
 * Drives a floating enemy that hovers weightless, chases the nearest eligible player and otherwise
 * wobbles in place, but turns into a heavy, spinning, bouncing body while stunned. Start hooks the
 * hurt, death and landing events to sounds, FixedUpdate steps physics, and Update picks one of
 * three modes each frame. Being stunned while visible sets stayOnScreen. After that, leaving the
 * screen makes Update push the bot back toward the camera center and keeps its physics running.
 * The flying loop sound starts muted and is stopped whenever the bot is stunned, offscreen or
 * dead.
 */
using UnityEngine;

public class BoxBot : MonoBehaviour
{
    public LayerMask platformLayer;
    private Agent agent;
    private ResolverFloater resolver;
    private bool dizzy;
    private float dizzyTimer;
    SFXCell sfx_flying;
    private Vector2 targetpos;
    private bool followingTarget;
    private DoubleSine dsine;
    private float idleMoveTimer;
    public bool stayOnScreen;

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }
    private void Start()
    {
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();

        agent.ANIM.AddAnim(6, 3, "hurt");

        dsine = new DoubleSine();

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
        agent.RESOLVER.onGrounded += Bounce;
    }

    void Bounce()
    {
        SFXBrain.Play("sfx/Friendemies/boxBot/boxBotBounce", this);
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/boxBot/boxBotHurt", this);
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/boxBot/boxBotDeath", this);
        if(sfx_flying != null)
        sfx_flying.Stop();
    }

    private void FixedUpdate()
    {
        // Physics is skipped offscreen unless stayOnScreen is set, so a bot that must come back
        // keeps moving.
        if(!agent.OFFSCREEN || stayOnScreen)
        {
            agent.RESOLVER.Physics();
        }
    }
    private void Update()
    {
        if(agent.OFFSCREEN && stayOnScreen)
        {
            if(!agent.STUNNED)
            {
                if (agent.RESOLVER.GROUNDED)
                {
                    agent.STUNNED = false;
                    agent.RESOLVER.Jump(10);
                }
            }

            // Accelerates at 12 units per second squared toward the camera center. The target is
            // reset to a random point near the center with followingTarget forced on, so the chase
            // continues once the bot is back on screen.
            Vector2 toScreenCenter = CameraBrain.POS - POS;
            Vector2 dir = toScreenCenter.normalized;

            resolver.VEL += dir * Time.deltaTime * 12;
            targetpos = CameraBrain.POS + Uhh.RandomVector(CameraBrain.Ortho() * 0.25f);
            followingTarget = true;
        }
        else
        {
            if (agent.OFFSCREEN || agent.STUNNED)
            {
                if (sfx_flying != null)
                {
                    sfx_flying.Stop();
                    sfx_flying = null;
                }

                // A stun while visible marks the bot to be pulled back if it is later knocked off
                // screen.
                if (!agent.OFFSCREEN)
                {
                    stayOnScreen = true;
                }
            }
            else
            {
                if (sfx_flying == null)
                {
                    sfx_flying = SFXBrain.Play("sfx/Friendemies/boxBot/boxBotFlyingLoop", this);
                    if(sfx_flying != null)
                    sfx_flying.clip.setVolume(0);
                }
                else
                {
                    float speed = agent.RESOLVER.VEL.magnitude;
                    float amount = Mathf.Clamp01(speed / resolver.movespeed);

                    float dist = 35;
                    Agent ikk = God.ClosestIkk(agent, dist);

                    float proximity = 0;
                    if (ikk != null)
                    {
                        float range = 1.25f;
                        Vector2 toIkk = ikk.POS - POS;
                        // Volume is 1.25 minus distance/35, clamped to 0..1: 17.5 units gives
                        // 0.75, 8.75 units or closer gives 1, and it is 0 when no player is found.
                        proximity =  Mathf.Clamp01(range - (toIkk.magnitude / dist));
                    }

                    sfx_flying.clip.setVolume(proximity);
                    sfx_flying.SetParameter("boxBotFlying", amount);
                }
            }

            if (agent.STUNNED)
            {
                agent.ANIM.Load("hurt");
                dizzy = true;
                followingTarget = false;
            }

            // While airborne the bot spins and its timer resets. After more than 0.75 s grounded
            // it jumps and hovers again. Weight 55 and platformLayer let it fall and land here,
            // and the other branch zeroes both so it floats.
            if (dizzy)
            {
                if (!agent.RESOLVER.GROUNDED)
                {
                    agent.Spin(77);
                    dizzyTimer = 0;
                }
                else
                {
                    dizzyTimer += Time.deltaTime;
                    if (dizzyTimer > 0.75f)
                    {
                        dizzy = false;
                        agent.RESOLVER.Jump(10);
                    }
                }
                agent.RESOLVER.weight = 55;
                agent.RESOLVER.platformLayer = platformLayer;
            }
            else
            {
                agent.ANIM.Load("idle");
                agent.RESOLVER.weight = 0;
                agent.RESOLVER.platformLayer = default;

                // The tilt blends velocity, capped at length 1, with 1.3 times the direction
                // opposite gravity, so the bot leans into its motion but stays mostly upright. ROT
                // eases 20% of the way each frame.
                Vector2 velAngle = (agent.RESOLVER.VEL * Time.deltaTime * 20);

                if (velAngle.magnitude > 1)
                    velAngle = velAngle.normalized;
              
                float lookAngle = Uhh.AngleFromVector(-agent.RESOLVER.gravity * 1.3f + velAngle);
                ROT = Mathf.LerpAngle(ROT, lookAngle, 0.2f);
                agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;

                FollowPlayers();

                agent.KeepAwayFromOthers(2);
            }
        }

    }

    /// <summary>
    /// A player within 15 units that is controllable, not stunned and in sight becomes the target.
    /// The aggro cue plays only on the switch from not following, and coming within 0.25 units ends
    /// the chase with the lose-aggro cue.
    /// </summary>
    void FollowPlayers()
    {
        Agent closestIkk = God.ClosestIkk(agent, 15f, God.Controllable, God.NotStunned, God.InSight);
        if (closestIkk != null)
        {
            targetpos = closestIkk.POS;
            if (!followingTarget)
            {
                SFXBrain.Play("sfx/Friendemies/boxBot/boxBotAggro", this);
                ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
            }
            followingTarget = true;
        }
        else
        {
            IdleMovement();
        }

        if (followingTarget)
        {
            if ((targetpos - POS).magnitude > 0.25f)
            {
                resolver.Follow(targetpos);
            }
            else
            {
                resolver.Move(Vector2.zero);

                if (followingTarget)
                {
                    ParticleBrain.Question(POS, agent.ANIM.COLOR);
                    SFXBrain.Play("sfx/Friendemies/boxBot/boxBotLoseAggro", this);
                }
                followingTarget = false;
            }
        }
        else
        {
            resolver.Move(Vector2.zero);
        }
    }

    /// <summary>
    /// Wobbles ROT by a sine of the DoubleSine phase. When the timer runs out it tries an offset
    /// from Uhh.RandomVector(3, 10), which is kept only if a raycast along it hits nothing in
    /// God.SOLIDMASK. If the raycast hits, the timer stays negative and the bot retries next frame.
    /// FollowPlayers moves toward the stored targetpos only while followingTarget is set.
    /// </summary>
    void IdleMovement()
    {
        dsine.Update(Time.deltaTime);

        ROT += Mathf.Sin(dsine.sine1 * 10) * Time.deltaTime * 55;
        idleMoveTimer -= Time.deltaTime;

        if (idleMoveTimer < 0)
        {
            Vector2 offset = Uhh.RandomVector(3, 10);
            RaycastHit2D hit = Physics2D.Raycast(POS, offset.normalized, offset.magnitude, God.SOLIDMASK);
            if (hit.collider == null)
            {
                idleMoveTimer = Random.Range(2f, 10f);
                targetpos = POS + offset;
            }
        }
    }
}
