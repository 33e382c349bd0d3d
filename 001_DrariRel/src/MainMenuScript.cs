/*
 * Runs the title screen. On start it destroys objects listed in God.IKKS and resets camera, pause
 * state, music, HUD, difficulty and colours. Each frame it bobs the jump prompt, hides texts while
 * paused and shows an input hint after seven seconds. On the first jump press from any of player
 * slots 0 to 4, it loads either the level named by DEATHSLAIR_NAME or the tutorial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using I2.Loc;
using Rewired;
using Random = UnityEngine.Random;

public class MainMenuScript : MonoBehaviour {
    public Agent inputPosition;
	public SkrivaObject pressJumpText;
	private Vector2 jumpTextStartpos;
	public SkrivaObject flavourtext;
	private DoubleSine dsine;
	private bool done;
	private float inputPromptDelay;
	public List<SkrivaObject> displayTexts = new List<SkrivaObject>();

	public Vector2 POS {
		get{ return transform.position; }
		set{ transform.position = value; }
	}

	public float ROT {
		get{ return transform.rotation.eulerAngles.z; }
		set{ transform.rotation = Quaternion.Euler (0f, 0f, value); }
	}

	void Start () {
		dsine = new DoubleSine ();
		if (God.IKKS != null) {
			for (int i = 0; i < God.IKKS.Count; i++) {
				Destroy (God.IKKS [i].gameObject);
			}
		}

		CameraBrain.SetOrtho (19f);
		GameSettings.PAUSED = false;
		MusicBrain.Play ("menu");
		CurrentLevel.SetHideHUD ();
		CurrentLevel.DIFFICULTY = 0;
		// The guard keeps flavourtext from being listed twice if it was already assigned in
		// displayTexts.
		if (!displayTexts.Contains (flavourtext)) {
			displayTexts.Add (flavourtext);
		}
		int textnum = 1 + Random.Range (0, 11);
		textnum = 11;
		flavourtext.GetComponent<Localize> ().SetTerm ("flavor_text_" + textnum);
		// The prompt's POS is read as a screen point and converted to world space once, so the
		// bobbing offsets stay relative to this fixed anchor.
		jumpTextStartpos = Camera.main.ScreenToWorldPoint (pressJumpText.POS);
		God.SetRichPresence ("rich_in_menu");
		ColorScheme.ResetColorScheme ();
	}

	void Update () {
		if (done) {
			return;
		}
		dsine.Update (Time.deltaTime);
		pressJumpText.POS = jumpTextStartpos + dsine.Dir (0f) * 0.1f;
		pressJumpText.ROT = Mathf.Sin (dsine.sine1) * 2f;
		for (int i = 0; i < displayTexts.Count; i++) {
			displayTexts [i].visible = !GameSettings.PAUSED;
			if (displayTexts [i].visible) {
				displayTexts [i].SetColor (ColorScheme.BULLET, true);
			}
		}
		if (!GameSettings.PAUSED) {
			// The timer only advances while unpaused, so the hint starts after seven seconds of
			// unpaused menu time and is then requested every frame.
			if (inputPromptDelay > 7f) {
				InputPrompt.Jump (inputPosition);
			} else {
				inputPromptDelay += Time.deltaTime;
			}
			for (int i = 0; i < 5; i++) {
				if (God.ButtonOnDown (i, "jump")) {
					SFXBrain.Play ("ui/startGame", this);
					// Set before loading so later frames return early and the level load cannot
					// start twice.
					done = true;
					Spawner.Reset ();
					MusicBrain.SetPaused (true);
					if (GameSettings.TUTORIAL_COMPLETED) {
						GameSettings.LoadLevel (GameSettings.DEATHSLAIR_NAME);
					} else {
						GameProgression.CreateTutorial ();
						GameSettings.LoadLevel (GameProgression.NextLevel ());
					}
					break;
				}
			}
		}
	}
}
