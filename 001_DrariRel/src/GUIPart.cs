/*
 * A generic HUD piece under a GonnerGUI. Each frame it sets its local position from its start
 * offset scaled by gui.scale, pushed 18 units along displayDir, plus sine sway and shake, all
 * multiplied by the camera ortho ratio. Blink and MegaBlink add a scale pop and a rotation kick,
 * and both decay in Update. Colour goes through an Anim when one is present, otherwise straight to
 * the SpriteRenderer.
 */
using UnityEngine;

public class GUIPart : MonoBehaviour {
    public Vector2 displayDir;
	GonnerGUI gui;
	SpriteRenderer ren;
	Vector2 baseScale;
	Vector2 scaleExtra;
	Vector2 offset;
    DoubleSine dsine;
	Anim anim;
	bool hasAnim;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public Vector2 LOCPOS {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public SpriteRenderer REN { get { return ren; } }

	void Awake() {
		gui = GetComponentInParent<GonnerGUI>();
		ren = GetComponent<SpriteRenderer>();
		anim = GetComponent<Anim>();
		if(anim != null) {
			hasAnim = true;
		}
	}
    void Start() {
		// The editor-placed local position becomes the base offset. Update overwrites LOCPOS from
		// then on.
		offset = LOCPOS;
		baseScale = transform.localScale;
        dsine = new DoubleSine();
    }
	Vector2 shake;
	float shakeTimer;
	float shakeStepTimer;
	void Update() {
		float ortho = CameraBrain.OrthoRatio();
        LOCPOS = (dsine.Dir() * .1f + offset * gui.scale + displayDir * 18 + shake) * ortho;
		transform.localScale = (scaleExtra + baseScale) * (ortho * gui.scale);
		// The extra scale decays 10% per frame.
		scaleExtra *= 0.9f;
		// Rotation eases 10% per frame toward a ±2° wobble, undoing kicks.
		ROT = Mathf.LerpAngle(ROT, Mathf.Sin(dsine.sine1) * 2, 0.1f);
		UpdateShake();
        dsine.Update(Time.deltaTime * 0.25F);
    }
	public void SetColor(Color color) {
		if(hasAnim) {
			anim.COLOR = color;
		} else {
			ren.color = color;
		}
	}
	public Color GetColor() {
		if(hasAnim) {
			return anim.COLOR;
		} else {
			return ren.color;
		}
	}
	/// <summary>
	/// Unlike SetColor, this writes the renderer colour even when an Anim is present.
	/// </summary>
	public void SetSprite(Sprite sprite, Color color) {
		ren.sprite = sprite;
		ren.color = color;
	}
	void UpdateShake() {
		if(shakeTimer > 0) {
			shakeStepTimer -= Time.deltaTime;
			if(shakeStepTimer < 0) {
				// The shake size equals the time left, so it fades out. A new offset is picked
				// every 0.01 to 0.1 s.
				shake = Uhh.RandomVector(1) * shakeTimer; ;
				shakeStepTimer = Random.Range(.01f, 0.1f);
			}
			shakeTimer -= Time.deltaTime;
			if(shakeTimer < 0) {
				shakeTimer = 0;
			} 
		} else {
			shake = Vector2.zero;
		}
	}
	public void Shake(float t = 0.75f) {
		shakeTimer = t;
	}
	public void Blink() {
		scaleExtra += Vector2.one * 0.2f;
		// The integer Random.Range gives a kick of 5 to 14 degrees, in either direction.
		float kick = Random.Range(5, 15);
		if(Uhh.Chance(50)) kick *= -1;
		ROT += kick;
	}
	public void MegaBlink() {
		// Ten times Blink's pop, with a kick of 50 to 140 degrees in steps of 10.
		scaleExtra += Vector2.one * 2 * 1f;
		float kick = Random.Range(5, 15) * 10;
		if(Uhh.Chance(50)) kick *= -1;
		ROT += kick;
	}
}
