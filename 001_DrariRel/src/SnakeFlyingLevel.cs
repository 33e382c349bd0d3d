/*
 * Lays a wavy trail of 256 coins running right from its position, with blueberry clusters along
 * it. It reloads the level once any flying snake found at start passes the trail's end.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeFlyingLevel : MonoBehaviour
{
	public GameObject coin;

	public GameObject blueberry;

	private List<FlyingSnake> snakes = new List<FlyingSnake>();

	private Vector2 levelEnd;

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

	private void Start()
	{
		int coinCount = 256;
		Vector2 spawnPos = POS;
		float stepLength = 4f;
		float scatter = 3f;
		for (int i = 0; i < coinCount; i++)
		{
			// A 5% roll places no coin and repeats the index, leaving a gap while still placing
			// 256 coins. The position moves right by scatter in that case.
			if (Uhh.Chance(5f))
			{
				i--;
				spawnPos += Vector2.right * scatter;
			}
			else
			{
				God.SpawnAgent(coin, spawnPos + Uhh.RandomVector(scatter)).GetComponent<Coin>().onlyForIkk = false;
			}
			// A cluster of 1 to 5 berries comes when the index is a multiple of 16. A repeated
			// index can produce the same cluster twice.
			if (i % 16 == 0)
			{
				for (int j = Random.Range(1, 6); j > 0; j--)
				{
					God.SpawnAgent(blueberry, spawnPos + Uhh.RandomVector(scatter));
				}
			}
			// Each step moves 4 units in a direction up to about 63 degrees above or below
			// straight right.
			spawnPos += (Vector2.right + Vector2.up * Random.Range(-1f, 1f) * 2f).normalized * stepLength;
		}
		levelEnd = spawnPos;
		// Only snakes that exist at Start are tracked.
		foreach (FlyingSnake snake in Object.FindObjectsOfType<FlyingSnake>())
		{
			snakes.Add(snake);
		}
	}

	private void Update()
	{
		Vector2 positionSum = Vector2.zero;
		int snakesBehind = 0;
		for (int i = 0; i < snakes.Count; i++)
		{
			if (snakes[i].POS.x > levelEnd.x)
			{
				Uhh.ReloadLevel();
			}
			else
			{
				snakesBehind++;
				positionSum += snakes[i].POS;
			}
		}
	}
}
