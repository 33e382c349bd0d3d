/*
 * Draws the HUD for the ComboBrain on the same object. Update hides everything when the combo is
 * inactive or the HUD is off. Otherwise it watches score and level changes to start shakes and bar
 * kicks, feeds the bar its timer value, shows the multiplier, grows the bar with the level, and
 * shows the run time when enabled. LateUpdate anchors the whole group to the bottom-left of the
 * camera view, scaled by the ortho ratio. NewScene creates the text objects that Update writes to,
 * so it must run before Update.
 */
using UnityEngine;

public class ComboTimerGUI : MonoBehaviour {
    public ProgressBar comboBar;
	public Vector2 offset = Vector2.one * 2;
	Vector2 barStartPos;
	public Vector2 barOffset;
    public GUIComboExp comboExp;
	public Transform textpos;
	public ScoreHolderSkull scoreHolder;
    SkrivaObject comboText;
    SkrivaObject timeText;
	int scoremem;
	int levelmem;
    ComboBrain combo;
    Vector2 baseScale;
	Vector2 shake;
	float shakeTimer;
	float shakeRetargetTimer;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    void Awake() {
        combo = GetComponent<ComboBrain>();
    }
	Vector2 scoreTextHolderPos;
	Vector2 barSize;
    void Start() {
        baseScale = transform.localScale;
		scoreTextHolderPos = scoreHolder.transform.localPosition;
		barSize = comboBar.SIZE;
        dsine = new DoubleSine();
		barStartPos = comboBar.transform.localPosition;
    }
    public void NewScene() {
        comboText = Skriva.CreateText();
        comboText.SetAlignment(TMPro.TextAlignmentOptions.Left);
        comboText.name = "combo text";
        comboText.SetFontsize(28);
        scoreHolder.NewScene();

        timeText = Skriva.CreateText();
        timeText.SetAlignment(TMPro.TextAlignmentOptions.Bottom);
        timeText.name = "time text";
    }
    DoubleSine dsine;
	float curheight;
    void Update() {
		bool shows = combo.ACTIVE;
		if(!GameSettings.SHOWHUD) {
			shows = false;
		}
		if(!shows) {
			curheight = 0;
			transform.localScale = Vector2.zero;
			scoreHolder.HideHUD();
			comboText.TEXT = "";
			timeText.TEXT = "";
		} else {
			// The target height is 0.4 per level above 1, capped at 10 levels, so at most 4;
			// CUR_LEVEL 3 aims for 0.8. It eases 20% per frame.
			curheight = Mathf.Lerp(curheight, Mathf.Min(combo.CUR_LEVEL - 1, 10) * .4f, 0.2f);

            // With level and exp both zero, the remembered score is re-synced so the next rise is
            // measured from the current score.
            if(combo.level == 0 && combo.exp == 0) {
                scoremem = combo.score;
            }
			if(scoremem < combo.score) {
				scoremem = combo.score;
				OnDing();
			}
			// Any change of combo.level, up or down, runs OnLevelDown.
			if(levelmem != combo.level) {
				OnLevelDown();
			}
			levelmem			= combo.level;
			comboBar.value		= combo.TIMERVALUE;
			if(combo.RUNNING) {
				comboText.TEXT	= "x" + combo.CUR_LEVEL;
				comboText.SetColor(ColorScheme.PausableColor(ColorScheme.ENEMYBULLET), true);

				dsine.Update(Time.deltaTime * 1.4414f);
				comboBar.SetRotation(Mathf.Sin(dsine.sine1) * 2);
				comboBar.transform.localPosition = barStartPos + barOffset + dsine.Dir() * .275f;
			} else {
				comboText.TEXT	= "";

				dsine.Update(Time.deltaTime * 0.1414f);
				comboBar.SetRotation(Mathf.Sin(dsine.sine1) * 0.75f);
				comboBar.transform.localPosition = barStartPos + barOffset + dsine.Dir() * 0.05f;
			}
			comboBar.COLOR = ColorScheme.COMBO_BAR;

            scoreHolder.ShowHUD();
            float orthoRatio = CameraBrain.OrthoRatio();
            transform.localScale = baseScale * orthoRatio;
			Shake();

			// Once the height passes 0.025, the bar takes its full extra height. Otherwise it
			// collapses 20% per frame and is hidden once under 0.05.
			if(curheight > 0.025f) {
				comboBar.hide = false;
				comboBar.SIZE = new Vector2(barSize.x, barSize.y + BAR_HEIGHT_MOD);
			} else {
				comboBar.SIZE = Vector2.Lerp(comboBar.SIZE, new Vector2(barSize.x, 0), 0.2f);
				if(comboBar.SIZE.y < 0.05f) {
					comboBar.hide = true;
				}
			}
			if(GameSettings.SHOW_TIME && God.IKKS.Count > 0) {
				timeText.TEXT		= Uhh.Time(God.IKKS[0].IKK.STATS._time, false);
                timeText.SetColor(ColorScheme.PausableColor(ColorScheme.BULLET_PURE), true);
                timeText.POS		= Uhh.ScreenBottom() + Vector2.up * 1;
			} else {
				timeText.TEXT = "";
			}
		}
		// Runs even while hidden, so kicks fade back to zero at 10% per frame.
		barOffset = Vector2.Lerp(barOffset, Vector2.zero, 0.1f);
	}
	public float BAR_HEIGHT_MOD { get { return curheight; } }
	void OnDing() {
		scoreHolder.OnDing();
		// Shake length grows with level; level 5 gives 0.5 s.
		shakeTimer = combo.CUR_LEVEL * 0.1f;
		if(combo.CUR_LEVEL > 1) {
			barOffset = Vector2.Lerp(barOffset, (Vector2.up + Uhh.RandomVector(0.5f)) * 3, 0.5f);
		}
	}
	void OnLevelDown() {
		scoreHolder.OnDing();
		shakeTimer = combo.CUR_LEVEL * 0.05f;
		barOffset = Vector2.Lerp(barOffset, (Vector2.down + Uhh.RandomVector(0.5f)) * 3, 0.5f);
	}
    /// <summary>
    /// Every 0.01 to 0.1 s it picks a new random offset whose size equals the time left, so the
    /// shake fades as it ends.
    /// </summary>
    void Shake() {
		if(shakeTimer > 0) {
			shakeRetargetTimer -= Time.deltaTime;
			if(shakeRetargetTimer < 0) {
				shake = Uhh.RandomVector(1) * shakeTimer; ;
				shakeRetargetTimer = Random.Range(.01f, 0.1f);
			}
			shakeTimer -= Time.deltaTime;
			if(shakeTimer < 0) {
				shakeTimer = 0;
			} 
		} else {
			shake = Vector2.zero;
		}
    }
    void LateUpdate() {
        float ortho = CameraBrain.Ortho();
        float screensizeratio = CameraBrain.ScreenSizeRatio();
        float orthoRatio = CameraBrain.OrthoRatio();

        float wobble = combo.RUNNING ? 0.5f : 0.2f;

        // The bottom-left of the view is the camera position minus (screensizeratio, 1) times the
        // ortho size.
        Vector2 bottom = CameraBrain.POS + new Vector2(-screensizeratio, -1) * ortho;
        POS = bottom + (offset + shake + Vector2.up * BAR_HEIGHT_MOD * .5f) * orthoRatio;
		scoreHolder.SetPos(scoreTextHolderPos + (dsine.Dir() * wobble) * orthoRatio + shake, orthoRatio);

        if(comboText != null) {
            comboText.POS = textpos.position;
        }
    }
}
