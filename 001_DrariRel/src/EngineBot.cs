/*
 * Drives a floating turret that keeps steering back to a hold point. When God.ClosestIkk finds an
 * agent within 10 units passing the NotStunned, Controllable, IsBelow and InSight filters, it
 * flashes an exclamation and runs a 4-second burst. The burst fires lasers opposite its facing,
 * each with recoil. Between bursts a second shooter fires every half second along the animation
 * direction. Being stunned moves the hold point to wherever it was knocked and cancels the burst.
 * When offscreen it skips both physics and Update.
 */
using UnityEngine;

public class EngineBot : MonoBehaviour
{
    public BulletShooter laserShooter, fireShooter;

    /// <summary>
    /// Seconds between laser shots within a burst.
    /// </summary>
    float shootDelay = 0.25f;

    Agent agent;
    ResolverFloater floater;
    Vector2 startpos;

    float shootTimer;
    bool recoiled;

    float onTimer;
    float fireTimer;

    public Vector2 POS
    {
        set { transform.position = value; }
        get { return transform.position; }
    }
    public float ROT
    {
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
        get { return transform.rotation.eulerAngles.z; }
    }

    void Start()
    {
        agent = GetComponent<Agent>();
        floater = GetComponent<ResolverFloater>();

        // A random negative start staggers the timing between turrets.
        shootTimer = -Random.Range(0, shootDelay);

        agent.ANIM.AddAnim(6, 3, "hurt");

        startpos = POS;

        agent.SFX.Add("shoot", "Friendemies/engineBot/engineBotShoot");
        agent.SFX.Add("death", "Friendemies/engineBot/engineBotDie");
        agent.SFX.Add("hurt", "Friendemies/engineBot/engineBotHurt");

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/engineBot/engineBotHurt", this);
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/engineBot/engineBotDie", this);
    }

    void FixedUpdate()
    {
        if (agent.OFFSCREEN) return;

        agent.RESOLVER.Physics();
    }

    void Update()
    {
        if (agent.OFFSCREEN) return;

        if (agent.STUNNED)
        {
            agent.ANIM.Load("hurt", true);
            agent.Spin(77);

            // The hold point follows the knockback, so after the stun the turret stays where it
            // landed.
            startpos = POS;

            onTimer = 0;

            return;
        }
        else
        {
            agent.ANIM.Load("idle", true);
        }

        Vector2 dif = startpos - POS;


        // The offset back to the hold point is passed to Move every frame.
        agent.RESOLVER.Move(dif);

        if (onTimer > 0)
        {
            onTimer -= Time.deltaTime;

            UpdateLaser();
        }
        else
        {
            Agent ikk = God.ClosestIkk(agent, 10, God.NotStunned, God.Controllable, God.IsBelow, God.InSight);

            if (ikk != null)
            {
                onTimer = 4;
                SFXBrain.Play("sfx/Friendemies/engineBot/turretAboutToFire", this);

                ParticleBrain.Exclam(POS, agent.ANIM.COLOR);

                // shootTimer only advances inside UpdateLaser, so starting at -0.5 gives 0.75 s of
                // wind-up before the first laser (fired at shootDelay 0.25).
                this.shootTimer = -0.5f;
            }
        }

        if (shootTimer > 0)
        {
            floater.Sway(agent.ANIM, 2, 8);
        }

        UpdateFire();
    }

    void UpdateLaser()
    {
        // Resetting this every burst frame holds back the fire shooter, and afterwards it waits a
        // full second (-0.5 to 0.5) before firing.
        this.fireTimer = -0.5f;
        shootTimer += Time.deltaTime;


        Vector2 dir = Uhh.VectorFromAngle(ROT + 180);

        // Each 0.25 s cycle does three things. After 0.0625 s it squashes, pushes back and jitters
        // once. After 0.125 s it sways. At 0.25 s it fires and resets.
        if (shootTimer > shootDelay)
        {
            laserShooter.Shoot(agent, POS + dir, dir);
            agent.RESOLVER.VEL += dir * -5;

            SFXBrain.Play("sfx/Friendemies/engineBot/engineBotLaser", this);

            shootTimer = 0;
            recoiled = false;
        }
        else if (!recoiled && shootTimer > shootDelay * 0.25f)
        {
            recoiled = true;

            agent.ANIM.SCALE = new Vector2(1.2f, 0.8f);
            agent.RESOLVER.VEL -= dir * 5;
            // Jitters the turret's rotation by up to ±7.5 degrees.
            ROT += Random.Range(-1f, 1f) * 7.5f;
        }
        else if (shootTimer > shootDelay * 0.5f)
        {
            floater.Sway(agent.ANIM, 6, 15);
        }
    }

    void UpdateFire()
    {
        fireTimer += Time.deltaTime;

        if (fireTimer > 0.5f)
        {
            Vector2 dir = agent.ANIM.ROT;
            fireShooter.Shoot(agent, POS + dir, dir);

            agent.SFX.Play("shoot");

            fireTimer = 0;

            // Kicks the turret back by 7, opposite the shot.
            agent.RESOLVER.VEL += dir * -7;
        }
    }
}
