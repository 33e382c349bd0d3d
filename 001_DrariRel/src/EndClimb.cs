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

	private bool inCaves;

	private void Start()
	{
		// start stays the start point; pos walks upward and is the climb top once the loop
		// ends.
		Vector2 start = transform.position;
		Vector2 pos = start;
		float stepLength = 5.75f;
		int steps = 30;
		for (int i = 0; i < steps; i++)
		{
			DashTarget(pos);
			// Berries go only on steps 6 through 24, which keeps the lowest and highest five steps
			// clear.
			if (i > 5 && i < steps - 5)
			{
				Vector2 berryOffset = Vector2.right * Random.Range(8f, 20f) + Uhh.RandomVector(0f, 7f);
				if (Uhh.Chance(50f))
				{
					berryOffset.x *= -1f;
				}
				Blueberry(pos + berryOffset);
			}
			if (i < steps - 1)
			{
				// Each step rises one stepLength and shifts sideways by up to one stepLength
				// either way. It is then scaled by 0.9 to 1.1, so each step rises roughly 5.2 to
				// 6.3 units.
				Vector2 step = pos + Vector2.up * stepLength + Vector2.right * Random.Range(-1f, 1f) * stepLength - pos;
				pos += step * Random.Range(0.9f, 1.1f);
				// Clamping keeps the path within 45 units of the start horizontally.
				if (pos.x > start.x + 45f)
				{
					pos.x = start.x + 45f;
				}
				if (pos.x < start.x - 45f)
				{
					pos.x = start.x - 45f;
				}
			}
			// Both platforms are placed at the point where the next dash target will go, since pos
			// has already stepped.
			if (i == 10)
			{
				Platform(deathPlatform, pos);
			}
			if (i == 20)
			{
				Platform(forestPlatform, pos);
			}
		}
		// Floor runs from 8 to 148 units either side of the top, four blocks high, leaving a gap
		// in the middle of 7 units each side around pos.
		for (int j = 4; j < 75; j++)
		{
			for (int k = 0; k < 4; k++)
			{
				Solid(pos + Vector2.right * 2f * j + Vector2.up * k * 2f);
				Solid(pos + Vector2.left * 2f * j + Vector2.up * k * 2f);
			}
			if (Uhh.Chance(40f))
			{
				// Even j puts a tree 2j units to the right; odd j puts one 2(j+1) units to the
				// left.
				if (j % 2 == 0)
				{
					Tree(pos + Vector2.right * 2f * j + Vector2.up * 6f);
				}
				else
				{
					Tree(pos - Vector2.right * 2f * (j + 1) + Vector2.up * 6f);
				}
			}
		}
		Lantern(pos + Vector2.right * 9f + Vector2.up * 6f);
		Lantern(pos + Vector2.left * 9f + Vector2.up * 6f);
		DashTarget(pos + Vector2.up * 16f);
		Snake(pos + Vector2.up * 26f);
		MusicBrain.Play("bone_WORLD");
		ColorScheme.ResetColorScheme();
		SFXBrain.SetDeathWorld();
	}

	private void Platform(GameObject platform, Vector2 center)
	{
		// Places 16 pieces each way at 2 unit spacing. At i = 0 both instantiate calls put a piece
		// on the center.
		for (int i = 0; i < 16; i++)
		{
			Vector2 offset = Vector2.right * 2f * i;
			Object.Instantiate(platform, center + offset, Quaternion.identity);
			Object.Instantiate(platform, center - offset, Quaternion.identity);
		}
	}

	private void DashTarget(Vector2 pos)
	{
		Object.Instantiate(dashTarget, pos, Quaternion.identity);
	}

	private void Blueberry(Vector2 pos)
	{
		// Pulls each berry a quarter of the way back toward the start x. For example, a berry 20
		// units right of a start at x = 0 ends up at 15.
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
		SnakeHead snakeHead = Object.Instantiate(snake, pos, Uhh.Rotation(Vector2.down)).GetComponent<SnakeHead>();
		snakeHead.loadCustomLevel = true;
		snakeHead.customLevel = "partyZone";
	}

	private void Update()
	{
		bool cameraInCaves = false;
		if (CameraBrain.POS.y + 70f < base.transform.position.y)
		{
			cameraInCaves = true;
		}
		// The flag changes only when the camera crosses the line, so each ambience call runs once
		// per crossing. inCaves starts out false, which matches the death world ambience set in
		// Start.
		if (cameraInCaves != inCaves)
		{
			if (cameraInCaves)
			{
				SFXBrain.SetCaveWorld();
			}
			else
			{
				SFXBrain.SetDeathWorld();
			}
			inCaves = cameraInCaves;
		}
	}
}
