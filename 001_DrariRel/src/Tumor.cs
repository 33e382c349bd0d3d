/*
 * Controls an enemy that wanders in a bouncing direction, chases the IsIKK agent that hurt it
 * while it can see it, drifts back toward a stored idle point when offscreen, and bursts into
 * three pushed bacteria on death. Agent events feed OnHurt, OnDeath and OnCollision, which set the
 * target, lastSeenPos and dir that Update reads.
 */
using UnityEngine;

public class Tumor : MonoBehaviour {

	public GameObject bacteriaPrefab;
	private Agent agent;
	private Agent target;
	private Vector2 dir; //the direction while chowling
	private Vector2 idlePos;
	private Vector2 lastSeenPos;

	public Vector2 POS {
		get{ return transform.position; }
		set{ transform.position = value; }
	}

	public float ROT {
		get{ return transform.rotation.eulerAngles.z; }
		set{ transform.rotation = Quaternion.Euler (0f, 0f, value); }
	}

	// Use this for initialization
	void Start () {
		agent = GetComponent<Agent> ();
		agent.onHurt += OnHurt;
		agent.onDeath += OnDeath;
		agent.ANIM.AddAnim (7, 3, "hurt");
		dir = Uhh.RandomVector (1f);

		agent.RESOLVER.onCollision += OnCollision;
		idlePos = POS;
	}

	void FixedUpdate () {
		agent.RESOLVER.Physics ();
	}

	// Update is called once per frame
	void Update () {
		if (agent.OFFSCREEN) {
			StickToIdlePos ();
			return;
		}
		agent.Spin (77f);
		if (agent.STUNNED) {
			agent.ANIM.Load ("hurt", true, true);
			return;
		}
		if (target != null) {
			// While chasing, the idle point follows the target, so once offscreen the tumor drifts
			// toward where the target last was.
			idlePos = target.POS;
			if (target.STUNNED || !target.CONTROLLABLE) {
				target = null;
				agent.ANIM.SCALE = new Vector2 (0.8f, 1.2f);
				return;
			}
			if (God.InSight (target, agent)) {
				lastSeenPos = target.POS;
			}
			// OnHurt resets lastSeenPos to NOWHERE, so if the attacker is not in sight on the
			// first update after the hit, the chase ends at once.
			if (God.IsNowhere (lastSeenPos)) {
				target = null;
				agent.ANIM.SCALE = new Vector2 (0.8f, 1.2f);
				return;
			}
			Vector2 heading = lastSeenPos - POS;
			agent.RESOLVER.Move (heading.normalized);
		} else {
			agent.RESOLVER.Move (dir);
		}
		agent.ANIM.lookdir = agent.RESOLVER.LOOKDIR;
		agent.ANIM.Load ("idle", true, true);
		agent.KeepAwayFromOthers (2f);
	}

	void StickToIdlePos () {
		Vector2 heading = idlePos - POS;
		// Within 25 units nothing is applied. Beyond that, it steers only if no solid lies in
		// between; otherwise it adopts its current spot as the idle point and stops trying.
		if (heading.magnitude > 25f) {
			RaycastHit2D hit = Physics2D.Raycast (POS, heading.normalized, heading.magnitude, God.SOLIDMASK);
			if (!hit.collider) {
				// Small lerp factors turn the heading and velocity gradually over many frames.
				dir = Vector2.Lerp (dir, heading.normalized * 4f, 0.01f).normalized;
				agent.RESOLVER.VEL = Vector2.Lerp (agent.RESOLVER.VEL, dir, 0.1f);
			} else {
				idlePos = POS;
			}
		}
	}

	private void OnHurt (Agent caller) {
		if (caller.IsIKK) {
			target = caller;
			lastSeenPos = God.NOWHERE;
		}
		SFXBrain.Play ("sfx/Friendemies/guts/tumor/tumorHurt", this);
	}

	private void OnDeath () {
		for (int i = 0; i < 3; i++) {
			Vector2 spawnDir = Uhh.RandomVector (1f);
			Agent caller = agent.ENEMY.lastHurter;
			if (caller != null) {
				// With a known last hurter, all three bacteria fly away from it at a speed of 10
				// to 15, plus up to 5 in a random direction.
				spawnDir = (POS - caller.POS).normalized;
			}
			Agent bacteria = God.SpawnAgent (bacteriaPrefab, POS);
			Vector2 push = spawnDir * Random.Range (10f, 15f);
			push += Uhh.RandomVector (5f);
			bacteria.Push (POS, push, 0f);
		}
		SFXBrain.Play ("sfx/Friendemies/guts/tumor/tumorDie", this);
	}

	void OnCollision (Resolver.ColInfo info) {
		if (info.inline) {
			Vector2 reflect = Uhh.Mirror (agent.RESOLVER.VEL, info.normal);
			dir = reflect.normalized + Uhh.RandomVector (0.2f);
			agent.ANIM.SCALE = new Vector2 (1.2f, 0.8f);
			SFXBrain.Play ("sfx/Friendemies/guts/tumor/tumorBounce", this);
		}
	}
}
