/*
 * Hopping blob enemy that jumps every one to two seconds while grounded and can cling to flat
 * walls and ceilings. Update drives the grounded/airborne cycle: Land runs once per touchdown,
 * Jump launches with a random sideways or upward kick, and the airborne branch picks the falling
 * or jumping animation. SolidCollision, subscribed to the Resolver's onCollision, points gravity
 * at a surface the blob hit, and the airborne branch sets gravity back to down. The landed flag
 * and landDelay are shared by Update, Land and Jump to keep one landing per touchdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using Rewired;

public class Blobber : MonoBehaviour
{
	private Enemy enemy;
	private Agent agent;

	/// <summary>
	/// Counts down only while grounded; when it drops below zero a jump happens and it is refilled
	/// with 1 to 2 seconds.
	/// </summary>
	float jumpTimer;

	/// <summary>
	/// Set to 0.5 by Land and counted down in Update; a second landing while it is still positive
	/// turns straight into another jump.
	/// </summary>
	private float landDelay;
	
	private Vector2 gravityTarget;
	
	/// <summary>
	/// True from a landing until the first airborne Update after it, which skips the gravity reset
	/// and air animation for that one frame and then clears it.
	/// </summary>
	private bool landed;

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
		enemy = GetComponent<Enemy>();
		agent = GetComponent<Agent>();
		
		agent.ANIM.AddAnim(1, 1, "falling");
		agent.ANIM.AddAnim(2, 1, "jumping");
		
		agent.RESOLVER.SetColType(Resolver.CollisionType.ballLike);
		agent.RESOLVER.onCollision += SolidCollision;
		
		agent.onHurt += this.OnHurt;
		agent.onDeath += this.OnDeath;
	}
	
	void FixedUpdate ()
	{
		agent.RESOLVER.Physics();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (landDelay >= 0f)
		{
			landDelay -= Time.deltaTime;
		}
		if (agent.OFFSCREEN)
		{
			return;
		}
		if (agent.RESOLVER.GROUNDED)
		{
			// Land loads idle, so this check lets it run only once per touchdown.
			if (agent.ANIM.CURANIMNAME != "idle")
			{
				Land();
			}
			jumpTimer -= Time.deltaTime;
			agent.ANIM.TARROT = agent.RESOLVER.GROUNDNORMAL;
			if (jumpTimer < 0f)
			{
				jumpTimer = UnityEngine.Random.Range(1f, 2f);
				Jump();
			}
		}
		else
		{	
			if (!landed)
			{
				// Leaving a surface undoes any wall or ceiling gravity set by SolidCollision.
				agent.RESOLVER.gravity = Vector2.down;
				
				agent.ANIM.TARROT = agent.RESOLVER.VEL;
				if (Vector2.Dot(agent.RESOLVER.VEL, agent.RESOLVER.gravity) > 0f)
				{
					agent.ANIM.Load("falling", true, true);
				}
				else
				{
					agent.ANIM.Load("jumping", true, true);
				}
			}
			landed = false;
		}
	}
	
	void Jump ()
	{
		agent.RESOLVER.Jump(25f);
		// Moving sideways (horizontal speed above 0.1) adds 10 to 20 upward; otherwise it adds a
		// kick of up to 12.5 either way along the perpendicular of the velocity.
		if (Mathf.Abs(Vector2.Dot(Vector2.right, agent.RESOLVER.VEL)) > 0.1f)
		{
			agent.RESOLVER.VEL += Vector2.up * (UnityEngine.Random.Range(0.5f, 1f) * 20f);
		}
		else
		{
			agent.RESOLVER.VEL += Uhh.Perp(agent.RESOLVER.VEL).normalized * (UnityEngine.Random.Range(-1f, 1f) * 12.5f);
		}
		
		agent.ANIM.SCALE = new Vector2(0.7f, 1.2f);
		agent.ANIM.lookdir = (Vector2.Dot(agent.RESOLVER.VEL, Vector2.right) > 0f) ? 1 : -1;
		
		ParticleBrain.Sweat(POS, Uhh.Perp(agent.RESOLVER.VEL).normalized * (agent.ANIM.lookdir * 15f), agent.ANIM.COLOR);
		SFXBrain.Play("sfx/Friendemies/guts/splatter/jump", this, "", 0f, "", 0f);
	}
	
	void Land ()
	{
		if (landed)
		{
			return;
		}
		if (landDelay > 0f)
		{
			agent.RESOLVER.gravity = Vector2.down;
			Jump();
		}
		landed = true;
		agent.ANIM.ROT = agent.RESOLVER.GROUNDNORMAL;
		agent.ANIM.Load("idle", true, true);
		agent.ANIM.SCALE = new Vector2(1.2f, 0.7f);
		
		ParticleBrain.Sweat(POS, (Uhh.Perp(agent.ANIM.ROT) * -agent.ANIM.lookdir + agent.ANIM.ROT).normalized * 15f, agent.ANIM.COLOR);
		SFXBrain.Play("sfx/Friendemies/guts/splatter/land", this, "", 0f, "", 0f);
		landDelay = 0.5f;
	}
	
	void SolidCollision (Resolver.ColInfo colinfo)
	{
		Vector2 tangent = Uhh.Perp(colinfo.normal);
		Vector2 toContact = colinfo.pos - this.POS;
		float rayLength = (toContact + tangent * 0.35f).magnitude + 0.1f;
		// Two rays go from the centre toward the contact, offset 0.35 each way along the surface
		// tangent; if either misses, the blob is at an edge or on a narrow surface, so gravity is
		// left as it is.
		if (!Physics2D.Raycast(this.POS, (toContact + tangent * 0.35f).normalized, rayLength, God.SOLIDMASK) || !Physics2D.Raycast(this.POS, (toContact - tangent * 0.35f).normalized, rayLength, God.SOLIDMASK))
		{
			Debug.DrawRay(this.POS, toContact + tangent * 0.2f, Color.white, 0.5f);
			return;
		}
		Debug.DrawRay(this.POS, toContact + tangent * 0.35f, Color.black, 0.5f);
		// Only near-axis-aligned surfaces capture the blob: a wall with normal (1,0) sets gravity
		// to (-1,0), pulling it against the wall; sloped hits reset gravity to down.
		if (Mathf.Abs(colinfo.normal.x) < 0.1f || Mathf.Abs(colinfo.normal.y) < 0.1f)
		{
			this.agent.RESOLVER.gravity = -colinfo.normal;
			return;
		}
		this.agent.RESOLVER.gravity = Vector2.down;
	}

	void OnHurt (Agent subject) {
		SFXBrain.Play("sfx/Friendemies/guts/splatter/hurt", this, "", 0f, "", 0f);
	}
	
	void OnDeath () {
		SFXBrain.Play("sfx/Friendemies/guts/splatter/die", this, "", 0f, "", 0f);
	}
}
