/*
 * Spawns agents at the mouth's inside point and plays a short gulp: Spawn pushes the bottom jaw
 * down and enlarges the mouth, and Update eases both back by 20% of the gap per frame.
 */
using UnityEngine;

public class TentaBossMouth : MonoBehaviour
{
	public GameObject bottom;
	public GameObject inside;
	private Vector2 startpos;
	Vector2 offset;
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
	public Vector2 LOCPOS
	{
		get => transform.localPosition;
		set => transform.localPosition = value;
	}

	public float LOCROT
	{
		get => transform.localRotation.eulerAngles.z;
		set => transform.localRotation = Quaternion.Euler(0, 0, value);
	}

	void Start()
	{
		startpos = bottom.transform.localPosition;
	}

	void Update()
	{
		// Applied before the decay below, so Spawn's full Vector2.down offset shows for one frame.
		bottom.transform.localPosition = startpos + offset;
		transform.localScale = Vector2.Lerp(transform.localScale, Vector2.one, 0.2f);
		offset = Vector2.Lerp(offset, Vector2.zero, 0.2f);
	}

	public bool Spawn(GameObject g)
	{
		// A solid at the inside point blocks spawning and returns false, so the caller can try
		// again later.
		if (Physics2D.OverlapPoint(inside.transform.position, God.SOLIDMASK ) == null)
		{
			God.SpawnAgent(g, inside.transform.position);
			offset = Vector2.down;
			transform.localScale = Vector2.one * 1.25f;
			return true;	
		}

		return false;
	}
}
