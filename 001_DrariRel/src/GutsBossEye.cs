/*
 * One eye of the boss face that tracks the face's target with its pupil, blinks, and while crying
 * fires bullets and sprays tears. Crying starts when the face agent is hurt and its damageTaken
 * has risen past hpmem; it lasts 10 seconds, and each hit adds 2 more seconds of rotating tear
 * spray. Update runs pupil movement and blinking every frame, then squints and holds fire while
 * the eye overlaps solid geometry or is dead. CloseEye, Squint and OpenUp set scales at once, and
 * MovePupils and UpdateBlinking ease them back to normal each frame.
 */
using UnityEngine;
using Rewired;
using System;
using TMPro;

public class GutsBossEye : MonoBehaviour
{
	public SpriteRenderer pupil;
	
	public SpriteRenderer eyewhite;
	
	public BulletShooter bullets;
	
	public BulletShooter tears;
	
	private GutsFace face;

	private GutsFacePart part;

	private Agent agent;

	public Vector2 pupilMovement = Vector2.one;

	private Vector2 pupilCenter;

	private Collider2D[] cols;

	private float cryingTimer;

	private float hurtCryingTimer;

	private float hurtCryingDuration;

	private float hpmem;

	private float shootTimer;

	private float blinkTimer;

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

	// Use this for initialization
	void Start ()
	{
		face = FindObjectOfType<GutsFace>();
		part = GetComponent<GutsFacePart>();
		agent = GetComponent<Agent>();
		// Buffer for the non-allocating overlap test; only whether the count is above zero is
		// used.
		cols = new Collider2D[16];
		// Listens to the face's Agent, not its own, so any hit on the face makes this eye react.
		face.AGENT.onHurt += this.OnHurt;
		pupilCenter = pupil.transform.localPosition;
		shootTimer = UnityEngine.Random.Range(0f, 1f);
		blinkTimer = UnityEngine.Random.Range(0f, 5f);
		hpmem = 0f;
	}
	
	void OnHurt (Agent caller)
	{
		// GutsFace subscribes in Awake, before this Start, so its counter is already incremented
		// when this runs; only a rise counts.
		if (hpmem < face.damageTaken)
		{
			hpmem = face.damageTaken;
			cryingTimer = 10f;
			hurtCryingDuration += 2f;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		MovePupils();
		UpdateBlinking();
		
		if (Physics2D.OverlapCircleNonAlloc(this.POS, 1f, cols, God.SOLIDMASK) > 0 || agent.DEAD)
		{
			shootTimer = 0f;
			Squint();
			return;
		}
		if (cryingTimer > 0f)
		{
			cryingTimer -= Time.deltaTime;
			UpdateShooting();
			hurtCryingDuration = Mathf.Max(0f, hurtCryingDuration - Time.deltaTime);
			if (hurtCryingDuration > 0f)
			{
				hurtCryingTimer -= Time.deltaTime;
				if (hurtCryingTimer < 0f)
				{
					// The spray angle follows the remaining duration, so the stream turns steadily
					// as it runs down, one tear every 0.2 to 0.4 seconds.
					Vector2 tearDir = Uhh.VectorFromAngle(hurtCryingDuration * 180f);
					tears.Shoot(agent, POS + tearDir, tearDir);
					hurtCryingTimer = UnityEngine.Random.Range(0.2f, 0.4f);
				}
			}
		}
	}
	
	void UpdateShooting ()
	{
		if (!face.HASTARGET)
		{
			return;
		}
		if (agent.STUNNED)
		{
			CloseEye();
			return;
		}
		shootTimer += Time.deltaTime;
		// The interval grows as the face loses health: full HP fires every 0.5 seconds, half HP
		// every 1.0, near death about every 1.5.
		float hpLost = 1f - face.AGENT.HP / face.AGENT.MAX_HP;
		if (shootTimer > 0.5f + hpLost)
		{
			shootTimer = 0f;
			bullets.Shoot(face.AGENT, pupil.transform.position, PupilDir());
			SFXBrain.Play("sfx/Friendemies/gutBoss/shoot", this, "", 0f, "", 0f);
			OpenUp();
		}
	}
	
	void UpdateBlinking ()
	{
		blinkTimer += Time.deltaTime;
		eyewhite.transform.localScale = Vector2.Lerp(eyewhite.transform.localScale, Vector2.one, 0.2f);
		if (blinkTimer > 5f)
		{
			CloseEye();
			blinkTimer = 0f;
		}
	}
	
	void CloseEye ()
	{
		eyewhite.transform.localScale = new Vector3(1f, 0.05f, 1f);
		pupil.transform.localScale = Vector2.one * 1.5f;
	}
	
	void Squint ()
	{
		eyewhite.transform.localScale = new Vector3(1f, 0.5f, 1f);
		pupil.transform.localScale = Vector2.one * 1.25f;
	}
	
	void OpenUp ()
	{
		eyewhite.transform.localScale = new Vector3(1f, 1.1f, 1f);
		pupil.transform.localScale = Vector2.one * 0.5f;
		agent.ANIM.SCALE = new Vector2(0.95f, 1.05f);
		agent.RESOLVER.VEL += PupilDir() * -4f;
	}
	
	Vector2 PupilDir ()
	{
		// Undoes the per-axis pupilMovement scaling from MovePupils to recover the look direction;
		// expects nonzero components.
		Vector2 dir = (Vector2)pupil.transform.localPosition - pupilCenter;
		dir.x /= pupilMovement.x;
		dir.y /= pupilMovement.y;
		return dir;
	}

	void MovePupils ()
	{
		if (GameSettings.GAMEPAUSED)
		{
			return;
		}
		Vector2 lookTarget = POS;
		if (face.HASTARGET)
		{
			lookTarget = face.TARGET.POS;
		}
		Vector2 lookDir = (lookTarget - POS) * 0.2f;
		// Rotates into the eye's local frame, because the pupil is placed by localPosition.
		lookDir = Uhh.RotatedVector(lookDir, -ROT);
		if (lookDir.magnitude > 1f)
		{
			lookDir = lookDir.normalized;
		}
		Vector2 pupilOffset = new Vector2(lookDir.x * pupilMovement.x, lookDir.y * pupilMovement.y);
		Vector2 target = pupilCenter + pupilOffset;
		pupil.transform.localPosition = Vector2.Lerp(pupil.transform.localPosition, target, 0.2f);
		pupil.transform.localScale = Vector2.Lerp(pupil.transform.localScale, Vector2.one, 0.075f);
	}
}
