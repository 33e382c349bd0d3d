/*
 * Runs a one-time fight inside a box set by two marker transforms. Start picks a random config,
 * stacks random floating platforms, scatters berries and enemies, places a gun altar and pickups,
 * and closes snake entry. The platforms come first because later spawns read platformPositions and
 * highestPoint. Update ends the fight once no tracked enemy remains: it reopens snakes, follows
 * the snake and destroys this object. While refills remain and the combo score falls below the
 * saved baseline, it drips in more enemies.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleFightLevel : MonoBehaviour
{
	public Transform topleft;

	public Transform bottomright;

	public GameObject blueberry;

	public GameObject flower;

	public GameObject chest;

	public GameObject altar;

	public GameObject lantern;

	public GameObject platform;

	public List<GameObject> guns = new List<GameObject>();

	public SnakeHead snake;

	private SingleFightConfig config;

	private List<Vector2> platformPositions = new List<Vector2>();

	private List<Agent> enemies = new List<Agent>();

	private Vector2 highestPoint;

	private int points;

	private bool fightStarted;

	private int refills;

	private float refillTimer;

	public Vector2 POS
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			base.transform.position = value;
		}
	}

	public float ROT
	{
		get
		{
			return base.transform.rotation.eulerAngles.z;
		}
		set
		{
			base.transform.rotation = Quaternion.Euler(0f, 0f, value);
		}
	}

	private Vector2 TL => topleft.position;

	private Vector2 BR => bottomright.position;

	private Vector2 TR => new Vector2(BR.x, TL.y);

	private Vector2 BL => new Vector2(TL.x, BR.y);

	private void Start()
	{
		SingleFightConfig[] configs = GetComponents<SingleFightConfig>();
		// If no config is attached, the array is empty and indexing it throws.
		config = configs[Random.Range(0, configs.Length)];
		CreateAirPlatforms();
		SpawnBlueBerries();
		SpawnEnemies();
		SpawnHelp();
		CurrentLevel.CANENTERSNAKES = false;
		// Saves the combo score as the baseline, so refills begin only after the score drops below
		// it.
		points = God.COMBO.score;
	}

	private void Update()
	{
		bool noEnemiesLeft = true;
		// The first live tracked enemy holds the fight open; refills below run meanwhile.
		for (int i = 0; i < enemies.Count; i++)
		{
			if (enemies[i] == null)
			{
				enemies.RemoveAt(i);
				i--;
			}
			else
			{
				noEnemiesLeft = false;
				break;
			}
		}
		if (noEnemiesLeft)
		{
			refills = 0;
			CurrentLevel.CANENTERSNAKES = true;
			CameraBrain.Follow(snake.AGENT);
			Object.Destroy(base.gameObject);
		}
		if (refills > 0 && points > God.COMBO.score)
		{
			// Refill spawns are not added to enemies, so they never keep the fight open.
			EnemyRefills();
		}
	}

	private void EnemyRefills()
	{
		refillTimer -= Time.deltaTime;
		if (!(refillTimer < 0f))
		{
			return;
		}
		// The next refill waits 0.5 to 1.5 seconds, and the baseline moves to the current score,
		// so each further refill needs another drop.
		refillTimer = Random.Range(0.5f, 1.5f);
		points = God.COMBO.score;
		refills--;
		Vector2 span = BR - BL;
		int index = Random.Range(0, config.enemies.Count);
		// x ranges across the box width, and height reaches up to 12 units above the highest
		// platform. The refill is used up even when the spawn is skipped.
		Vector2 spawnPos = BL + span * Random.Range(0f, 1f) + Vector2.up * Random.Range(0f, 12f + highestPoint.y - BL.y);
		if (spawnPos.x > TL.x && spawnPos.x < BR.x)
		{
			God.SpawnAgent(config.enemies[index], spawnPos);
		}
	}

	private void SpawnEnemies()
	{
		for (int i = 0; i < platformPositions.Count; i++)
		{
			// Each platform has a 75% chance of an enemy 2 to 6 units above it and up to 6 units
			// to either side. These enemies are not tracked in enemies.
			if (Uhh.Chance(75f))
			{
				int index = Random.Range(0, config.enemies.Count);
				Vector2 pos = platformPositions[i] + Vector2.up * Random.Range(2f, 6f) + Vector2.right * (Random.Range(-1f, 1f) * 6f);
				God.SpawnAgent(config.enemies[index], pos);
			}
		}
		// 16 to 31 tracked enemies are placed, and refills make up the rest of 64. For example, 20
		// placed leaves 44 refills.
		int enemyCount = Random.Range(16, 32);
		refills = 64 - enemyCount;
		Vector2 span = BR - BL;
		for (int j = 0; j < enemyCount; j++)
		{
			int index = Random.Range(0, config.enemies.Count);
			Vector2 spawnPos = BL + span * Random.Range(0f, 1f) + Vector2.up * Random.Range(0f, 12f + highestPoint.y - BL.y);
			if (spawnPos.x > TL.x && spawnPos.x < BR.x)
			{
				SpawnEnemy(config.enemies[index], spawnPos);
			}
		}
	}

	private void SpawnEnemy(GameObject prefab, Vector2 pos)
	{
		enemies.Add(God.SpawnAgent(prefab, pos));
	}

	private void SpawnBlueBerries()
	{
		int berryCount = Random.Range(0, 64);
		Vector2 span = BR - BL;
		for (int i = 0; i < berryCount; i++)
		{
			Vector2 spawnPos = BL + span * Random.Range(0f, 1f) + Vector2.up * Random.Range(0f, 12f + highestPoint.y - BL.y);
			if (spawnPos.x > BL.x && spawnPos.x < BR.x)
			{
				God.SpawnAgent(blueberry, spawnPos);
			}
		}
	}

	private void SpawnHelp()
	{
		bool altarPlaced = false;
		// Uses up platformPositions. The first pick gets an antique altar holding a random gun 3
		// units up. Each later platform has a 75% chance of a flower or a chest, split evenly.
		while (platformPositions.Count > 0)
		{
			int index = Random.Range(0, platformPositions.Count);
			if (!altarPlaced)
			{
				Altar gunAltar = Object.Instantiate(altar, platformPositions[index] + Vector2.up * 2f, Quaternion.identity).GetComponent<Altar>();
				gunAltar.TurnAntique();
				gunAltar.subject = God.SpawnAgent(guns[Random.Range(0, guns.Count)], gunAltar.POS + Vector2.up * 3f);
				altarPlaced = true;
			}
			else if (Uhh.Chance(75f))
			{
				switch (Random.Range(0, 2))
				{
				case 0:
					God.SpawnAgent(flower, platformPositions[index] + Vector2.up * 3f);
					break;
				case 1:
					God.SpawnAgent(chest, platformPositions[index] + Vector2.up * 3f);
					break;
				}
			}
			platformPositions.RemoveAt(index);
		}
	}

	private void CreateAirPlatforms()
	{
		// 6 to 11 platforms, each 3 to 6 units above the last, starting at the box's bottom edge.
		int platformCount = Random.Range(6, 12);
		Random.Range(0, 100);
		int minLength = Random.Range(3, 13);
		int lengthRange = Random.Range(0, 9);
		// Shrinking the span by one more than the longest possible length keeps every platform
		// inside the right edge.
		Vector2 span = BR - BL - Vector2.right * (minLength + lengthRange);
		float height = 0f;
		for (int i = 0; i < platformCount; i++)
		{
			Vector2 start = BL + span * Random.Range(0f, 1f) + Vector2.up * height;
			// Random.Range excludes lengthRange, so lengths run from minLength to minLength + lengthRange - 1.
			int length = minLength + Random.Range(0, lengthRange);
			for (int j = 0; j < length; j++)
			{
				SpawnPlatform(start + Vector2.right * j);
			}
			// Stores the platform's midpoint, which later anchors enemies, the altar and pickups.
			platformPositions.Add(start + Vector2.right * (length * 0.5f));
			height += Random.Range(3f, 6f);
		}
	}

	private void SpawnPlatform(Vector2 pos)
	{
		Object.Instantiate(platform, pos, Quaternion.identity);
		// highestPoint starts at zero, so only platforms above y = 0 change it.
		if (pos.y > highestPoint.y)
		{
			highestPoint = pos;
		}
	}
}
