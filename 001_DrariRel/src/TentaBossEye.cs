/*
 * Makes a boss eye float, look toward the closest Ikk, and close after repeated hits. Position is
 * rebuilt each frame from the parent's position, the start offset, a clamped gaze offset and a
 * DoubleSine wobble, and the pupil sits further along the gaze. The hitbox's onHit event feeds
 * OnHit, which together with Update counts down hitTimer. CloseEye flattens the globe and disables
 * the hitbox; once reopened, the globe eases back and the hitbox is re-enabled.
 */
using UnityEngine;

public class TentaBossEye : MonoBehaviour
{
	public GameObject globe;
	public SpriteRenderer pupil;
	private Vector2 startpos;
	private Vector2 pupStartPos;
	private Vector2 targetPos;
	public float movement = 0.25f;
	DoubleSine dsine1, dsine2;
	public Hitbox hitbox;
	public bool gotHit;
	public bool eyeClosed;
	public float hitTimer;
	float timeSinceHit;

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
		// Offsets are kept relative to the parent and to the eye, so the eye follows a moving
		// parent.
		startpos = transform.position - transform.parent.position;
		pupStartPos = pupil.transform.position - transform.position;
		targetPos = POS;

		dsine1 = new DoubleSine ();
		dsine2 = new DoubleSine ();

		hitbox.onHit += OnHit;
	}

	void Update()
	{
		float delta = Time.deltaTime;

		dsine1.Update(delta);
		dsine2.Update(delta * 6f);

		// Searches within a radius of 666; with no Ikk found, the target drifts back onto the eye
		// itself.
		var closestIkk = God.ClosestIkk(POS, 666);

		if (closestIkk != null)
		{
			targetPos = Vector2.Lerp(targetPos, closestIkk.POS, 0.1f);
		}
		else
		{
			targetPos = Vector2.Lerp(targetPos, POS, 0.025f);
		}
		Vector2 offset = ((targetPos - POS) + dsine2.Dir() * 0.5f) * 0.1f;

		// Clamped to length 1, so the gaze never moves the eye more than one unit from its rest
		// offset before the wobble.
		if (offset.magnitude > 1) offset = offset.normalized;

		Vector2 parentPos = transform.parent.position;
		
		POS = parentPos + startpos + offset + dsine1.Dir() * 0.5f;
		
		pupil.transform.position = POS + pupStartPos + offset * movement * (eyeClosed ? 0.5f : 1f);

		if (gotHit)
		{
			// The first hit gives 10 s, each further hit in the streak removes 0.75 s, and going
			// below zero closes the eye.
			hitTimer -= Time.deltaTime;

			if (hitTimer < 0)
			{
				CloseEye();
			}

			timeSinceHit += Time.deltaTime;
			// A full second without hits ends the streak; hitTimer 0.01 lets the branch below
			// finish on the next frame.
			if (timeSinceHit > 1f)
			{
				gotHit = false;
				hitTimer = 0.01f;
			}
		}
		else
		{
			// After CloseEye, this counts down its 5 s and then reopens the eye.
			if (hitTimer > 0)
			{
				hitTimer -= Time.deltaTime;

				if (hitTimer <= 0)
				{
					eyeClosed = false;
				}
			}
		}

		if (!eyeClosed)
		{
			globe.transform.localScale = Vector2.Lerp(globe.transform.localScale, new Vector2(0.8f, 0.8f), 0.2f);

			if (!hitbox.gameObject.activeInHierarchy)
            {
                hitbox.gameObject.SetActive(true);
            }
		}
	}

	void OnHit(Agent subject, Vector2 dir)
	{
		if (!gotHit)
		{
			gotHit = true;
			hitTimer = 10f;
		}
		else
		{
			hitTimer -= 0.75f;
		}
		timeSinceHit = 0;

		print("HEY!");
	}

	private void CloseEye()
	{
		globe.transform.localScale = new Vector2(0.9f, 0.1f);
		// gotHit is cleared so the 5 s closed timer runs in Update's not-hit branch.
		hitTimer = 5f;
		eyeClosed = true;

		hitbox.gameObject.SetActive(false);
        gotHit = false;
    }
}
