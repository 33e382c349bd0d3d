/*
 * Coordinates the tentacle boss. Start numbers the tentacles and subscribes to the boss's hurt and
 * death events, and Update steers the agent toward its start point plus the head's wobble. Once
 * hurt, the fight is engaged and a timer periodically sets a spawn count. While spawns remain,
 * Hide raises the target, retracts each tentacle and spawns a shark or octopus through the mouth
 * at intervals. Holding J eases buggyMod toward 1, which SuctionCup reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TentacleBoss : MonoBehaviour
{
	public Agent boss;

	public List<BossTentacle> tentacles = new List<BossTentacle>();

	public GameObject sharkPrefab;
	public GameObject octopusPrefab;
    public GameObject tentaclePrefab;

	public bool dead;
	public float buggyMod;

	public bool engaged;
	public float spawnTime;

	public Agent agent;
	public TentaBossMouth mouth;

	Vector2 startpos;
	Vector2 targetpos;

	TentaBossHead head;

	float spawnDelay;
	public int spawns;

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

	public float HEALTH_LOST
	{
		// Fraction of health gone: 0 at full health and 1 at zero HP.
		get => 1f - boss.HP / boss.MAX_HP;
	}

    void Start()
	{
		for (int i = 0; i < tentacles.Count; i++)
		{
			tentacles[i].Setup(i);
		}

		startpos = agent.POS;

		boss.onHurt += OnHurt;
		boss.onDeath += OnDeath;

		spawnTime = 10f;

		head = GetComponentInChildren<TentaBossHead>();
	}

	void Update()
	{
        // Once the agent is missing or dead, the boss flags itself dead and stops steering and
        // spawning.
        if (agent == null || agent.DEAD)
        {
            dead = true;
            return;
        }

		if (Input.GetKey(KeyCode.J))
		{
			buggyMod = Mathf.Lerp(buggyMod , 1, 0.1f);
		}
		else
		{
			buggyMod = Mathf.Lerp(buggyMod, 0, 0.1f);
		}

		UpdateHead();

		UpdateEnemySpawning();
	}

	private void UpdateEnemySpawning()
    {
		if (!engaged) return;

        spawnTime -= Time.deltaTime;

		if (spawnTime < 0)
		{
			int healthMod = Mathf.RoundToInt(HEALTH_LOST * 10f);

            // At most 7 spawns per wave, fewer as enemies near 30: 26 enemies give 4, and 30 or
            // more give zero or less, so Hide never runs.
            spawns = Mathf.Min(7, 30 - God.ENEMIES.Count);

			// The first spawn of a wave waits 2.25 s, and the next wave comes 15 to 25 s later.
			spawnDelay = 2.25f;
			spawnTime = Random.Range(15f, 25f);

			SFXBrain.Play("sfx/Friendemies/squidBoss/peekOut", this);
		}
	}

    private void OnHurt(Agent subject)
	{
		engaged = true;
		SFXBrain.Play("sfx/Friendemies/squidBoss/hurt", this);
	}

	void OnDeath()
	{
		SFXBrain.Play("sfx/Friendemies/squidBoss/death", this);
	}

	private void UpdateHead()
	{
		targetpos = startpos + head.OFFSET;

		if (spawns > 0)
		{
			Hide();
		}

		// Steering is a capped pull: a tenth of the gap, at most length 1, times 16 as the target
		// velocity, blended in at 15% per frame and then damped by 3%.
		Vector2 pull = (targetpos - agent.POS) * 0.1f;
		if (pull.magnitude > 1) pull = pull.normalized;

		agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, pull * 16f, 0.15f);
		agent.RESOLVER.VEL *= 0.97f;
	}

	private void Hide()
	{
		targetpos = startpos + Vector2.up * 7.5f;

		// Between spawns the delay counts down; if the mouth is blocked, spawns stays unchanged
		// and another 0.5 to 1 s wait begins.
		if (spawnDelay > 0) spawnDelay -= Time.deltaTime;
		else
		{
			spawnDelay = Random.Range(0.5f, 1f);

			if (mouth.Spawn(Uhh.Chance(50) ? octopusPrefab: sharkPrefab))
			{
				spawns--;
				if (spawns > 0)
					SFXBrain.Play("sfx/Friendemies/squidBoss/tentacleTrick", this);
				else
					SFXBrain.Play("sfx/Friendemies/squidBoss/hide", this);
			}
		}

		for (int i = 0; i < tentacles.Count; i++)
		{
			tentacles[i].Retract(0.1f);
		}
	}
}
