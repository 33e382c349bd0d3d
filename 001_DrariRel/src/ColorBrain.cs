/*
 * Recolours one object from the global colour scheme according to its chosen Value role. The
 * colour is written to an Anim, a HangingWire or a SpriteRenderer, whichever Start finds first in
 * that order. Start records the object's own colour as the fallback for the other role. Update
 * then refreshes the colour every 6 to 11 frames, with a random starting phase so that objects are
 * spread across frames. SetColor layers blessing, lightness and combo inversion on top, and in
 * lerp mode it eases toward the target by 20 percent per call.
 */
using UnityEngine;

public class ColorBrain : MonoBehaviour {

    public enum Value {
        enemy,
        bullet,
        enemybullet,
        snake,
        ikk,
        coin,
        shell,
        other,
        gear,
        grass,
        blue,
        lantern,
        upgrade,
        background,
        granny,
        dressing,
        combo,
    }
    public Value value = Value.other;

    /// <summary>
    /// Values below 1 blend toward SHADOW and values above 1 blend toward HIGHLIGHT; 0.5 gives a
    /// halfway blend to shadow.
    /// </summary>
    [Range(0, 2)]
    public float lightness = 1f;
    public bool ignoreSingleColor;
    public bool lerp;
    public bool blessed;
    public bool comboInverted;

    Anim anim;
    bool hasanim;

    SpriteRenderer ren;

    public Color defaultColor;

    HangingWire wire;
    bool hasWire;

    /// <summary>
    /// Upper bound of the refresh interval. Update picks 6 to 11 frames from it, since the integer
    /// Random.Range excludes its maximum.
    /// </summary>
    int maxTick = 12;
    int updateTick;

    Color colorTarget;

    /// <summary>
    /// Sets the countdown to the given number of frames, which delays the next scheduled refresh.
    /// </summary>
    public void Pause(int frames = 6) {
        updateTick = frames;
    }
    private void Start() {
        anim = GetComponent<Anim>();
        hasanim = anim != null;

        wire = GetComponent<HangingWire>();
        hasWire = wire != null;

        if (hasWire) {
            defaultColor = wire.color;
        } else if (hasanim) {
            defaultColor = anim.COLOR;
        } else {
            ren = GetComponent<SpriteRenderer>();
            defaultColor = ren.color;
        }


        // The random phase spreads the first refresh of many objects across 12 frames.
        updateTick = Random.Range(0, 12);
        UpdateColors();
    }

    private void Update() {
        if (lerp) {
            // In lerp mode the stored target is reapplied every frame, so the colour keeps easing
            // between refreshes.
            SetColor(colorTarget);
        }
        updateTick--;

        if (updateTick > 0) {
            return;
        }
        // While the Anim blinks, the counter stays at or below zero, so the refresh runs on the
        // first frame after blinking ends.
        if (hasanim && anim.BLINKING) {
            return;
        }

        updateTick = Random.Range(maxTick / 2, maxTick);
        UpdateColors();
    }

    public void UpdateColors() {
        if (value == Value.enemy) {
            // With ignoreSingleColor set, the raw field on the scheme instance is read instead of
            // the static property.
            SetColor(ignoreSingleColor ? ColorScheme.inst.enemyColor : ColorScheme.ENEMY);
        }
        if (value == Value.enemybullet) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.enemyBulletColor : ColorScheme.ENEMYBULLET);
        }
        if (value == Value.bullet) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.bulletColor : ColorScheme.BULLET);
        }
        if (value == Value.snake) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.snakeColor : ColorScheme.SNAKE);
        }
        if (value == Value.coin) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.coinColor : ColorScheme.COIN);
        }
        if (value == Value.gear) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.gearColor : ColorScheme.GEAR);
        }
        if (value == Value.shell) {
            // Shell has no field of its own. It is a 50/50 mix of ENEMY with a colour three
            // quarters of the way from ENEMYBULLET to SHADOW.
            SetColor(Color.Lerp(ColorScheme.ENEMY, Color.Lerp(ColorScheme.ENEMYBULLET, ColorScheme.SHADOW, 0.75f), 0.5f));
        }
        if (value == Value.grass) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.grassColor : ColorScheme.GRASS);
        }
        if (value == Value.blue) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.playerColors[0] : ColorScheme.Blue());
        }
        if (value == Value.lantern) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.lanternColor : ColorScheme.LANTERN);
        }
        if (value == Value.dressing) {
            SetColor(ColorScheme.DRESSING);
        }
        if (value == Value.upgrade) {
            SetColor(ignoreSingleColor ? ColorScheme.inst.upgradeColor : ColorScheme.UPGRADE);
        }
        if (value == Value.granny) {
            SetColor(ignoreSingleColor ? ColorScheme.GRANNY_PURE : ColorScheme.GRANNY);
        }
        if (value == Value.combo) {
            SetColor(ignoreSingleColor ? ColorScheme.COMBO_BAR : ColorScheme.COMBO_BAR);
        }
        if (value == Value.background) {
            SetColor(ColorScheme.BGC);
        }

        // The ikk role has no branch here, so it leaves the colour untouched.
        if (value == Value.other) {
            SetColor(defaultColor);
            return;
        }
    }

    /// <summary>
    /// Order matters: the lerp target is stored before the blessed tint, lightness and combo
    /// inversion, so those are reapplied on every lerp step rather than compounded.
    /// </summary>
    public void SetColor(Color c) {
        if (lerp) {
            colorTarget = c;
        }

        if (blessed) {
            c = Color.Lerp(c, ColorScheme.COIN, 0.75f);
        }

        // Clamping also writes the clamped value back to the public field.
        lightness = Mathf.Clamp(lightness, 0, 2);
        if (lightness > 1) {
            c = Color.Lerp(c, ColorScheme.HIGHLIGHT, lightness - 1);
        }
        if (lightness < 1) {
            c = Color.Lerp(c, ColorScheme.SHADOW, 1 - lightness);
        }

        if (comboInverted) {
            c = ColorScheme.ComboInverted(c);
        }

        // The target priority matches Start: Anim, then wire, then renderer. A wire receives the
        // colour directly even in lerp mode.
        if (hasanim) {
            if (lerp) {
                anim.COLOR = Color.Lerp(anim.COLOR, c, 0.2f);
            } else {
                anim.COLOR = c;
            }
        } else if (hasWire) {
            wire.SetColor(c);
        } else if (ren != null) {
            if (lerp) {
                ren.color = Color.Lerp(ren.color, c, 0.2f);
            } else {
                ren.color = c;
            }
        }
    }
}
