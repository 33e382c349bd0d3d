/*
 * Drives one pooled sprite particle. Init copies the public tuning values with random scaling and
 * marks the particle busy. Each Update then moves it by its velocity and applies damping, gravity,
 * shrinking, rattle, turning, bouncing and the underwater check. GetFree marks it free again and
 * clears its sprite. FREE and ID let outside code find idle instances and tag them, and REN must
 * be assigned before Init because Init and the animation write sprites through it. PlatformSetup
 * schedules a one-off kick that changes the motion after a delay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Particle : MonoBehaviour
{
	/// <summary>
	/// Starts free, so Update does nothing until Init has run.
	/// </summary>
	private bool free = true;
	private int particleID = -1;

	private SpriteRenderer ren;
	private Vector2 startpos;

	public bool noRotation;
	public bool loopAnim;
	public float rattle;

	public float speedDecay;
	public float shrinkingSpeedDecay;
	public float weight;
	public float shrinkSpeed;
	public float shrinkDelay;
	public float turningSpeed;
	public float turningDelay;

	public bool bounceOnSolids;
	public bool onlyUnderWater;

	Vector2 vel;
	public List<Sprite> sprites = new List<Sprite>();
	public float frameLength = (1f / 24f);

	/// <summary>
	/// These per-spawn copies of the tuning fields are each scaled by a random factor in Init, so
	/// particles from one prefab differ. Update reads these copies, except that the shrink-rate
	/// ramp uses shrinkDelay.
	/// </summary>
	float curSpeedDecay;
	float curShrinkingSpeedDecay;

	float curweight;
	float curShrinkSpeed;
	float curShrinkDelay;
	float curTurningSpeed;
	float curTurningDelay;

	float existTime;

	float animTimer;
	float curFrameLength;

	private int frameindex;

	private bool newframe;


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

	public bool FREE
	{
		get => free;
		set => free = value;
	}

	public int ID
	{
		get => particleID;
		set => particleID = value;
	}

	public SpriteRenderer REN
	{
		get => ren;
		set => ren = value;
	}

	void Update()
	{
		if (free) return;

		UpdateAnimation();

		POS += vel * Time.deltaTime;

		if (!Uhh.IsZero(curSpeedDecay))
		{
			// Damping is scaled by frame time: with curSpeedDecay 2 and deltaTime 0.016, velocity
			// is multiplied by 0.968 this frame.
			vel *= 1f - curSpeedDecay * Time.deltaTime;
		}
		
		// This second damping only starts once the shrink delay has run out, and from then on it
		// stacks with the first.
		if (!Uhh.IsZero(curShrinkingSpeedDecay) && curShrinkDelay <= 0f)
		{
			vel *= 1f - curShrinkingSpeedDecay * Time.deltaTime;
		}

		if (!Uhh.IsZero(curweight))
		{
			vel += Vector2.down * curweight * Time.deltaTime;

			// Gravity bends the path, so the sprite is re-aimed along the new velocity unless
			// rotation is disabled.
			if (!noRotation) ROT = Uhh.AngleFromVector(vel);
		}

		if (curShrinkDelay > 0f)
		{
			curShrinkDelay -= Time.deltaTime;
		}
		else
		{
			if (!Uhh.IsZero(curShrinkSpeed))
			{
				// The rate ramps from 0 to curShrinkSpeed over the first second after existTime
				// passes shrinkDelay; for example, 0.5 s past it gives half the rate.
				float shrinkRate = Mathf.Lerp(0f, curShrinkSpeed, Mathf.Clamp01(existTime - shrinkDelay));
				transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, shrinkRate * Time.deltaTime);
				// Once the scale vector is shorter than 0.1, the particle is released instead of
				// shrinking toward zero forever.
				if (transform.localScale.magnitude < 0.1f)
				{
					GetFree();
				}
			}
		}

		// On frames where the animation advanced, rattle puts the particle at a random offset
		// around its spawn point, replacing that frame's velocity move.
		if (newframe && !Uhh.IsZero(rattle))
		{
			POS = startpos + Uhh.RandomVector(0, rattle);
		}

		if (!Uhh.IsZero(curTurningSpeed))
		{
			if (curTurningDelay > 0f)
			{
				curTurningDelay -= Time.deltaTime;
			}
			else
			{
				if (!noRotation)
				{
					// Turning rotates the velocity itself, so the path curves; with noRotation
					// only the sprite spins.
					ROT = Uhh.AngleFromVector(vel);

					vel = Uhh.RotatedVector(vel, curTurningSpeed * Time.deltaTime);
				}
				else
				{
					ROT = ROT + curTurningSpeed * Time.deltaTime;
				}
			}
		}

		existTime += Time.deltaTime;

		if (bounceOnSolids)
		{
			// Casts ahead over two frames of travel at the current velocity. On a hit, the
			// velocity and hit normal go through Uhh.Mirror and the sprite is re-aimed.
			Vector2 d = (vel * Time.deltaTime * 2f);
			RaycastHit2D hit = Physics2D.Raycast(POS, d.normalized, d.magnitude, God.SOLIDMASK);
			if (hit.collider)
			{
				vel = Uhh.Mirror(vel, hit.normal);
				ROT = Uhh.AngleFromVector(vel);
			}
		}

		// Released as soon as its position is outside all colliders on the water mask.
		if (onlyUnderWater && Physics2D.OverlapPoint(POS, God.WATERMASK) == null)
		{
			GetFree();
		}
	}

	public void Init(Vector2 dir)
	{
		if (sprites.Count == 0)
		{
			print("particle not setup w sprites");
		}
		else
		{
			ren.sprite = sprites[0];
		}

		// Looping particles get a random frame and timer so a burst doesn't animate in lockstep;
		// sprites[0] stays shown until the first frame change.
		if (loopAnim)
		{
			frameindex = Random.Range(0, sprites.Count);
			animTimer = Random.Range(0f, frameLength);
		}
		else
		{
			frameindex = 0;
			animTimer = 0f;
		}

		existTime = 0f;

		startpos = POS;

		if (noRotation) ROT = Random.Range(-1f, 1f) * 10f;
		else ROT = Uhh.AngleFromVector(dir);

		vel = dir;

		curSpeedDecay = speedDecay * Random.Range(0.6f, 1.4f);
		curShrinkingSpeedDecay = shrinkingSpeedDecay * Random.Range(0.6f, 1.4f);
		curFrameLength = frameLength * Random.Range(0.8f, 1.2f);
		curShrinkSpeed = shrinkSpeed * Random.Range(0.8f, 1.2f);
		curweight = weight * Random.Range(0.8f, 1.2f);

		curTurningSpeed = turningSpeed * Random.Range(0.5f, 1.5f);
		curTurningDelay = turningDelay * Random.Range(0.8f, 1.2f);

		curShrinkDelay = shrinkDelay * Random.Range(0.75f, 1.5f);

		// Half of the particles turn the other way.
		if (Uhh.Chance(50)) curTurningSpeed *= -1f;

		// Cleared last, so Update only runs after every per-spawn value is set.
		free = false;
	}

	private void GetFree()
	{
		FREE = true;
		ren.sprite = null;
	}

	private void UpdateAnimation()
	{
		// With zero or one sprite, the particle never advances or ends through animation, and
		// newframe stays false, so rattle never fires.
		if (sprites.Count > 1)
		{
			newframe = false;
			animTimer += Time.deltaTime;
			if (animTimer > frameLength)
			{
				animTimer -= curFrameLength;
				frameindex++;
				newframe = true;
				// Past the last sprite, a looping particle wraps to frame 0 and a one-shot
				// particle is released.
				if (frameindex >= sprites.Count)
				{
					if (loopAnim)
					{
						frameindex = 0;
						ren.sprite = sprites[frameindex];
					}
					else
					{
						GetFree();
					}
				}
				else
				{
					ren.sprite = sprites[frameindex];
				}
			}
		}
	}

	public void PlatformSetup(float delay)
	{
		// Calls PlatformPop by name through Unity's Invoke after delay seconds.
		Invoke("PlatformPop", delay);
	}

	/// <summary>
	/// Adds 20 to gravity and pushes the particle down by 10. It reverses horizontal speed at 70%,
	/// turns off the first damping and picks a random turning speed of up to 666 either way. The
	/// sprite faces mostly up, tilted by the reversed horizontal speed clamped to ±5.
	/// </summary>
	private void PlatformPop()
	{
		curweight += 20;
		vel.y -= 10;
		vel.x *= -0.7f;
		curSpeedDecay = 0;
		ROT = Uhh.AngleFromVector(new Vector2(Mathf.Clamp(-vel.x, -5, 5), 12.5f));

		curTurningSpeed = Random.Range(-1f, 1f)* 666;
	}
}
