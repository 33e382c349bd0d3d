/*
 * Steers an agent as a flying snake. Input, or an idle sway, turns the heading; the resolver moves
 * it forward; and collisions slide it along surfaces and shove other agents. FixedUpdate records a
 * trail of head positions, and each frame DrawBody lays the 64 sprite segments made in Start along
 * that trail. Update asks the camera to follow the snake while its x is above 0.
 */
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
		Vector2 backward = -Uhh.VectorFromAngle(ROT);
		for (int i = 0; i < 64; i++)
		{
			GameObject partObject = new GameObject("body part");
			SpriteRenderer part = partObject.AddComponent<SpriteRenderer>();
			if (i == 0)
			{
				part.sprite = neckpart;
				part.flipY = true;
			}
			else
			{
				part.sprite = bodypart;
				if (i % 2 == 0)
				{
					part.flipX = true;
				}
			}
			// Segments start in a straight line behind the head until a trail exists. Their
			// sorting order goes down with each index, so each part draws behind the one before
			// it.
			partObject.transform.position = POS + backward * i * partLength;
			part.color = agent.ANIM.COLOR;
			part.sortingOrder = agent.ANIM.SORTINGORDER - 1 - i;
			parts.Add(part);
		}
		sine = Uhh.RandomSine();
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
		Vector2 input = Uhh.InputDirection();
		if (input.magnitude > 0.2f)
		{
			// The rightward bias tilts steering to the right. Input straight left (-1,0) becomes
			// (0.25,0) and still points right. Input straight up becomes (1.25,1), about 39
			// degrees.
			input += Vector2.right * 1.25f;
			// Each frame closes 20% of the gap to the target angle.
			ROT = Mathf.LerpAngle(ROT, Uhh.AngleFromVector(input), 0.2f);
		}
		else
		{
			// With no input, the heading sways by a cosine of the running sine value scaled by
			// speed, so a snake at rest does not turn.
			ROT += Mathf.Cos(sine * 2f) * agent.RESOLVER.VEL.magnitude * Time.deltaTime;
		}
		agent.RESOLVER.Move(Uhh.VectorFromAngle(ROT));
		agent.ANIM.TARROT = Uhh.VectorFromAngle(ROT);
		agent.ANIM.TARROT = base.transform.position - parts[0].transform.position;
	}

	private void OnCollision(Resolver.ColInfo info)
	{
		if (info.inline)
		{
			Vector2 heading = Uhh.VectorFromAngle(ROT);
			// The heading is projected onto the surface tangent, and a tenth of the normal is
			// added. This makes the snake slide along and slightly away from the surface while
			// keeping its speed.
			heading = Uhh.Project(heading, Uhh.Perp(info.normal)).normalized;
			heading = (heading + info.normal * 0.1f).normalized;
			ROT = Uhh.AngleFromVector(heading);
			agent.RESOLVER.VEL = heading * agent.RESOLVER.VEL.magnitude;
		}
	}

	private void AgentCollisions()
	{
		// Reuses the 16-slot buffer, so any overlaps beyond 16 are not seen.
		int hitCount = Physics2D.OverlapCircleNonAlloc(POS, 1f, cols, God.AGENTMASK);
		for (int i = 0; i < hitCount; i++)
		{
			if (cols[i].gameObject != base.gameObject)
			{
				Hitbox hitbox = cols[i].gameObject.GetComponent<Hitbox>();
				print("huh");
				if (hitbox != null)
				{
					// The push point is the midpoint between the two centers, and the force of 35
					// points away from the snake. The snake also halves its own speed and turns by
					// up to 10 degrees.
					Vector2 away = POS - hitbox.POS;
					Vector2 pushPoint = POS - away * 0.5f;
					agent.RESOLVER.VEL *= 0.5f;
					ROT += Random.Range(-1f, 1f) * 10f;
					hitbox.Push(pushPoint, -away.normalized * 35f);
				}
			}
		}
	}

	private void UpdatePositionList()
	{
		// A point is added only after the head moves more than 0.05 units. The oldest point is
		// dropped past 1024 entries.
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
		int partIndex = 0;
		// Walks the trail from newest to oldest. A point is used once it lies farther than the
		// spacing from the last anchor: neckLength for the first part, partLength after. Each part
		// sits half a partLength from that point, back toward the anchor. Parts beyond the trail's
		// reach keep their old positions.
		for (int i = 0; i < count; i++)
		{
			float spacing = partLength;
			if (partIndex == 0)
			{
				spacing = neckLength;
			}
			Vector2 point = positions[count - i - 1];
			if (!((target - point).magnitude > spacing))
			{
				continue;
			}
			Vector2 segment = point - target;
			parts[partIndex].transform.position = point - segment.normalized * partLength * 0.5f;
			parts[partIndex].transform.rotation = Uhh.Rotation(segment);
			partIndex++;
			if (partIndex >= parts.Count)
			{
				break;
			}
			target = point;
		}
	}
}
