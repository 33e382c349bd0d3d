/*
 * Runs a wall-mounted turret that faces away from the nearest solid surface and swings a separate
 * canon toward the closest eligible player. It fires every 1.25 s, with a warning 0.25 s before
 * each shot. Start sticks the turret to the wall by setting gravity to the closest solid normal,
 * and being knocked loose while stunned switches gravity to down. Losing the target or being hurt
 * resets the cycle.
 */
using UnityEngine;

public class WallTurret : MonoBehaviour
{
    public Anim canon;
    private Vector2 aimTarget;
    private Vector2 curAim;
    private Agent agent;
    private BulletShooter shooter;
    private float shootTimer;
    private float shootDelay = 1.25f;
    private float canonDist = 1.25f;
    private float anchorDist = 1;
    private bool telegraphed;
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
        shooter = GetComponent<BulletShooter>();

        agent.RESOLVER.gravity = agent.FindClosestSolidNormal();

        agent.ANIM.ROT = agent.ANIM.TARROT = -agent.RESOLVER.gravity;

        aimTarget = POS + agent.ANIM.ROT * 5 + Uhh.RandomVector(1);
        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/turretBot/turretBotDie", this);
    }
    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/turretBot/turretBotHurt", this);
        // Being hit restarts the shot timer and its warning.
        shootTimer = 0;
        telegraphed = false;
    }

    private void Update()
    {
        if (agent.OFFSCREEN)
            return;

        if(agent.STUNNED && !agent.RESOLVER.GROUNDED)
        {
            agent.RESOLVER.gravity = Vector2.down;
        }
        FindClosestPlayer();
        PositionCanon();

        agent.ANIM.TARROT = -agent.RESOLVER.gravity;
        canon.COLOR = agent.ANIM.CURCOLOR;
    }

    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }
    void FindClosestPlayer()
    {
        Agent ikk = God.ClosestIkk(agent, 20f, God.Controllable, God.NotStunned, God.InSight);
        if (ikk != null)
        {
            Vector2 ikkPos = ikk.POS;
            Vector2 dirToIkk = (ikkPos - POS).normalized;
            // Only players within about 101.5 degrees of the turret's facing (dot at least -0.2)
            // update the aim. For others the old target is kept while the timer keeps running.
            float dot = Vector2.Dot(dirToIkk, agent.ANIM.ROT);
            if (dot >= -0.2f)
            {
                aimTarget = ikkPos;
            }

            shootTimer += Time.deltaTime;

            // The warning plays once at 1.0 s, which is 80% of 1.25. Subtracting shootDelay
            // instead of zeroing carries any overshoot into the next cycle.
            if (shootTimer > shootDelay * 0.8f && !telegraphed)
            {
                telegraphed = true;
                SFXBrain.Play("sfx/Friendemies/turretBot/turretAboutToFire", this);
                canon.SCALE = new Vector2(0.95f, 1.05f);
                ParticleBrain.Bloop(canon.POS + curAim.normalized * 2, Uhh.Perp(curAim), canon.COLOR);
            }

            if (shootTimer > shootDelay)
            {
                telegraphed = false;
                shootTimer -= shootDelay;

                // Bullets start one unit out from the base and then 2.5 units along the canon
                // direction.
                Vector2 shootpos = POS + agent.ANIM.ROT * anchorDist + canon.ROT * canonDist * 2;

                shooter.Shoot(agent, shootpos, canon.ROT);
                SFXBrain.Play("sfx/Friendemies/turretBot/turretBotShoot", this);
                canon.SCALE = new Vector2(1.1f, 0.9f);
            }
        }
        else
        {
            shootTimer = 0;
            telegraphed = false;
        }
    }

    void PositionCanon()
    {
        // The canon sits 1.25 units from an anchor one unit out along the facing, and both its aim
        // and its position ease 20% per frame.
        Vector2 anchor = POS + agent.ANIM.ROT * anchorDist;
        curAim = Vector2.Lerp(curAim, (aimTarget - anchor).normalized, 0.2f);
        canon.transform.position = Vector2.Lerp(canon.transform.position, anchor + curAim.normalized * canonDist, 0.2f);
        canon.TARROT = curAim;
    }
}
