/*
 * Tooth that rides on its jaw until Drop detaches it, then falls on its own under gravity of 25,
 * spinning at a random rate and direction.
 */
using UnityEngine;
using Rewired;
using System;
using TMPro;

public class GutsFaceTooth : MonoBehaviour
{
	private GutsFacePart jaw;

	private Agent jawAgent;

	private Vector2 vel;

	private bool dropped;

	private float rotdir;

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
		this.rotdir = UnityEngine.Random.Range(0.5f, 2f) * (Uhh.Chance(50f) ? 1f : -1f);
	}

	// Update is called once per frame
	void Update ()
	{
		if (dropped)
		{
			float dt = Time.deltaTime;
			POS += vel * dt;
			vel += Vector2.down * 25f * dt;
			ROT += vel.y * Time.deltaTime * rotdir * 35f;
		}
	}
	
	public void Drop (Vector2 dir)
	{
		dropped = true;
		base.transform.SetParent(null);
		// Launch velocity is the part-minus-attacker vector, so a farther attacker throws the
		// tooth harder.
		vel = dir;
	}
}
