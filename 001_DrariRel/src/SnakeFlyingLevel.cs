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
		int num = 256;
		Vector2 vector = POS;
		float num2 = 4f;
		float num3 = 3f;
		// i-- makes a 5% gap step not count, so exactly 256 coins spawn; gaps shift 3 units right.
		for (int i = 0; i < num; i++)
		{
			if (Uhh.Chance(5f))
			{
				i--;
				vector += Vector2.right * num3;
			}
			else
			{
				Vector2 vector2 = Uhh.RandomVector(num3);
				God.SpawnAgent(coin, vector + vector2).GetComponent<Coin>().onlyForIkk = false;
			}
			// Every 16th coin also gets 1 to 5 berries, since the upper bound is excluded.
			if (i % 16 == 0)
			{
				for (int j = Random.Range(1, 6); j > 0; j--)
				{
					God.SpawnAgent(blueberry, vector + Uhh.RandomVector(num3));
				}
			}
			// Each step moves 4 units with a slope of up to ±2.
			Vector2 vector3 = (Vector2.right + Vector2.up * Random.Range(-1f, 1f) * 2f).normalized;
			vector += vector3 * num2;
		}
		levelEnd = vector;
		// Only snakes already in the scene at Start are tracked.
		FlyingSnake[] array = Object.FindObjectsOfType<FlyingSnake>();
		foreach (FlyingSnake item in array)
		{
			snakes.Add(item);
		}
	}

	private void Update()
	{
		Vector2 vector = Vector2.zero;
		int num = 0;
		for (int i = 0; i < snakes.Count; i++)
		{
			// Any one snake passing the last coin reloads the level.
			if (snakes[i].POS.x > levelEnd.x)
			{
				Uhh.ReloadLevel();
			}
			else
			{
				num++;
				vector += snakes[i].POS;
			}
		}
	}
}
