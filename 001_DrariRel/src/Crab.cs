/*
 * A crab that sticks to surfaces by pointing its gravity into whatever it last touched. It walks
 * on that surface, and when it spots a target within 15 units it swings a separate claw body
 * toward it, with a Noodle arm drawn between them. Start unparents the claw, so the claw moves on
 * its own resolver in world space and has to be destroyed on its own at death. Update drives the
 * body animation, then UpdateClaw, then lays the arm out to the claw's current pose. FixedUpdate
 * steps both bodies only while on screen. Off screen, the claw is pinned to the body and the claw
 * sound loop is stopped.
 */
using UnityEngine;

public class Crab : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public Agent claw;
    public Transform armConnect;
    private Vector2 armConnectPosition;
    Vector2 clawVel;

    private Agent agent;
    private Patrolling patrol;
    private DoubleSine dsine;
    private Noodle arm;

    float attackTimer;
    float cooldownTimer;

    private SFXCell sfx_claw_loop;

    void Start()
    {
        patrol = GetComponent<Patrolling>();
        dsine = new DoubleSine();
        agent = GetComponent<Agent>();
        agent.ANIM.AddAnim(6, 1, "hurt");
        agent.ANIM.AddAnim(7, 6, "move");
        agent.RESOLVER.onCollision += OnCollision;
        // The crab starts with its gravity set to the result of FindClosestSolidNormal, rather
        // than straight down.
        agent.RESOLVER.gravity = agent.FindClosestSolidNormal();
        arm = GetComponentInChildren<Noodle>();
        // Detaching the claw lets its own physics move it freely. It is also why OnDeath destroys
        // the claw object explicitly.
        claw.transform.SetParent(null);
        claw.ANIM.AddAnim(0, 5, "snapping");
        arm.ResetLine();
        // The authored local offset is kept so Update can mirror it by facing each frame.
        armConnectPosition = armConnect.localPosition;
        agent.onDeath += OnDeath;
        agent.onHurt += OnHurt;
        agent.OFFSCREENDISTANCE = 10;
    }

    private void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/enemyHurtBaseFish", this);
    }

    private void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/enemyDeathBaseFish", this);
        if (sfx_claw_loop != null)
        {
            sfx_claw_loop.Stop();
            sfx_claw_loop = null;
        }
        Destroy(claw.gameObject);
    }

    void Update()
    {
        if (agent.OFFSCREEN)
        {
            // Off screen, the claw and the arm end collapse onto the body so nothing trails behind
            // while the crab is skipped.
            claw.POS = arm.END = POS;
            arm.JustUpdate();
            if (sfx_claw_loop != null)
            {
                sfx_claw_loop.Stop();
                sfx_claw_loop = null;
            }
            return;
        }

        // Mirrors the arm's attach point with facing. For example, an offset of (0.5, 0.2) becomes
        // (-0.5, 0.2) when lookdir is -1.
        armConnect.localPosition = new Vector2(armConnectPosition.x * agent.ANIM.lookdir, armConnectPosition.y);

        dsine.Update(Time.deltaTime * 8);

        if (agent.STUNNED)
        {
            agent.ANIM.Load("hurt", true);
            if (!agent.RESOLVER.GROUNDED)
            {
                agent.Spin(77);
                // A stunned crab in the air falls straight down instead of toward the surface it
                // was clinging to.
                agent.RESOLVER.gravity = Vector2.down;
            }
        }
        else
        {
            if (agent.RESOLVER.GROUNDED)
            {
                // Stops patrolling while it holds a target on the ground.
                if (hasTarget) patrol.Wait();
                agent.ANIM.TARROT = agent.RESOLVER.GROUNDNORMAL;
                // Facing comes from the sign of the velocity along the surface tangent, which is
                // perpendicular to gravity. A speed of zero faces -1.
                agent.ANIM.lookdir = Vector2.Dot(Uhh.Perp(agent.RESOLVER.gravity), agent.RESOLVER.VEL) > 0 ? 1 : -1;
                if (agent.RESOLVER.IS_MOVING)
                {
                    agent.ANIM.Load("move", true);
                }
                else
                {
                    agent.ANIM.Load("idle", true);
                }
            }
            else
            {
                agent.ANIM.Load("idle", true);
            }
        }

        UpdateClaw();

        // The arm ends at the claw, offset by the attach point turned to the claw's current
        // rotation.
        Vector2 armend = Uhh.RotatedVector(armConnect.transform.localPosition, Uhh.AngleFromVector(claw.ANIM.ROT));
        arm.END = claw.POS + armend;

        arm.JustUpdate();
        arm.SetColor(claw.ANIM.COLOR);
    }


    Agent target;
    bool hasTarget;

    void UpdateClaw()
    {
        if (cooldownTimer >= 0) cooldownTimer -= Time.deltaTime;

        // A new target is only looked for while grounded, not stunned and without a target. Any
        // cooldown must have run out first.
        if (cooldownTimer <= 0 && !hasTarget && !agent.STUNNED && agent.RESOLVER.GROUNDED)
        {
            target = God.ClosestIkk(agent, 15, God.InSight, God.Seeable);
            if (target != null)
            {
                ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
                hasTarget = true;
            }
            attackTimer = 0;
        }
        if (!agent.RESOLVER.GROUNDED)
        {
            // Leaving the ground drops the target.
            hasTarget = false;
        }
        if (hasTarget)
        {
            if (target == null)
            {
                hasTarget = false;
            }
            else
            {
                // The target is also dropped once it is more than 15 units away or no longer
                // controllable.
                if ((target.POS - POS).magnitude > 15) hasTarget = false;
                if (!target.IKK.CONTROLLABLE) hasTarget = false;
            }
        }

        if (!hasTarget || agent.STUNNED)
        {
            if (sfx_claw_loop != null)
            {
                sfx_claw_loop.Stop();
                sfx_claw_loop = null;
            }
        }
        // The resting claw offset is 2 units long, at the body's angle minus 45 degrees with a
        // wobble of up to 10 degrees. Multiplying the whole angle by lookdir mirrors it for the
        // other facing.
        Vector2 targetOffset = Uhh.VectorFromAngle((Uhh.AngleFromVector(agent.ANIM.ROT) - 45 + Mathf.Sin(dsine.sine1) * 10) * agent.ANIM.lookdir) * 2;
        if (hasTarget)
        {
            if (sfx_claw_loop == null)
            {
                sfx_claw_loop = SFXBrain.Play("sfx/Friendemies/water/crab/clawLoop", this);
                if (sfx_claw_loop != null)
                {
                    // The loop starts muted. On later frames its volume follows the player's
                    // distance within 25 units.
                    sfx_claw_loop.clip.setVolume(0);
                }
            }
            else
            {
                sfx_claw_loop.UpdateVolumeWithPlayerProximity(agent, 25);
            }
            claw.ANIM.Load("snapping", true);
            targetOffset = target.POS - POS;
            // Aims at the target plus a wobble sized to 35% of the distance, so the claw sways
            // around the target rather than sitting on it.
            targetOffset += dsine.Dir() * targetOffset.magnitude * 0.35f;
            agent.ANIM.lookdir = Vector2.Dot(Uhh.Perp(agent.RESOLVER.gravity), targetOffset) > 0 ? 1 : -1;
        }
        else
        {
            claw.ANIM.Load("idle", true);
        }
        claw.ANIM.lookdir = agent.ANIM.lookdir;

        // Offsets longer than 6 are cut down to 5. For example, 10 becomes 5, while 5.9 stays as
        // it is.
        if (targetOffset.magnitude > 6)
        {
            targetOffset = targetOffset.normalized * 5;
        }

        Vector2 target_pos = POS + targetOffset;
        Vector2 vel_to_reach_target = target_pos - claw.POS;


        clawVel = Vector2.Lerp(clawVel, vel_to_reach_target * 8, 0.125f);
        clawVel *= 0.98f;
        // The claw keeps 97% of its speed each frame, then eases 1.5% toward a speed of eight
        // times its distance from the target point.
        claw.RESOLVER.VEL *= 0.97f;
        claw.RESOLVER.VEL = Vector2.Lerp(claw.RESOLVER.VEL, vel_to_reach_target * 8, 0.015f);
        claw.KeepAwayFromOthers(2);

        // The claw points along the line from the body out to the claw.
        claw.ANIM.TARROT = claw.POS - POS;
    }

    /// <summary>
    /// On each contact, unless the crab is blinking, gravity turns against the contact normal. That
    /// sticks the crab to whatever it hit, whether wall, floor or ceiling.
    /// </summary>
    private void OnCollision(Resolver.ColInfo info)
    {
        if (!agent.ANIM.BLINKING)
        {
            agent.ANIM.TARROT = agent.RESOLVER.GROUNDNORMAL;
            agent.RESOLVER.gravity = -info.normal;
        }
    }

    void FixedUpdate()
    {
        if (agent.ONSCREEN)
        {
            agent.RESOLVER.Physics();
            claw.RESOLVER.Physics();
            WaterPhysics();
        }
        else claw.POS = POS;
    }

    void WaterPhysics()
    {
        // Water drag only applies while airborne. Once in water, the crab loses 8% of its speed
        // per physics step.
        if (agent.RESOLVER.GROUNDED) return;

        if (Physics2D.OverlapPoint(POS, God.WATERMASK) != null)
        {
            agent.RESOLVER.VEL *= 0.92f;
        }
    }
}
