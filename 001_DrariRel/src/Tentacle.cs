/*
 * Draws a waving tentacle as a LineRenderer from this object toward a detached end transform.
 * Start fills all line points with the root position and unparents end. Update optionally drifts
 * end around the body, eases an internal endpos toward it and toward Idle's target, then lays the
 * points along the root-to-endpos direction with a sideways sine wave. Points are computed as
 * offsets from the root, and Stretch lets callers push the end away from a point.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
	Vector2 endstartpos;
	private SpriteRenderer ren;
	private LineRenderer line;
	Vector2 endpos;
	Vector2 vel;
	Vector3[] positions;
	int n;

	public Transform end;
	public float endMovement = 0.25f;
	public float maxDist = 15f;
	public float playerDist = 15f;
	public float randomOffset = 0.1f;
	public float waveMag = 5f;
	public float sineMod = 0.1f;
	public bool followBody = true;

	private DoubleSine dsine;

	bool retracting = false;
	private float followTime;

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

	void Awake()
	{
		ren = GetComponent<SpriteRenderer>();
		line = GetComponent<LineRenderer>();
	}

	void Start()
	{
        // The point count comes from the LineRenderer's setup; the array and the spacing step
        // depend on it.
        n = line.positionCount;

        positions = new Vector3[n];

        for (int i = 0; i < n; i++)
		{
			positions[i] = POS;
		}

        dsine = new DoubleSine ();

		endpos = POS + Vector2.up;

		endstartpos = end.localPosition;
		// Unparented so the end can lag behind the body; from here on its localPosition equals its
		// world position, which the lerp in Update uses.
		end.transform.SetParent(null);
	}

	void Update()
	{
		if (GameSettings.PAUSED)
		{
			return;
		}

		endpos = Vector2.Lerp(endpos, end.position, 0.1f );		

		if (followBody) end.position = Vector2.Lerp(end.localPosition, POS + endstartpos * 2f + (dsine.Dir() * (endstartpos.magnitude * endMovement)), 0.05f);

		dsine.Update(Time.deltaTime);

		Idle();

		followTime += Time.deltaTime;

		// followTime keeps climbing and is reset to a random 3 to 7 s once it passes 7.5 s.
		if (followTime > 7.5f)
		{
			retracting = false;
			followTime = Random.Range(3f, 7f);
		}

		if (followTime < 0)
		{
			retracting = true;
		}

		Vector2 goal = (endpos - POS).normalized;
		float dist = Mathf.Min((endpos - POS).magnitude, maxDist);
		// distMod is 1 when endpos sits on the root and 0 at maxDist; maxDist 15 and distance 6
		// give 0.6, so waves and jitter fade as the tentacle straightens.
		float distMod = (maxDist - dist) / maxDist;

		float delta = 1f / (n - 1f);

		float sine = sineMod + Mathf.Sin(dsine.sine2 * 0.1f) * sineMod * 0.5f;

		goal += dsine.Dir() * (randomOffset * (1f + (Mathf.Sin(dsine.sine1) * 0.5f)) * (1f - distMod));

		for (int i = 0; i < n; i++)
		{
			var localSine = dsine.sine1 + i * sine;
			var localPos = goal * dist * delta * i;
			float localDelta = i * delta;

			var dir = Uhh.Perp(goal);

			// The sideways wave grows along the length, from zero at the root to waveMag times
			// distMod at the tip.
			localPos -= dir * Mathf.Sin(localSine) * waveMag * localDelta * distMod;

			// Points near the root follow faster: point 0 moves 35% of the way each frame and the
			// last moves only 5%.
			positions[i] = Vector2.Lerp(positions[i], localPos, 0.35f - (i * delta * 0.3f));
		}

		line.SetPositions(positions);
	}

	void LateUpdate()
	{
		// Copies the sprite color to the line after Update so both stay matched.
		line.startColor = line.endColor = ren.color;
	}

	private void Idle()
	{
		Vector2 goal = (endpos - POS).normalized;
		Vector2 targ = POS + goal * maxDist * (0.4f + (Mathf.Sin(dsine.sine1 * 0.1f) * 0.1f));

		endpos = Vector2.Lerp(endpos, targ, 0.025f);
	}

	public void SetSize(float f)
	{
		line.startWidth = f;
		// The tip is drawn a quarter as wide as the root.
		line.endWidth = f * 0.25f;
	}

	public void SetSorting(int i)
	{
		line.sortingOrder = i;
		// Higher sorting orders also get a lighter tint: 0.25 plus 0.02 per step.
		GetComponent<ColorBrain>().lightness = 0.25f + i * 0.02f;
	}

	public void Stretch(Vector2 awayFrom, float amount)
	{
		if (followBody)
		{
			Vector2 awayDir = (POS - awayFrom).normalized;
			Vector2 pos = end.position;
			pos = pos + awayDir * amount;
			end.position = pos;
		}
	}
}
