using System.Collections.Generic;
using UnityEngine;

public class FlyingSnake : MonoBehaviour
{
	public Sprite neckpart;

	public Sprite bodypart;

	public float neckLength = 0.3f;

	public float partLength = 2.6f;

	private List<SpriteRenderer> parts = new List<SpriteRenderer>();

	public float turnSpeed = 20f;

	private Agent agent;

	private bool camFollow;

	private float sine;

	private Collider2D[] cols;

	private List<Vector2> positions = new List<Vector2>();

	private Vector2 lastPosition;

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
		agent = GetComponent<Agent>();
		agent.RESOLVER.SetColType(Resolver.CollisionType.ballLike);
		agent.RESOLVER.onCollision += OnCollision;
		// Body parts are laid out behind the head, opposite its facing.
		Vector2 vector = -Uhh.VectorFromAngle(ROT);
		for (int i = 0; i < 64; i++)
		{
			GameObject gameObject = new GameObject("body part");
			SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			if (i == 0)
			{
				spriteRenderer.sprite = neckpart;
				spriteRenderer.flipY = true;
			}
			else
			{
				spriteRenderer.sprite = bodypart;
				if (i % 2 == 0)
				{
					spriteRenderer.flipX = true;
				}
			}
			gameObject.transform.position = POS + vector * i * partLength;
			spriteRenderer.color = agent.ANIM.COLOR;
			// Each part sorts one behind the previous, so the neck is drawn over the body and the
			// head over the neck.
			spriteRenderer.sortingOrder = agent.ANIM.SORTINGORDER - 1 - i;
			parts.Add(spriteRenderer);
		}
		sine = Uhh.RandomSine();
		// The overlap buffer holds 16 hits; extra overlaps in a frame are ignored.
		cols = new Collider2D[16];
	}

	private void Update()
	{
		Controls();
		DrawBody();
		AgentCollisions();
		if (!camFollow && POS.x > 0f)
		{
			CameraBrain.Follow(agent);
		}
		sine += Time.deltaTime;
	}

	private void FixedUpdate()
	{
		agent.RESOLVER.Physics();
		UpdatePositionList();
	}

	private void Controls()
	{
		Vector2 vector = Uhh.InputDirection();
		if (vector.magnitude > 0.2f)
		{
			// Adding a rightward bias keeps the heading biased forward; a pure left input still
			// turns only partly back.
			vector += Vector2.right * 1.25f;
			ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(vector), 0.2f);
		}
		else
		{
			// With no input the heading wobbles, more strongly the faster the snake moves.
			ROT += Mathf.Cos(sine * 2f) * agent.RESOLVER.VEL.magnitude * Time.deltaTime;
		}
		agent.RESOLVER.Move(Uhh.VectorFromAngle(ROT));
		agent.ANIM.TARROT = Uhh.VectorFromAngle(ROT);
		// This overrides the previous assignment; the head faces away from the neck.
		agent.ANIM.TARROT = base.transform.position - parts[0].transform.position;
	}

	private void OnCollision(Resolver.ColInfo info)
	{
		if (info.inline)
		{
			Vector2 vector = Uhh.VectorFromAngle(ROT);
			// On a head-on hit the heading slides along the surface, tilted 0.1 off it, keeping
			// speed.
			vector = Uhh.Project(vector, Uhh.Perp(info.normal)).normalized;
			vector = (vector + info.normal * 0.1f).normalized;
			ROT = Uhh.AngleFromVector(vector);
			agent.RESOLVER.VEL = vector * agent.RESOLVER.VEL.magnitude;
		}
	}

	private void AgentCollisions()
	{
		int num = Physics2D.OverlapCircleNonAlloc(POS, 1f, cols, (int)God.AGENTMASK);
		for (int i = 0; i < num; i++)
		{
			if (cols[i].gameObject != base.gameObject)
			{
				Hitbox component = cols[i].gameObject.GetComponent<Hitbox>();
				print("huh");
				if (component != null)
				{
					Vector2 vector = POS - component.POS;
					Vector2 position = POS - vector * 0.5f;
					agent.RESOLVER.VEL *= 0.5f;
					ROT += Random.Range(-1f, 1f) * 10f;
					component.Push(position, -vector.normalized * 35f);
				}
			}
		}
	}

	private void UpdatePositionList()
	{
		// Samples are taken only after moving over 0.05 units, and the trail keeps at most 1024.
		if ((POS - lastPosition).magnitude > 0.05f)
		{
			positions.Add(POS);
			if (positions.Count > 1024)
			{
				positions.RemoveAt(0);
			}
			lastPosition = POS;
		}
	}

	private void DrawBody()
	{
		int count = positions.Count;
		Vector2 target = POS;
		int num = 0;
		// Walks the trail from newest back, placing a part each time the gap from the last placed
		// point exceeds the neck or part length.
		for (int i = 0; i < count; i++)
		{
			float num2 = partLength;
			if (num == 0)
			{
				num2 = neckLength;
			}
			int index = count - i - 1;
			Vector2 vector = positions[index];
			if (!((target - vector).magnitude > num2))
			{
				continue;
			}
			Vector2 vector2 = vector - target;
			parts[num].transform.position = vector - vector2.normalized * partLength * 0.5f;
			parts[num].transform.rotation = Uhh.Rotation(vector2);
			num++;
			if (num >= parts.Count)
			{
				break;
			}
			target = vector;
		}
	}
}
