using DrariRel;
using UnityEngine;

public class EndClimb : MonoBehaviour
{
	public GameObject snake;

	public GameObject lantern;

	public GameObject solid;

	public GameObject tree;

	public GameObject blueberry;

	public GameObject dashTarget;

	public GameObject forestPlatform;

	public GameObject deathPlatform;

	private bool above;

	private void Start()
	{
		// vector stays the start point; vector2 walks upward and is the climb top once the loop
		// ends.
		Vector2 vector = transform.position;
		Vector2 vector2 = vector;
		float num = 5.75f;
		int num2 = 30;
		for (int i = 0; i < num2; i++)
		{
			DashTarget(vector2);
			// Berries skip the first and last five steps, so with 30 steps they appear on steps 6
			// to 24.
			if (i > 5 && i < num2 - 5)
			{
				Vector2 vector3 = Vector2.right * Random.Range(8f, 20f) + Uhh.RandomVector(0f, 7f);
				if (Uhh.Chance(50f))
				{
					vector3.x *= -1f;
				}
				Blueberry(vector2 + vector3);
			}
			if (i < num2 - 1)
			{
				// This simplifies to up * 5.75 plus a sideways jitter of up to ±5.75, then scaled
				// by 0.9..1.1.
				Vector2 vector4 = vector2 + Vector2.up * num + Vector2.right * Random.Range(-1f, 1f) * num - vector2;
				vector2 += vector4 * Random.Range(0.9f, 1.1f);
				// The clamp keeps the path within 45 units either side of the start.
				if (vector2.x > vector.x + 45f)
				{
					vector2.x = vector.x + 45f;
				}
				if (vector2.x < vector.x - 45f)
				{
					vector2.x = vector.x - 45f;
				}
			}
			if (i == 10)
			{
				Platform(deathPlatform, vector2);
			}
			if (i == 20)
			{
				Platform(forestPlatform, vector2);
			}
		}
		// Floor runs from 8 to 148 units either side of the top, four blocks high, leaving a gap
		// in the middle of 7 units each side around vector2.
		for (int j = 4; j < 75; j++)
		{
			for (int k = 0; k < 4; k++)
			{
				Solid(vector2 + Vector2.right * 2f * j + Vector2.up * k * 2f);
				Solid(vector2 + Vector2.left * 2f * j + Vector2.up * k * 2f);
			}
			if (Uhh.Chance(40f))
			{
				if (j % 2 == 0)
				{
					Tree(vector2 + Vector2.right * 2f * j + Vector2.up * 6f);
				}
				else
				{
					// Odd columns mirror to the left, shifted one column out.
					Tree(vector2 - Vector2.right * 2f * (j + 1) + Vector2.up * 6f);
				}
			}
		}
		Lantern(vector2 + Vector2.right * 9f + Vector2.up * 6f);
		Lantern(vector2 + Vector2.left * 9f + Vector2.up * 6f);
		DashTarget(vector2 + Vector2.up * 16f);
		Snake(vector2 + Vector2.up * 26f);
		MusicBrain.Play("bone_WORLD");
		ColorScheme.ResetColorScheme();
		SFXBrain.SetDeathWorld();
	}

	private void Platform(GameObject platform, Vector2 center)
	{
		for (int i = 0; i < 16; i++)
		{
			Vector2 vector = Vector2.right * 2f * i;
			// Each call spans ±30 units; the centre block is instantiated twice since i starts at
			// 0.
			Object.Instantiate(platform, center + vector, Quaternion.identity);
			Object.Instantiate(platform, center - vector, Quaternion.identity);
		}
	}

	private void DashTarget(Vector2 pos)
	{
		Object.Instantiate(dashTarget, pos, Quaternion.identity);
	}

	private void Blueberry(Vector2 pos)
	{
		// Pulls the berry a quarter of the way back toward the level's x so side offsets shrink by
		// 25%.
		pos.x = Mathf.Lerp(pos.x, base.transform.position.x, 0.25f);
		Object.Instantiate(blueberry, pos, Quaternion.identity);
	}

	private void Solid(Vector2 pos)
	{
		Object.Instantiate(solid, pos, Quaternion.identity);
	}

	private void Tree(Vector2 pos)
	{
		Object.Instantiate(tree, pos, Quaternion.identity);
	}

	private void Lantern(Vector2 pos)
	{
		Object.Instantiate(lantern, pos, Quaternion.identity);
	}

	private void Snake(Vector2 pos)
	{
		SnakeHead component = Object.Instantiate(snake, pos, Uhh.Rotation(Vector2.down)).GetComponent<SnakeHead>();
		component.loadCustomLevel = true;
		component.customLevel = "partyZone";
	}

	private void Update()
	{
		bool flag = false;
		// Ambience swaps only when the camera crosses 70 units below the origin, not every frame.
		if (CameraBrain.POS.y + 70f < base.transform.position.y)
		{
			flag = true;
		}
		if (flag != above)
		{
			if (flag)
			{
				SFXBrain.SetCaveWorld();
			}
			else
			{
				SFXBrain.SetDeathWorld();
			}
			above = flag;
		}
	}
}
