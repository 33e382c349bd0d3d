/*
 * Fades a full-screen square over the view: an intro fades it from a given colour to clear, an
 * outro fades it to the background colour, and menus or game over force it visible. The static
 * instance set in Start backs the static calls and properties. z counts progress with unscaled
 * time, frozen in menus and while CurrentLevel.DELAY_OVERLAY is set, after a 0.5 s delay.
 */
using UnityEngine;

public class IntroOverlay : MonoBehaviour {
	private static IntroOverlay inst;
	public Sprite square;
	private SpriteRenderer ren;
	private float z;
	private bool outro;
	private float extraPadding;

	public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
	public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }

	private Color COLOR { get{ return ColorScheme.BGC; } }

	/// <summary>
	/// Intro climbs at 0.25/s, so INTROOVER holds after 2.8 s; outro climbs at 2/s and ends in 0.5
	/// s. Z reaches 1 once z is 0.1.
	/// </summary>
	public static bool OUTROOVER { get { return inst.z >= 1.0f; } }
	public static bool INTROOVER { get { return inst.z >= 0.7f; } }
	public static float Z { get { return Mathf.Clamp01(inst.z * 10); } }

	// Start is called before the first frame update
	void Start() {
		var go = new GameObject("overlay");
		go.transform.localScale = Vector2.one * 1000;
		go.transform.position = CameraBrain.POS;

		ren = go.AddComponent<SpriteRenderer>();
		ren.sprite = square;
		ren.color = COLOR;
		ren.sortingLayerName = "overlay";
		ren.sortingOrder = 8888;
		// Set after the layer name, so the "UI" layer is the one that takes effect.
		ren.sortingLayerID = SortingLayer.NameToID("UI");
		inst = this;

		extraPadding = 0.5f;
	}

	// Update is called once per frame
	void Update() {

		float dt = Time.unscaledDeltaTime;
		if (GameSettings.IN_MENU) dt = 0;

		if(CurrentLevel.DELAY_OVERLAY) {
			return;
		}

		if (extraPadding > 0) {
			extraPadding -= dt;
			return;
		}

		if (outro) {
			// Lerping by z every frame makes the fade speed up as z grows.
			ren.color = Color.Lerp(ren.color, COLOR, Mathf.Clamp01(z));
			z += dt * 2;
		}
		else {
			ren.color = Color.Lerp(ren.color, Color.clear, Mathf.Clamp01(z));
			z += dt * 0.25f;
			if (z > 1) {
				ren.gameObject.SetActive(false);
			}
		}

		// Menus override the fade each frame with half-transparent shadow; game over also sets
		// outro, so the fade then proceeds toward the background colour.
		if(GameSettings.IN_MENU || GameSettings.IN_CONFIRMATION_MENU) {
			ren.gameObject.SetActive(true);

			var darken = ColorScheme.PausableColor(ColorScheme.SHADOW);
			ren.color = new Color(darken.r, darken.g, darken.b, 0.5f);
		}
		else if(GameSettings.GAMEOVER) {
			if(!ren.gameObject.activeInHierarchy) {
				ren.gameObject.SetActive(true);
			}

			ren.color = Color.Lerp(ColorScheme.SHADOW, Color.clear, 0.75f);

			outro = true;
		}
	}


	public static void Outro() {
		inst.outro = true;
		inst.ren.gameObject.SetActive(true);
		inst.z = 0;
	}

	public static void Intro(Color color) {
		inst.outro = false;
		inst.ren.gameObject.SetActive(true);

		inst.ren.color = color;
		inst.z = 0;
	}
}
