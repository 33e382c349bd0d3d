/*
 * Runs the boss's brain piece. At Start it adds the scene's RobotBossHandler agent to its hitbox's
 * agents. Until a RobotBossHatch parent exists it keeps looking for one. After that, each frame it
 * draws its Noodle to the hatch five sorting layers below its sprite. Whenever its animation
 * blinks, every ColorBrain is set white and paused. It runs its own physics and plays a hurt
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotBossBrain : MonoBehaviour
{
	public List<ColorBrain> colors = new List<ColorBrain>();
	public Hitbox hitbox;
	RobotBossHatch hatch;

	Agent agent;
	Noodle noodle;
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
	public Agent AGENT {
		get {
			return agent;
		}
	}

	void Awake ()
	{
		agent = GetComponent<Agent> ();
		// Subscribed in Awake so hurt events are caught before any Start runs.
		agent.onHurt += OnHurt;
	}

	void Start ()
	{
		noodle = GetComponentInChildren<Noodle> ();

		var handler = FindObjectOfType<RobotBossHandler> ();
		if (handler != null) {
			hitbox.agents.Add (handler.AGENT);
		}
	}

	void Update ()
	{
		if (hatch != null) {
			noodle.SetSortingOrder (agent.ANIM.SORTINGORDER - 5);
			noodle.SetColor (agent.ANIM.COLOR);
			noodle.END = hatch.POS;
			noodle.JustUpdate ();
		} else {
			// The hatch is searched again each frame until one is found, and then the Noodle line
			// is reset to it once.
			hatch = GetComponentInParent<RobotBossHatch> ();

			if (hatch != null) {
				noodle.END = hatch.POS;
				noodle.ResetLine ();
			}
		}

		if (agent.ANIM.BLINKING) {
			foreach (var c in colors) {
				c.SetColor (ColorScheme.WHITE);
				c.Pause (6);
			}
		}
	}

	void FixedUpdate ()
	{
		agent.RESOLVER.Physics ();
	}

	void OnHurt (Agent subject)
	{
		SFXBrain.Play ("sfx/Friendemies/botBoss/hurt", this);
	}
}
