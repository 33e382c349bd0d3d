/*
 * Boss controller that picks a target for the eyes, wanders the upper jaw around the level and
 * counts hits. Every Update moves its Agent onto the upper jaw, so POS and ROT are the jaw's. The
 * jaw travels to a random LevelBounds point, idles 2 seconds on arrival, then picks another, with
 * an ambience sound playing only while it moves. Awake is used so agent and its onHurt handler
 * exist before the face parts and eyes subscribe in their Start.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using System;
using TMPro;

public class GutsFace : MonoBehaviour
{
	public Agent upperJaw;

	private List<GutsFacePart> parts = new List<GutsFacePart>();

	private float movespeed = 0.7f;

	private float deathDelayTimer = 0.65f;

	private float curmovespeed;

	private SFXCell move_sfx;

	private LevelBounds bounds;

	public Ikk target;

	private float targetSwitchDelay;

	private Agent agent;

	private int deathParticleIndex;

	public int damageTaken;
	
	private Vector2 targetPos;
	
	private float idleTimer;
	
	public Vector2 POS
	{
		get
		{
			return upperJaw.POS;
		}
	}
	
	public float ROT
	{
		get
		{
			return upperJaw.ROT;
		}
	}

	public bool HASTARGET
	{
		get
		{
			return target != null;
		}
	}
	
	public Ikk TARGET
	{
		get
		{
			return target;
		}
	}
	
	public Agent AGENT
	{
		get
		{
			return agent;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		agent = GetComponent<Agent>();
		agent.onHurt += this.OnHurt;
		bounds = FindObjectOfType<LevelBounds>();
		targetPos = upperJaw.POS;
		foreach (GutsFacePart part in base.transform.parent.gameObject.GetComponentsInChildren<GutsFacePart>())
		{
			parts.Add(part);
		}
	}
	
	void Update ()
	{
		agent.POS = upperJaw.POS;
		if (!HASTARGET)
		{
			Agent closest = God.ClosestIkk(this.agent, 100f, new Func<Agent, Agent, bool>[0]);
			if (closest != null)
			{
				target = closest.IKK;
			}
		}
		// With a single Ikk the target is dropped while it is stunned or not controllable; with
		// more than one it is kept.
		if (HASTARGET && God.IKKS.Count == 1 && (target.agent.STUNNED || !target.agent.CONTROLLABLE))
		{
			target = null;
		}
		UpdateMovement();
	}

	void OnHurt (Agent caller)
	{
		if (damageTaken == 0)
		{
			CameraBrain.Follow(upperJaw);
		}
		// Read by GutsBossEye to start crying once per hit.
		damageTaken++;
		SFXBrain.Play("sfx/Friendemies/gutBoss/hurt", this, "", 0f, "", 0f);
	}
	
	void OnDeath ()
	{
		SFXBrain.Play("sfx/Friendemies/gutBoss/die", this, "", 0f, "", 0f);
	}

	void UpdateMovement ()
	{
		if (upperJaw == null)
		{
			return;
		}
		if (idleTimer > 0f)
		{
			idleTimer -= Time.deltaTime;
			upperJaw.RESOLVER.Move(Vector2.zero);
			if (move_sfx != null)
			{
				move_sfx.Stop();
				move_sfx = null;
			}
			return;
		}
		
		Vector2 toTarget = targetPos - upperJaw.POS;
		if (toTarget.magnitude < 1f)
		{
			targetPos = bounds.RandomPoint();
			idleTimer = 2f;
			curmovespeed = 0f;
			return;
		}
		toTarget *= 4f;
		if (toTarget.magnitude > 1f)
		{
			toTarget = toTarget.normalized;
		}
		upperJaw.RESOLVER.Move(toTarget.normalized * curmovespeed);
		// After each idle stop the speed restarts at 0 and eases toward 0.7 by 5% per frame.
		curmovespeed = Mathf.Lerp(curmovespeed, movespeed, 0.05f);
		
		if (move_sfx == null)
		{
			move_sfx = SFXBrain.Play("sfx/Friendemies/gutBoss/ambience", this, "", 0f, "", 0f);
		}
		if (move_sfx != null)
		{
			move_sfx.POS = upperJaw.POS;
		}
	}
}
