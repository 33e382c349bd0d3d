/*
 * Boss body controller that spawns minions at the butthole transform. One spawn fires 12.5 seconds
 * after Start. After that, each hurt taken while no spawn is pending schedules another one 1.25
 * seconds later, up to 20 hurt-triggered spawns. Head and torso are found among the children, and
 * the torso position sets the launch direction.
 */
using UnityEngine;

public class BigCrow : MonoBehaviour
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

    public GameObject bat_prefab;
    public GameObject goblin_prefab;
    public Transform butthole;

    BigCrowHead head;
    BigCrowTorso torso;
    [HideInInspector]
    public Agent agent;

    int goblinsShat = 0;

    // Start is called before the first frame update
    void Start()
    {
        head = GetComponentInChildren<BigCrowHead>();
        torso = GetComponentInChildren<BigCrowTorso>();
        agent = GetComponent<Agent>();
        agent.onHurt += OnHurt;
        agent.onDeath += OnDeath;
        spawnTimer = 12.5f;
    }

    void OnHurt(Agent caller)
    {
        SFXBrain.Play("sfx/Friendemies/boidBoss/hurt", this);
        // spawnTimer <= 0 means no spawn is pending, so hits landing during a countdown are
        // ignored rather than stacked.
        if(spawnTimer <= 0 && goblinsShat < 20)
        {
            spawnTimer = 1.25f;
            goblinsShat++;
        }
    }

    void OnDeath()
    {
        SFXBrain.Play("sfx/Friendemies/boidBoss/die", this);
    }

    // Update is called once per frame
    void Update()
    {
        // Between spawns the timer sits below zero, so this countdown runs only after Start or
        // OnHurt set it positive.
        if (spawnTimer >= 0)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                ShitGoblin();
            }
        }
    }

    float spawnTimer;
    void ShitGoblin()
    {
        Agent spawned = null;
        // 70 percent bats, 30 percent goblins.
        if (Uhh.Chance(70))
        {
            spawned = God.SpawnAgent(bat_prefab, butthole.position);
        }
        else
        {
            spawned = God.SpawnAgent(goblin_prefab, butthole.position);
        }

        Vector2 butt = butthole.position;
        // The launch direction points from the torso center out through the butthole at speed 25;
        // the spawned agent is stunned so it tumbles out before acting.
        Vector2 dir = (butt - torso.POS).normalized;
        dir *= 25;

        Color color = Color.Lerp(ColorScheme.ENEMY, ColorScheme.WHITE, 0.25f);

        for (int i = 0; i < 3; i++)
        {
            ParticleBrain.Blood(butt, dir + Uhh.RandomVector(1, 5),color);
            ParticleBrain.CoinBling(butt, dir * 0.3f + Uhh.RandomVector(1, 5), color);
        }

        ParticleBrain.Bloop(butthole, butt + dir.normalized * 1f, dir, color);

        spawned.RESOLVER.VEL = dir;
        spawned.STUNNED = true;

        SFXBrain.Play("sfx/Friendemies/boidBoss/enemySpawn", this);
    }
}
