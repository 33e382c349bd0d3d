/*
 * Floating eye enemy that drifts back toward an anchor point, locks onto a nearby target and fires
 * tears at it. FixedUpdate holds the behaviour: stun handling, tilt, steering toward startpos,
 * target search and the shot timer; Update only keeps it spaced from other agents. Each shot moves
 * the anchor to where the target stood, so the eye creeps after it shot by shot, and losing the
 * target resets the anchor to the current position.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System;
using TMPro;

public class CryingEye : MonoBehaviour
{
	public BulletShooter tears;
	
	public float shootDelay = 1.5f;
	
	public Anim iris;
	
	public Vector2 irisMovement;

	private Agent agent;
	
	private float shootTimer;
	
	private Vector2 startpos;
	
	private Agent target;
	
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
		agent = GetComponent<Agent>();
		startpos = POS;
		agent.ANIM.AddAnim(16, 3, "hurt");
		agent.onHurt += OnHurt;
		agent.onDeath += OnDeath;
	}
	
	void OnHurt (Agent caller)
	{
		SFXBrain.Play("sfx/Friendemies/guts/cryingEye/cryingEyeHurt", this, "", 0f, "", 0f);
	}
	
	void OnDeath ()
	{
		SFXBrain.Play("sfx/Friendemies/guts/cryingEye/cryingEyeDie", this, "", 0f, "", 0f);
	}
	
	void FixedUpdate ()
	{
		if (!agent.OFFSCREEN)
		{
			// Physics runs only on screen and when speed is above 0.1 (squared 0.01).
			if (agent.RESOLVER.VEL.sqrMagnitude > 0.01f)
			{
				agent.RESOLVER.Physics();
			}
		}
		
		if (agent.STUNNED)
		{
			agent.Spin(77f);
			agent.ANIM.Load("hurt", true, true);
			shootTimer = 0f;
		}
		else
		{
			agent.ANIM.Load("idle", true, true);
			// Tilts against horizontal velocity, 20 degrees per unit of speed, easing 5% per step.
			ROT = Mathf.LerpAngle(ROT, -agent.RESOLVER.VEL.x * 20f, 0.05f);
			Vector2 toStart = startpos - POS;
			// The pull toward the anchor has length at most 1, so it is full strength beyond one
			// unit and weaker closer in.
			if (toStart.magnitude > 1f)
			{
				toStart = toStart.normalized;
			}
			agent.RESOLVER.Move(toStart);
			if (target == null)
			{
				target = God.ClosestIkk(agent, 20f, new Func<Agent, Agent, bool>[]
				{
					God.Controllable, 
					God.NotStunned, 
					God.InSight
				});
			}
			if (target != null)
			{
				if (target.STUNNED || !target.IKK.CONTROLLABLE)
				{
					target = null;
					shootTimer = 0f;
					startpos = POS;
					return;
				}
				LookAtTarget();
				// Past 25 units the target is dropped but the timer still runs; Shoot then does
				// nothing because target is null.
				if ((target.POS - POS).magnitude > 25f)
				{
					target = null;
				}
				shootTimer += Time.deltaTime;
				if (shootTimer > shootDelay)
				{
					Shoot();
				}
			}
		}
	}
	
	void Update ()
	{
		agent.KeepAwayFromOthers(2f);
	}
	
	void Shoot ()
	{
		if (target != null)
		{
			tears.Shoot(agent, POS, target.POS - POS);
			shootTimer = 0f;
			startpos = target.POS;
			agent.ANIM.SCALE = new Vector2(1.2f, 0.8f);
			SFXBrain.Play("sfx/Friendemies/guts/cryingEye/cryingEyeShoot", this, "", 0f, "", 0f);
		}
	}
	
	void LookAtTarget ()
	{
		// The offset is a fifth of the distance, capped at length 1, then scaled per axis: a
		// target 10 units right gives (2,0), capped to (1,0), then multiplied by irisMovement.x.
		Vector2 irisOffset = (target.POS - POS) * 0.2f;
		if (irisOffset.magnitude > 1f)
		{
			irisOffset = irisOffset.normalized;
		}
		irisOffset.x *= irisMovement.x;
		irisOffset.y *= irisMovement.y;
		iris.transform.position = POS + irisOffset;
	}
}
