/*
 * Drives a skull-shaped score display that bobs, tilts and pulses with the combo state, and keeps
 * a floating score text placed on it. Start caches components and moves the eyes and nostrils
 * under the skull's renderer. NewScene creates the text, and Update does nothing until it exists.
 * OnDing raises dingMod, which enlarges the target scale, speeds the bob and widens the sway.
 * Update eases scale and dingMod back once the displayed score catches up, and ShowHUD counts the
 * shown score toward the real one.
 */
using UnityEngine;

public class ScoreHolderSkull : MonoBehaviour
{	
	Anim anim;

	public Vector2 textOffset;

	public Anim leftEye;
	public Anim rightEye;
	public SpriteRenderer nostrilRight;
	public SpriteRenderer nostrilLeft;
	ColorBrain leftEyeCB;
	ColorBrain rightEyeCB;
	ColorBrain skullCB;

	public Vector2 POS
	{
		get
		{
			return this.transform.position;
		}
		set
		{
			this.transform.position = value;
		}
	}
	public float ROT
	{
		get
		{
			return this.transform.rotation.eulerAngles.z;
		}
		set
		{
			this.transform.rotation = Quaternion.Euler(0, 0, value);
		}
	}

	public Vector2 LOCPOS
	{
		get
		{
			return this.transform.localPosition;
		}
		set
		{
			this.transform.localPosition = value;
		}
	}
	public float LOCROT
	{
		get
		{
			return this.transform.localRotation.eulerAngles.z;
		}
		set
		{
			this.transform.localRotation = Quaternion.Euler(0, 0, value);
		}
	}

	float startRot;

	ComboTimerGUI comboGUI;	
	DoubleSine dsine;

	SkrivaObject scoretext;
	public SkrivaObject SCORE_TEXT {get {return scoretext;}}

	// Use this for initialization
	void Start ()
	{
		anim = GetComponent <Anim>();

		comboGUI = GetComponentInParent <ComboTimerGUI>();

		leftEyeCB = leftEye.GetComponent<ColorBrain>();
		rightEyeCB = rightEye.GetComponent<ColorBrain>();

		// The features are reparented so they follow the renderer's transform rather than the
		// skull's own.
		nostrilLeft.transform.SetParent(anim.REN.transform);
		nostrilRight.transform.SetParent(anim.REN.transform);
		leftEye.transform.SetParent(anim.REN.transform);
		rightEye.transform.SetParent(anim.REN.transform);

		skullCB = gameObject.GetComponent <ColorBrain>();

		dsine = new DoubleSine();

		// SetPos sways around this starting angle.
		startRot = ROT;
	}

	public void NewScene()
	{
		scoretext = Skriva.CreateText();
		scoretext.SetAlignment(TMPro.TextAlignmentOptions.Center);
		scoretext.name = "score text";
		scoretext.SetFontsize(36);
		scoretext.AddShadow();
		scoreMem = God.COMBO.score;
	}

	Vector2 posoffset;
	
	float dingMod;
	float fontSize;
	// Update is called once per frame
	
	float scoreMem;
	void Update ()
	{
		// NewScene must have run first.
		if (scoretext == null) {return;}

		float bobSpeed = (God.COMBO.CUR_LEVEL_CAPPED * 1 );

		// Eases 20% per frame toward the bar offset, scaled by a factor that swings between 1.5
		// and 2.5.
		posoffset = Vector2.Lerp(posoffset, comboGUI.barOffset * (2 + Mathf.Sin(dsine.sine1) * 0.5f), 0.2f);
		dsine.Update(Time.deltaTime * (bobSpeed * (1 + dingMod * 0.3f)) );

		if (God.COMBO.CUR_LEVEL > 1)
		{
			SetEyes(ColorBrain.Value.enemybullet);

			skullCB.value = ColorBrain.Value.background;
			skullCB.lightness = 0;
			scoretext.SetColor(ColorScheme.PausableColor(ColorScheme.COMBO_BAR), true);
		}
		else
		{
			SetEyes(ColorBrain.Value.background);
			skullCB.value = ColorBrain.Value.combo;
			skullCB.lightness = 1;
			scoretext.SetColor(ColorScheme.PausableColor(ColorScheme.ENEMYBULLET_PURE), true);
		}



		scoretext.POS = POS  + textOffset * CameraBrain.OrthoRatio();
		scoretext.ROT = ROT;


		// This holds only while the shown score is within one point of the real score. For
		// example, 99.5 against 100 passes, so the ding scale only relaxes after counting
		// finishes.
		if (scoreMem > God.COMBO.score - 1)
		{
			anim.TARSCALE = Vector2.Lerp(anim.TARSCALE, Vector2.one, 0.05f);
			dingMod = Mathf.Lerp(dingMod, 1, 0.025f);
		}
		
		rightEye.TARSCALE = Vector2.Lerp(rightEye.TARSCALE, anim.TARSCALE, 0.3f);
		leftEye.TARSCALE = Vector2.Lerp(leftEye.TARSCALE, anim.TARSCALE, 0.3f);


		// fontSize stays 0 until ShowHUD has run.
		scoretext.SetFontsize(fontSize * anim.SCALE.y);
	}

	void SetEyes(ColorBrain.Value v)
	{
		leftEyeCB.value = v;
		rightEyeCB.value = v;
	}


	public void HideHUD()
	{
		scoretext.TEXT = "";
	}

	public void ShowHUD()
	{
		// Closes 20% of the gap per call. With a score of 100 starting from 0, the text shows 20,
		// then 36.
		scoreMem = Mathf.Lerp(scoreMem, God.COMBO.score, 0.2f);

		// The size is picked from the real score's digit count: five or more digits gives 30, four
		// gives 39, three gives 42.
		if (God.COMBO.score > 9999)
		{
			fontSize = 30;
		}
		else if (God.COMBO.score > 999)
		{
			fontSize = 39;
		}
		else if (God.COMBO.score > 99)
		{				
			fontSize = 42;
		}
		else
		{
			fontSize = 46;
		}
		scoretext.TEXT = "" + Mathf.CeilToInt(scoreMem);
	}


	public void OnDong() {
	}


	public void OnDing()
	{
		posoffset += new Vector2(1,-1) * 0.5f;
		dingMod += 2;

		// The cap limits the target scale to 1.7.
		float max = 10;
		if (dingMod > max)
		{
			dingMod = max;
		}

		anim.TARSCALE = Vector2.one * (1 + dingMod * 0.07f);
	}

	public void SetPos(Vector2 pos, float camzoom)
	{
		// The bob radius grows from 0.125 to 1.875 at the dingMod cap.
		LOCPOS = pos + posoffset + dsine.Dir(0) * (0.125f + dingMod * 0.175f) + Vector2.up * comboGUI.BAR_HEIGHT_MOD * 0.5f;
		// The tilt swings up to 4 degrees per unit of dingMod.
		ROT = startRot + Mathf.Sin(dsine.sine1) * 4 * dingMod;
	}
}
