/*
 * One piece of the boss face that keeps its place relative to the face, or to a parent part, while
 * swaying. Start records the offset from the face's or parent's position; each Update steers back
 * to that offset, rotated by the face's rotation plus a small wobble, and eases rotation toward a
 * sine sway. A hit on this part knocks loose one random tooth; a hit on the face shakes the part
 * and hits nearby Solids when it is within 4 units of one.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using System;
using TMPro;

public class GutsFacePart : MonoBehaviour
{
	public bool keepPositionWithFace = true;

	public float rotationSway = 25f;

	public float rotationSwaySpeed = 1f;

	public float rotationSwayForce = 1f;

	public GutsFacePart parent;

	public float movespeed = 7f;

	public float swaySpeed = 1f;

	private Agent agent;

	private GutsFace face;

	private Vector2 offset;

	private float sine;

	private List<GutsFaceTooth> teeth = new List<GutsFaceTooth>();

	private float shakeTimer;

	private Collider2D[] cols;
	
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
	
	public Agent AGENT
	{
		get
		{
			return agent;
		}
	}

	// Use this for initialization
	void Start ()
	{
		agent = GetComponent<Agent>();
		face = FindObjectOfType<GutsFace>();
		offset = POS - face.POS;
		if (parent != null)
		{
			offset = POS - parent.POS;
		}
		sine = Uhh.RandomSine();
		cols = new Collider2D[32];
		face.AGENT.onHurt += this.OnFaceHurt;
		agent.onHurt += this.OnHurt;
		foreach (GutsFaceTooth tooth in GetComponentsInChildren<GutsFaceTooth>())
		{
			teeth.Add(tooth);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (GameSettings.PAUSED)
		{
			return;
		}
		sine += Time.deltaTime * rotationSwaySpeed;
		// Dead face: spin and lose 1% speed per frame; stunned: slower spin; otherwise sway.
		if (face.AGENT.DEAD)
		{
			agent.Spin(60f);
			agent.RESOLVER.VEL *= 0.99f;
		}
		else if (agent.STUNNED)
		{
			agent.Spin(10f);
		}
		else
		{
			float targetRot = Mathf.Sin(sine) * rotationSway;
			if (keepPositionWithFace)
			{
				targetRot += face.ROT;
			}
			ROT = Mathf.LerpAngle(ROT, targetRot, 0.1f);
		}
		StayInPlace();
		if (shakeTimer > 0f)
		{
			shakeTimer -= Time.deltaTime;
			POS += Uhh.RandomVector(Time.deltaTime * 10f);
		}
	}

	void FixedUpdate ()
	{
		agent.RESOLVER.Physics();
	}
	
	void OnHurt (Agent a)
	{
		if (teeth.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, teeth.Count);
			teeth[index].Drop(POS - a.POS);
			teeth.RemoveAt(index);
		}
	}

	void OnFaceHurt (Agent a)
	{
		if (Physics2D.OverlapCircleNonAlloc(POS, 4f, cols, God.SOLIDMASK) > 0)
		{
			Shake(a);
			shakeTimer = UnityEngine.Random.Range(0.1f, 0.75f);
		}
	}

	void StayInPlace ()
	{
		if (!keepPositionWithFace)
		{
			return;
		}
		Vector2 rotatedOffset = Uhh.RotatedVector(offset, face.ROT);
		// Two slightly different frequencies make the wobble trace a looping path rather than a
		// line.
		rotatedOffset += rotationSwayForce * new Vector2(Mathf.Sin(sine * swaySpeed * 0.714f), Mathf.Cos(sine * swaySpeed * 0.663f));
		Vector2 goal = face.POS + rotatedOffset;
		if (parent != null)
		{
			goal = parent.POS + rotatedOffset;
		}
		// Moves 5% of the gap, capped at length 1, times movespeed: 10 units away gives 0.5 * 7 =
		// 3.5.
		Vector2 move = (goal - POS) * 0.05f;
		if (move.magnitude > 1f)
		{
			move = move.normalized;
		}
		agent.RESOLVER.Move(move * movespeed);
	}
	
	void Shake (Agent caller)
	{
		int count = Physics2D.OverlapCircleNonAlloc(POS, 4f, cols, God.SOLIDMASK);
		for (int i = 0; i < count; i++)
		{
			// Every collider in the solid mask is expected to carry a Solid; at most 32 are
			// handled.
			cols[i].gameObject.GetComponent<Solid>().AgentAttack(caller);
		}
	}
}
