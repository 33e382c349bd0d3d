/*
 * Runs a flying knife launched by the final boss. After a 1.25 s start delay it locks onto the
 * nearest unstunned player within 75 units and thrusts toward it with a pulsing speed. Taking more
 * than 3 damage makes it fall with solid collisions and lie grounded for 30 s, wobbling in the
 * last 2.25 s, before it jumps back up at full health. Hits drop ammo at most once per second,
 * stuns make it spin, and the boss's death makes it fall for good.
 */
using UnityEngine;

public class FinalKnife : MonoBehaviour
{
    public LayerMask solidLayer;
    /// <summary>
    /// Holds the resolver's own solid layer captured in Start; Resurrect restores it after Die has
    /// swapped in solidLayer.
    /// </summary>
    LayerMask nothingLayer;
    bool falling;

    FinalBoss boss;

    public SpriteRenderer handle;

    Agent agent;
    ResolverFloater resolver;
    ColorBrain colorBrain;
    DoubleSine dsine;

    Ikk target;
    /// <summary>
    /// Rotation taken on landing; the ground wobble swings around it.
    /// </summary>
    float groundAngle;

    /// <summary>
    /// Seconds left on the ground; Die sets it to 30, and it counts down only while the knife is
    /// grounded and the boss lives.
    /// </summary>
    float deadTime;

    [Header("Stats")]
    int hp = 3;
    public float speed = 25;
    public float friction = 0.02f;
    public float turnZ = 0.1f;
    public float flyWobble = 0.1f;

    float ammoCooldown;

    #region PROPERTIES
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

    public Vector2 LOCPOS
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public float LOCROT
    {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }

    bool HAS_PLAYER => target != null;
    #endregion

    void Start()
    {
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverFloater>();
        colorBrain = GetComponent<ColorBrain>();
        dsine = new DoubleSine();

        agent.onHurt += OnHurt;
        nothingLayer = resolver.solidLayer;
        startdelay = 1.25f;
        agent.STUNLENGTH = 2.25f;
        boss = FindObjectOfType<FinalBoss>();
    }
    float startdelay;
    bool STARTED => startdelay < 0;

    private void FixedUpdate()
    {
        resolver.Physics();
        resolver.VEL *= 1 - friction;
    }

    void Update()
    {
        // Retried every frame, because Die does nothing while the knife overlaps solid ground.
        if (boss.DEAD && !falling)
            Die();

        if (startdelay >= 0)
        {
            startdelay -= Time.deltaTime;

            if (STARTED)
            {
                agent.ANIM.SORTINGORDER = 1100;
                handle.sortingOrder = 1101;
            }
        }

        // Both timers run before the pause check, so the start delay and ammo cooldown keep
        // counting while paused.
        if (ammoCooldown >= 0) ammoCooldown -= Time.deltaTime;

        if (GameSettings.PAUSED)
            return;

        if (agent.STUNNED && !falling)
        {
            agent.Spin(44);
            return;
        }

        if (!boss.DEAD && deadTime > 0 && resolver.GROUNDED)
        {
            deadTime -= Time.deltaTime;
            // Wobble amplitude grows from 0 to 3.375 degrees as deadTime runs from 2.25 down to 0,
            // as (2.25 − deadTime) × 1.5.
            if (deadTime < 2.25f)
                ROT = groundAngle + Mathf.Sin(dsine.sine1 * 20) * ((2.25f - deadTime) * 1.5f);

            if (deadTime <= 0)
                Resurrect();
        }

        dsine.Update(Time.deltaTime);

        if (falling)
        {
            // Weight eases toward 55 so the fall gets heavier; Resurrect resets it to 0.
            resolver.weight = Mathf.Lerp(resolver.weight, 55, 0.075f);

            if (resolver.GROUNDED == false)
            {
                if (resolver.VEL.y < 0)
                {
                    ROT = Mathf.LerpAngle(ROT, 180 + Uhh.AngleFromVector(resolver.VEL + dsine.Dir(0) * (resolver.VEL.magnitude * 0.25f)), 0.1f);
                }
                else agent.Spin(44);
            }
            else
            {
                agent.ANIM.SORTINGORDER = -401;
                handle.sortingOrder = -400;

                // DISABLED is still false only on the landing frame, so the ground angle and
                // impact sound are taken once per landing.
                if (!resolver.DISABLED) groundAngle = ROT;

                if (!resolver.DISABLED) SFXBrain.Play("sfx/Friendemies/grannyBoss/swordhitground", this);
                resolver.DISABLED = true;
            }
            return;
        }

        ChasePlayers();
    }

    void ChasePlayers()
    {
        if (!STARTED) return;

        if (HAS_PLAYER)
        {
            // A lost target is dropped, and a new one is searched for on the next frame.
            if (target.DROPLET || target.dead)
            {
                target = null;
                return;
            }

            // Steers by 20% of the offset to the target, capped at length 1, plus wobble. Rotation
            // follows this direction + 180 and thrust is applied along ROT + 180, so the push
            // points along the steering direction.
            Vector2 vel = target.POS - POS;
            vel *= 0.2f;
            if (vel.magnitude > 1) vel = vel.normalized;
            vel += dsine.Dir(0) * flyWobble;
            ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(vel) + 180, turnZ);
            // Speed pulses ±25% around speed: with 25 it ranges from 18.75 to 31.25.
            float pulsedSpeed = this.speed + Mathf.Sin(dsine.sine1 * (1.4f + 0.16f)) * (this.speed * 0.25f);
            resolver.VEL += Uhh.VectorFromAngle(ROT + 180) * pulsedSpeed * Time.deltaTime;
        }
        else
        {
            Agent closestIkk = God.ClosestIkk(agent, 75, God.NotStunned);
            if (closestIkk != null)
            {
                target = closestIkk.IKK;
            }
        }
    }

    void OnHurt(Agent caller)
    {
        if (falling) return;

        if (ammoCooldown <= 0)
        {
            // Ammo flies away from the attacker at 30, plus a random push of 7.
            var vel = (POS - caller.POS).normalized * 30 + Uhh.RandomVector(1) * 7;
            Spawner.Ammo(POS, vel);
            ammoCooldown = 1;
        }

        if (agent.MAX_HP - agent.HP  > hp)
        {
            resolver.VEL += Vector2.up * 35;
            Die();
        }
        else SFXBrain.Play("sfx/Friendemies/grannyBoss/swordhurt", this);
    }

    void Resurrect()
    {
        falling = false;
        resolver.ResetCollisionType();
        resolver.Jump(25);
        colorBrain.lightness = 1;
        resolver.solidLayer = nothingLayer;
        resolver.weight = 0;

        agent.ANIM.SORTINGORDER = 1100;
        handle.sortingOrder = 1101;

        agent.HP = agent.MAX_HP;
        agent.SetHitboxEnabled(true);
        SFXBrain.Play("sfx/Friendemies/grannyBoss/swordressurect", this);
    }

    void Die()
    {
        // Dying inside solid geometry is refused, leaving the knife in its current state.
        if (Physics2D.OverlapPoint(POS, God.SOLIDMASK) != null) return;

        falling = true;
        colorBrain.lightness = 0.35f;
        resolver.solidLayer = solidLayer;
        agent.SetHitboxEnabled(false);

        deadTime = 30;
        SFXBrain.Play("sfx/Friendemies/grannyBoss/sworddead", this);
    }
}
