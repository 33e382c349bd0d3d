/*
 * Floats near its spawn point and cycles its colour through the player colours every 3 seconds.
 * When a controllable, non-stunned agent comes within 1.5 units, it bursts particles. If that
 * agent is an Ikk, it takes the current colour, has its moves reset and is launched away at speed
 * 25, while the changer recoils the other way. FixedUpdate runs the physics spring and Update
 * handles contact and the colour cycle, both through the Agent on the same object.
 */
using System;
using UnityEngine;

public class ColorChanger : MonoBehaviour {
    Agent agent;
    public Color hideColor;
    /// <summary>
    /// Index into ColorScheme.Player. It starts random and wraps to 0 when it reaches PLAYERCOLORS.
    /// </summary>
    int colorID;
    float cooldown;
	public Anim circle;
	public ColorBrain circleBrain;
	DoubleSine dsine;
	Vector2 startpos;
    public Vector2 POS {
        get { return transform.position;}
        set { transform.position = value;}
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z;}
        set { transform.rotation = Quaternion.Euler(0, 0, value);}
    }
	Color CURCOLOR { get{ return ColorScheme.Player(colorID); } }
    void Start() {
        agent = GetComponent<Agent>();
        colorID = UnityEngine.Random.Range(0, ColorScheme.PLAYERCOLORS);
        agent.ANIM.AddAnim(4, 13, "burst");
		startpos = POS;
		dsine = new DoubleSine();
    }
    void FixedUpdate() {
		agent.RESOLVER.Physics();
		// A spring pulls toward the spawn point plus a sine-driven offset scaled by 0.5. The 0.98
		// factor damps velocity every fixed step.
		Vector2 dir = (startpos + (dsine.Dir() * .50f)) - POS;
		agent.RESOLVER.VEL += dir * 4 * Time.deltaTime;
		agent.RESOLVER.VEL *= 0.98f;
    }
    void Update() {
        // Checked every frame, so contact repeats for as long as an agent stays in range.
        Agent a = God.ClosestIkk(agent, 1.5f, God.NotStunned, God.Controllable);
        if(a != null) {
            agent.ANIM.Load("burst", false, false);
            for(int i = 0; i < 3; i++) {
                ParticleBrain.BossBlood(POS, (a.POS - POS).normalized * UnityEngine.Random.Range(10f, 45f) + Uhh.RandomVector(5), CURCOLOR);
            }
            ParticleBrain.Sweat(POS, (a.POS - POS).normalized * UnityEngine.Random.Range(10f, 45f) + Uhh.RandomVector(5), CURCOLOR);
            if(a.IsIKK) {
                a.IKK.SetColorID(colorID);
                Vector2 dir = (a.POS - POS);
				Vector2 launch = dir.normalized + Uhh.RandomVector(0.5f);
                a.RESOLVER.VEL = launch.normalized * 25f;
                a.IKK.ResetMoves();
                SFXBrain.Play("dittosFolder/IkkColorChangerActivated", this);
				circle.ROT = circle.TARROT = dir = launch;
				circle.SCALE = new Vector2(1.25f, 0.8f);
				agent.ANIM.SCALE = new Vector2(0.8f, 1.2f);
				agent.ANIM.ROT = Uhh.RandomVector(.5f) + Vector2.up;
				agent.RESOLVER.VEL = -launch * 10;
            }
            // Forcing cooldown below zero makes the block below advance colorID in this same
            // frame. The Ikk keeps the old colour and the changer shows the next one.
            cooldown = -1;
        }
        if(cooldown <= 0) {
            colorID++;
            if(colorID >= ColorScheme.PLAYERCOLORS) {
                colorID = 0;
            }
			circleBrain.value = ColorBrain.Value.ikk;
			circleBrain.SetColor(ColorScheme.Player(colorID));
            cooldown = 3;
            agent.ANIM.Load("idle", true, true);
            agent.ANIM.SCALE = new Vector2(0.8f, 1.2f);
        } else {
            cooldown -= Time.deltaTime;
        }
        agent.ANIM.COLOR = CURCOLOR;
    }
}
