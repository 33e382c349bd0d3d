/*
 * One skull marker on the combo bar. GUIComboExp drives it each frame through UpdateActive or
 * UpdateInactive and calls LevelUp on every marker when the level rises. Update sways and tilts it
 * with a DoubleSine that runs faster and wider when active. It also follows the parent
 * ComboTimerGUI's bar offset and height, so that parent is required.
 */
using UnityEngine;

public class ComboExpPoint : MonoBehaviour {
    ComboTimerGUI comboGUI;
	DoubleSine dsine;
	Vector2 startLocalPos;
	Vector2 offset;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    void Start() {
        comboGUI = GetComponentInParent<ComboTimerGUI>();
        // The skull's starting sprite is remembered as the active sprite before any swap to
        // inactiveSprite.
        activeSprite = skull.sprite;
		startLocalPos = transform.localPosition;
        dsine = new DoubleSine();
    }
	/// <summary>
	/// Keeps the active sprite for 0.25 s after the last LevelUp before UpdateInactive may switch
	/// back.
	/// </summary>
	float deactivationDelay;
	bool activated;
    void Update() {
		background.color = ColorScheme.SHADOW;
        Vector2 sway = dsine.Dir() * 0.1f;
        if(activated) {
            skull.color = ColorScheme.COMBO_BAR;
            sway *= 2;
            dsine.Update(Time.deltaTime* 0.714f);
        } else {
            skull.color = ColorScheme.ENEMYBULLET;
            dsine.Update(Time.deltaTime * 0.214f);
        }

		transform.rotation = Uhh.Rotation(Mathf.Sin(dsine.sine1) * 4);
		transform.localPosition = startLocalPos + offset + sway + Vector2.up * comboGUI.BAR_HEIGHT_MOD * 0.5f;
		// Eases 20% per frame toward barOffset scaled between 1.0 and 2.0 by the sine.
		offset = Vector2.Lerp(offset, comboGUI.barOffset * (1.5f + Mathf.Sin(dsine.sine1) * 0.5f), 0.2f);
    }
    public SpriteRenderer skull;
    public SpriteRenderer background;
    public Sprite inactiveSprite;
    Sprite activeSprite;
    /// <summary>
    /// Pops the skull to scale 2, from which UpdateActive eases it to 1.5. The bloop only fires for
    /// a marker that was inactive and only when the HUD is shown.
    /// </summary>
    public void LevelUp() {
        skull.transform.localScale = Vector2.one * 2;
        skull.sprite = activeSprite;
		deactivationDelay = .25f;
		if(!activated && GameSettings.SHOWHUD) {
			ParticleBrain.Bloop(transform, POS, Vector2.up + Vector2.right * Random.Range(0, 1f), ColorScheme.COMBO_BAR);
		}
    }
	public void UpdateActive() {
		if(!activated) {
			LevelUp();
		}
		skull.transform.localScale = Vector2.Lerp(skull.transform.localScale, Vector2.one * 1.5f, 0.2f);
		activated = true;
	}
	/// <summary>
	/// The scale shrinks at once, but the sprite and flag flip only after deactivationDelay has run
	/// out.
	/// </summary>
	public void UpdateInactive() {
		skull.transform.localScale = Vector2.Lerp(skull.transform.localScale, Vector2.one * 0.75f, 0.2f);
		if(deactivationDelay > 0) {
			deactivationDelay-= Time.deltaTime;
			return;
		}
        skull.sprite = inactiveSprite;
		activated = false;
	}
}
