/*
 * Makes a damaged robot smoke and then explode. Once HP is at most about 2 (2.001 allows for float
 * rounding), Update runs Smoking each frame. Smoking starts a smoke sound scaled by player
 * proximity and emits puffs on a 0.5 s tick. On the smokesBeforeBlow-th tick it fires the
 * explosion BulletShooter on behalf of the enemy's last hurter. Death stops the smoke loop.
 */
using UnityEngine;

public class RobotBase : MonoBehaviour
{
    public BulletShooter explosion;
    private Enemy enemy;
    private Agent agent;
    public int smokesBeforeBlow = 4;

    SFXCell smokeLoop;
    float smokeTimer;

    int smokeCounter;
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

    public bool SMOKING
    {
        get
        {
            if (agent == null)
                return false;
            return agent.HP <= 2.001f;
        }
    }
    private void Start()
    {
        if (explosion == null)
            explosion = GetComponent<BulletShooter>();
        enemy = GetComponent<Enemy>();
        agent = GetComponent<Agent>();

        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
    }

    void OnHurt(Agent subject)
    {
        SFXBrain.Play("sfx/Friendemies/enemyRobotBopped", this);
    }

    void OnDeath()
    {
        if(smokeLoop != null)
        {
            smokeLoop.Stop();
            smokeLoop = null;
        }
    }
    private void Update()
    {
        if(SMOKING)
        {
            Smoking();
        }
    }

    void Smoking()
    {
        if (agent.DEAD)
            return;
        if (smokeLoop == null)
        {
            smokeLoop = SFXBrain.Play("sfx/Friendemies/smoke", this);
        }
        else
        {
            smokeLoop.UpdateVolumeWithPlayerProximity(agent, 20);
        }

        smokeTimer -= Time.deltaTime;
        // Ticks only once someone has hurt the enemy, so the explosion can be credited to that
        // agent. With the default of 4, ticks 1 to 3 emit smoke half a second apart, tick 4
        // explodes, and then the counter starts over.
        if (smokeTimer < 0 && enemy.lastHurter != null)
        {
            smokeCounter++;
            if (smokeCounter == smokesBeforeBlow)
            {
                smokeCounter = 0;

                //KABOOM
                explosion.Shoot(enemy.lastHurter, POS, Vector2.up * 0.001f);
            }
            else
            {
                smokeTimer = 0.5f;

                if(Uhh.Chance(50))
                {
                    ParticleBrain.BigDust(POS, Uhh.RandomVector(1, 2), ColorScheme.SMOKE);
                }
                else
                {
                    // Puff counts cycle 2, 3, 1 as smokeCounter goes 1, 2, 3. They are spread
                    // evenly from a random start angle, 120 degrees apart for three puffs, with up
                    // to 25 degrees of jitter each.
                    int particles = smokeCounter % 3 + 1;
                    float angle = Random.Range(0f, 360f);
                    for (int i = 0; i < particles; i++)
                    {
                        float angInc = 360f / particles;
                        Vector2 vel = Uhh.VectorFromAngle(angle + Random.Range(-1, 1f) * 25f);
                        ParticleBrain.Dust(POS + Uhh.RandomVector(0.25f), vel * Random.Range(0, 2f), ColorScheme.SMOKE);
                        angle += angInc;
                    }
                }
            }
        }
    }
}
