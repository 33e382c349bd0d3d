/*
 * Drives an agent that hops around on the ground and flies away from whatever God.ClosestIkk
 * returns within scareDistance, destroying itself once it flies offscreen. FixedUpdate steps the
 * physics, while Update picks the stunned, idle or flying animation, then either steers an ongoing
 * flight or looks for a new threat. The fleeing flag and flydir carry a flight from frame to
 * frame, and being stunned or grounded clears fleeing.
 */
using UnityEngine;

public class Pigeon : MonoBehaviour {

	public float scareDistance = 10;

	Vector2 flydir;
	bool fleeing;
	Agent fleeTarget;
	Agent agent;

	float flapTimer;
	bool idleAnim;
	float skipTimer;

	public Vector2 POS {get{return transform.position;} set{transform.position = value;}}
	public float ROT {get{return transform.rotation.eulerAngles.z;} set{transform.rotation = Quaternion.Euler(0,0,value);}}

	void Awake () {
		agent = GetComponent<Agent>();
	}

	void Start () {
		agent.ANIM.AddAnim(6, 3, "hurt");
		agent.ANIM.AddAnim(9, 5, "fly");
		agent.RESOLVER.SetColType(Resolver.CollisionType.megamanLike);

		agent.onHurt += OnHurt;
		agent.onDeath += OnDeath;
	}

	void FixedUpdate () {
		agent.RESOLVER.Physics();
	}

	void Update () {
		// Facing only flips above 0.1 horizontal speed, so an almost still agent keeps its last
		// direction.
		if(Mathf.Abs(agent.RESOLVER.VEL.x) > 0.1f) agent.ANIM.lookdir = (int)Mathf.Sign(agent.RESOLVER.VEL.x);
		if(agent.STUNNED) {
			agent.ANIM.Load("hurt", true, true);
			agent.Spin(77);
			fleeing = false;
			agent.RESOLVER.weight = 45;
			return;
		}

		if(agent.RESOLVER.GROUNDED || idleAnim) {
			agent.ANIM.Load("idle", true, true);
			agent.ANIM.TARROT = agent.RESOLVER.GROUNDNORMAL;
			fleeing = false;
			// A hop that set idleAnim keeps the idle pose in the air until the fall speed passes
			// 10.
			if(idleAnim && agent.RESOLVER.VEL.y < -10) idleAnim = false;
		}
		else {
			agent.ANIM.Load("fly", true, true);
			agent.ANIM.TARROT = Uhh.RotatedVector(flydir, 90*agent.ANIM.lookdir) + Vector2.up;
			agent.KeepAwayFromOthers(2);
			flapTimer -= Time.deltaTime;
			if(flapTimer < 0) {
				flapTimer = Random.Range(0.2f, 0.3f);
				SFXBrain.Play("dittosFolder/birdyFlap", this);
			}
		}

		if(fleeing) {
			// Weight was zeroed at the scare and eases back toward 25 by 5% of the gap each frame.
			agent.RESOLVER.weight = Mathf.Lerp(agent.RESOLVER.weight, 25, 0.05f);
			agent.RESOLVER.Move(flydir);
			// The flight turns 2.5% per frame toward the direction away from fleeTarget, so it
			// curves instead of snapping.
			flydir = Vector2.Lerp(flydir, (POS - fleeTarget.POS).normalized, 0.025f);
			if(agent.OFFSCREEN) Destroy(gameObject);
			return;
		}

		SkipAround();

		fleeTarget = God.ClosestIkk(agent, scareDistance, God.InSight);

		if(fleeTarget != null) {
			// On flat ground with normal (0,1) and a threat to the left, this gives (1,1), which
			// is left unnormalized.
			flydir = (agent.RESOLVER.GROUNDNORMAL + (POS - fleeTarget.POS).normalized);
			fleeing = true;
			agent.RESOLVER.Jump(Random.Range(10f, 15f));
			agent.ANIM.SCALE = new Vector2(0.7f, 1.3f);
			agent.RESOLVER.weight = 0;
			idleAnim = false;
			ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
			SFXBrain.Play("dittosFolder/birdyScare", this);
		}
	}

	void SkipAround () {
		if(agent.OFFSCREEN || !agent.RESOLVER.GROUNDED) return;

		if(skipTimer > 0) {
			skipTimer -= Time.deltaTime;
		}
		else {
			skipTimer = Random.Range(1f,10f);
			agent.RESOLVER.Jump(Random.Range(7f, 12f));
			agent.RESOLVER.VEL += Vector2.right*Random.Range(-1f,1f)*10;
			agent.ANIM.SCALE = new Vector2(0.8f, 1.2f);
			idleAnim = Uhh.Chance(50);
		}
	}

	void OnDeath () {
		float angle = Random.Range(0f,360f);
		// Three bursts 120 degrees apart from a random start.
		float increment = 360.0f/3.0f;
		for (int i = 0; i < 3; i++) {
			Vector2 offsetDir = Uhh.VectorFromAngle(angle);
			angle += increment;
			ParticleBrain.Blood(POS+(offsetDir * Random.Range(0.5f,1)), offsetDir*Random.Range(20f,30f), agent.ANIM.COLOR);
			ParticleBrain.Dust(POS+(offsetDir * Random.Range(0.25f,1)), agent.RESOLVER.VEL*0.7f+offsetDir*Random.Range(7f,20f), agent.ANIM.COLOR);
		}
		SFXBrain.Play("dittosFolder/birdyDeath", this);
	}

	void OnHurt (Agent subject) {
		SFXBrain.Play("dittosFolder/birdyHurt", this);
	}
}
