/*
 * Holds a subject Agent inside a breakable dome. PutSubjectInMe turns off the subject's resolver
 * and hitbox. Update keeps the subject stunned, wobbling at the dome's position and parented to
 * the hatch. A positive breakTimer counts down, blinks near the end and kills the dome at zero.
 * Each hit takes 30% off the remaining time. On death the subject is released and its collision
 * and hitbox are restored, or a RobotBossBrain subject is handed to the hatch. The hatch is then
 * shown.
 */
using UnityEngine;

public class RobotBossDome : MonoBehaviour
{
	public Agent subject;
	RobotBossHatch hatch;
	Hitbox hitbox;

	[HideInInspector]
	public Agent agent;
	DoubleSine dsine;
	Vector2 startpos;
	public float breakTimer;

	public bool containsBrain;

	public Vector2 POS {
		set {
			transform.position = value;
		}
		get {
			return transform.position;
		}
	}
	public float ROT {
		set {
			transform.rotation = Quaternion.Euler (0f, 0f, value);
		}
		get {
			return transform.rotation.eulerAngles.z;
		}
	}

	void Awake ()
	{
		agent = GetComponent<Agent> ();

		dsine = new DoubleSine ();

		// -1 means no countdown, since only a positive value counts down in Update.
		breakTimer = -1;

		hitbox = GetComponentInChildren<Hitbox> ();
	}

	void Start ()
	{
		agent.onDeath += OnDeath;

		hitbox.onHit += OnHit;

		if (subject != null)
			PutSubjectInMe (subject);

		hatch = GetComponentInParent<RobotBossHatch> ();
	}

	void Update ()
	{
		if (subject == null) {
			return;
		}

		dsine.Update (Time.deltaTime * 2);

		Vector2 dir = dsine.Dir () * 0.175f;

		dir.x *= 0.5f;

		subject.POS = POS + startpos + dir;

		subject.ROT = ROT + Mathf.Sin (dsine.sine1 * 0.7124f) * 5;

		subject.STUNNED = true;

		if (hatch != null) {
			subject.transform.SetParent (hatch.transform);
		}

		if (breakTimer > 0) {
			breakTimer -= Time.deltaTime;

			if (breakTimer < 1.25f) {
				// breakTimer × 9 mod 2 is below 0.7 for about a third of each 2/9 s cycle; for
				// example, 0.95 gives 0.55 and blinks, while 1.0 gives 1 and does not.
				if (breakTimer * 9 % 2 < 0.7f)
					agent.ANIM.Blink (0.125f);
			}

			if (breakTimer <= 0) {
				agent.Die ();
			}
		}
	}
	void OnHit (Agent attacker, Vector2 dir)
	{
		Vector2 bloodVel = -dir.normalized * Random.Range (20f, 30f);
		ParticleBrain.Blood (POS + bloodVel.normalized, bloodVel, agent.ANIM.COLOR);

		// Two seconds left becomes 1.4. At -1 the timer becomes -0.7 and still never counts down.
		breakTimer *= 0.7f;

		agent.ANIM.Blink (0.125f);

		if (!agent.DEAD)
			SFXBrain.Play ("sfx/Friendemies/botBoss/domeHurt", this);
	}

	public void OnDeath ()
	{
		// OnDeath uses hatch on every path, so it needs a RobotBossHatch parent.
		if (subject != null) {
			subject.POS = POS;

			if (subject.GetComponent<RobotBossBrain> () != null) {
				hatch.subject = subject;
			} else {
				subject.transform.SetParent (null);
			}

			subject.RESOLVER.ResetCollisionType ();

			subject.SetHitboxEnabled (true);

			subject = null;

			hatch.Show ();


			SFXBrain.Play ("sfx/Friendemies/botBoss/domeBreak", this);

			if (containsBrain) {
				SFXBrain.Play ("sfx/Friendemies/botBoss/BrainVulnerable", this);
			}
		} else {
			hatch.subject = null;
		}


		for (int i = 0; i < 3; i++) {
			Vector2 dir = (agent.ANIM.ROT + Uhh.RandomVector (1) * 0.5f) * Random.Range (20, 30);

			ParticleBrain.Blood (POS + dir.normalized, dir, agent.ANIM.COLOR);
		}

		for (int i = 0; i < 3; i++) {
			Vector2 dir = (hatch.anim.ROT + Uhh.RandomVector (1) * 0.5f) * Random.Range (20, 30);

			ParticleBrain.Blood (hatch.POS + dir.normalized, dir, hatch.anim.COLOR);
		}
	}

	public void PutSubjectInMe (Agent subject)
	{
		this.subject = subject;

		startpos = subject.POS - POS;

		// Overwrites the offset just computed, so the subject sits at the dome's centre plus the
		// wobble.
		startpos = Vector2.zero;

		subject.RESOLVER.DISABLED = true;

		subject.SetHitboxEnabled (false);

		SFXBrain.Play ("sfx/Friendemies/botBoss/domeOut", this);
	}
}
