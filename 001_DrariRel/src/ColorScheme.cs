/*
 * Holds the game's palette as a scene singleton and hands colors out through static properties,
 * each of which reads through `inst`, so an instance must have run `Awake` before any of them is
 * used. Many getters return their Inspector field normally but switch to `SINGLECOLOR`, or its
 * hue-opposite, while one-color mode is on; the `_PURE` variants always skip that switch. The
 * background color is recomputed on every read, and `Update` copies it into `CameraBrain` each
 * frame. At combo level 10 and above, dressing changes become new random single colors.
 * `ResetColorScheme` leaves one-color mode and the deathslair flag off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorScheme : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged.
	/// </summary>
	public static ColorScheme inst;

	/// <summary>
	/// `Player` indexes this list modulo its count, so it needs at least one entry.
	/// </summary>
	public List<Color> playerColors = new List<Color> { };

	public Color dark = Color.black;
	public Color bright = Color.white;
	public Color smokeColor = Color.white;
	public Color bulletColor = Color.white;
	public Color comboColor = Color.white;
	public Color fireEndColor = Color.white;
	public Color enemyBulletColor = Color.white;

	public Color enemyColor = Color.white;
	public Color snakeColor = Color.white;
	public Color coinColor = Color.white;
	public Color gearColor = Color.white;
	public Color grassColor = Color.white;
	public Color lanternColor = Color.white;
	public Color dressingCaves = Color.white;
	public Color dressingGuts = Color.white;
	public Color dressingRobot = Color.white;
	public Color dressingDeath = Color.white;
	public Color dressingWater = Color.white;
	public Color dressingDefault = Color.white;
	public Color upgradeColor = Color.white;
	public Color granny = Color.white;
	public Color transitionColor = Color.white;

	public Color tileModifier = Color.white;
	[Range(0f, 1f)]
	public float tileModAmount = 0.2f;

	public Color singleColor = Color.white;
	private bool oneColor;
	private bool dontReset;

	public Color backgroundColor;

	public Color waterColor = Color.white;


	/// <summary>
	/// The final-boss overlay wins over pause. When paused, a color moves two thirds of the way
	/// toward the background, so red over black gives roughly one-third red.
	/// </summary>
	public static Color PausableColor(Color c)
	{
		if (GameSettings.FINALBOSS_OVERLAY)
		{
			return Color.clear;
		}
		if (GameSettings.PAUSED)
		{
			return Color.Lerp(c, BGC, 0.667f);
		}
		return c;
	}

	/// <summary>
	/// Recalculated on every read rather than cached, so it follows `singleColor` and the mode flag
	/// at once.
	/// </summary>
	public static Color BGC { get { return inst.CalculateBackgroundColor(); } }
	public static Color BACKGROUND_COLOR { get { return BGC; } }
	/// <summary>
	/// Outside one-color mode this is the Inspector color. Otherwise a very bright or very dark
	/// single color gets a hue shifted by 0.91 and its value flipped, so v=1 gives 0.075. A
	/// mid-intensity color gets the opposite hue, half the saturation and a fifth of the value, so
	/// v=1 gives 0.2.
	/// </summary>
	private Color CalculateBackgroundColor()
	{
		if (!ONLYONECOLOR)
		{
			return inst.backgroundColor;
		}
		Color single = SINGLECOLOR;
		float h = 0f, s = 0f, v = 0f;
		Color.RGBToHSV(single, out h, out s, out v);
		float intensity = Uhh.ColorIntensity(single);
		if (intensity > 0.9f || intensity < 0.2f)
		{
			return Color.HSVToRGB((h + 0.91f) % 1f, (1f - s) * intensity * (0.5f), 1f - (v * 0.925f));
		}
		else
		{
			return Color.HSVToRGB((h + 0.5f) % 1f, s * (0.5f), v * 0.2f);
		}
	}


	private bool deathslair;
	public static bool IN_DEATHSLAIR
	{
		get { return inst.deathslair; }
		set { inst.deathslair = value; }
	}

	public static Color TEXTBG { get { return inst.dark; } }
	public static Color SHADOW
	{
		get
		{
			if (ONLYONECOLOR)
			{
				return Color.Lerp(Uhh.Invert(SINGLECOLOR), TEXTBG, 0.5f);
			}
			return TEXTBG;
		}
	}
	public static Color HIGHLIGHT { get { return inst.bright; } }
	public static Color BLACK { get { return Color.Lerp(TEXTBG, Color.black, 0.5f); } }
	public static Color WHITE { get { return Color.Lerp(HIGHLIGHT, Color.white, 0.25f); } }
	/// <summary>
	/// Blends toward `CameraBrain.BGC`, the copy that `Update` last wrote, rather than reading
	/// `BGC` directly.
	/// </summary>
	public static Color SMOKE { get { return Color.Lerp(inst.smokeColor, CameraBrain.BGC, 0.3f); } }

	public static Color BULLET
	{
		get
		{
			// Inside deathslair the Inspector bullet color is kept even in one-color mode.
			if (!ONLYONECOLOR || IN_DEATHSLAIR)
			{
				return inst.bulletColor;
			}
			return Color.Lerp(SINGLECOLOR, BGC, 0.2f);
		}
	}
	public static Color BULLET_PURE { get { return inst.bulletColor; } }
	public static Color COMBO_BAR { get { return inst.comboColor; } }
	public static Color FIREENDCOLOR
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.fireEndColor;
			}
			return SINGLECOLOR;
		}
	}

	public static Color ENEMYBULLET_PURE { get { return inst.enemyBulletColor; } }
	public static Color ENEMYBULLET
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.enemyBulletColor;
			}
			return inst.Invert(SINGLECOLOR);
		}
	}

	public static Color ENEMY
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.enemyColor;
			}
			return SINGLECOLOR;
		}
	}
	public static Color SNAKE
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.snakeColor;
			}
			return SINGLECOLOR;
		}
	}
	/// <summary>
	/// Outside one-color mode hearts share the gear color.
	/// </summary>
	public static Color HEART
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return GEAR;
			}
			return SINGLECOLOR;
		}
	}
	public static Color COIN
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.coinColor;
			}
			return SINGLECOLOR;
		}
	}
	public static Color COIN_PURE
	{
		get
		{
			return inst.coinColor;
		}
	}
	public static Color GEAR
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.gearColor;
			}
			return SINGLECOLOR;
		}
	}
	public static Color GEAR_PURE
	{
		get
		{
			return inst.gearColor;
		}
	}
	public static Color GRASS
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.grassColor;
			}
			return SINGLECOLOR;
		}
	}
	public static Color LANTERN
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.lanternColor;
			}
			return SINGLECOLOR;
		}
	}
	public static Color LANTERN_PURE { get { return inst.lanternColor; } }

	/// <summary>
	/// Applies only from combo level 10 upward.
	/// </summary>
	public static Color ComboInverted(Color c)
	{
		if (God.COMBO.CUR_LEVEL > 9)
		{
			return Color.Lerp(Uhh.Invert(c), SHADOW, 0.25f);
		}
		return c;
	}




	// SCHEMES
	public static int dressingIndex = 0;
	/// <summary>
	/// Index 0, or any value outside 1 to 5, falls through to `dressingDefault`.
	/// </summary>
	public static Color DRESSING
	{
		get
		{
			if (ONLYONECOLOR == true)
			{
				return SINGLECOLOR;
			}
			else if (dressingIndex == 1)
			{
				return inst.dressingCaves;
			}
			else if (dressingIndex == 2)
			{
				return inst.dressingGuts;
			}
			else if (dressingIndex == 3)
			{
				return inst.dressingRobot;
			}
			else if (dressingIndex == 4)
			{
				return inst.dressingDeath;
			}
			else if (dressingIndex == 5)
			{
				return inst.dressingWater;
			}
			return inst.dressingDefault;
		}
	}


	public static void SetCavesColors()
	{
		SetColorScheme(1);
	}
	public static void SetGutsColors()
	{
		SetColorScheme(2);
	}
	public static void SetRobotColors()
	{
		SetColorScheme(3);
	}
	public static void SetWaterColors()
	{
		SetColorScheme(5);
	}
	public static void SetDeathColors()
	{
		SetColorScheme(4);
	}
	public static void SetDefaultColors()
	{
		SetColorScheme(0);
	}
	/// <summary>
	/// At combo level 10 or more the requested index is not stored; a new random single color is
	/// picked instead.
	/// </summary>
	private static void SetColorScheme(int id)
	{
		if (God.COMBO.CUR_LEVEL >= 10)
		{
			RandomSingleColor();
		}
		else
		{
			dressingIndex = id;
		}
	}

	public static Color UPGRADE
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.upgradeColor;
			}
			return inst.Invert(SINGLECOLOR);
		}
	}
	public static Color GRANNY
	{
		get
		{
			if (!ONLYONECOLOR)
			{
				return inst.granny;
			}
			return inst.Invert(SINGLECOLOR);
		}
	}

	public static Color GRANNY_PURE { get { return inst.granny; } }

	//=================================
	// properties
	//=================================
	public static Color TILEMOD
	{
		get
		{
			if (ONLYONECOLOR == true)
			{
				return inst.Invert(SINGLECOLOR);
			}
			return inst.tileModifier;
		}
	}
	public static Color TRANSITION { get { return inst.transitionColor; } }
	/// <summary>
	/// Rotates the hue half way round the wheel and keeps saturation and value, so hue 0.8 becomes
	/// 0.3.
	/// </summary>
	private Color Invert(Color c)
	{
		float h = 0f, s = 0f, v = 0f;
		Color.RGBToHSV(c, out h, out s, out v);
		return Color.HSVToRGB((h + 0.5f) % 1f, s, v);
	}
	public static float TILEMODAMOUNT { get { return inst.tileModAmount; } }


	public static Color SINGLECOLOR { get { return inst.singleColor; } set { inst.singleColor = value; } }
	public static bool ONLYONECOLOR { get { return inst.oneColor; } set { inst.oneColor = value; } }
	public static bool DONTRESET { get { return inst.dontReset; } set { inst.dontReset = value; } }

	public static Color WATER { get { return inst.waterColor; } }
	/// <summary>
	/// The hue is jittered by up to 0.1 either way, and adding 1 before the modulo wraps negative
	/// results, so -0.05 becomes 0.95. `lightness` 0 gives 0.75 of the saturation, a tenth of the
	/// value and the jittered color alone. `lightness` 1 keeps full saturation and value but mixes
	/// in 25% of a background/tile blend.
	/// </summary>
	public static Color RandomWaterColor(float lightness)
	{
		float h = 0f, s = 0f, v = 0f;
		Color.RGBToHSV(WATER, out h, out s, out v);
		h += Random.Range(-1f, 1f) * 0.1f;
		h = (h + 1f) % 1f;
		s += Random.Range(-1f, 1f) * 0.1f;
		// Saturation is clamped, so a saturated water colour stays saturated.
		s = Mathf.Clamp01(s);
		Color jittered = Color.HSVToRGB(h, s * (0.75f + (lightness * 0.25f)), v * (0.1f + (lightness * 0.9f)));
		return Color.Lerp(Color.Lerp(BGC, TILEMOD, 0.4f), jittered, 1f - (lightness * 0.25f));
	}

	//=================================
	// functions
	//=================================

	public static int PLAYERCOLORS { get { return inst.playerColors.Count; } }
	/// <summary>
	/// Ids wrap around the list, so id 5 with four colors reads index 1.
	/// </summary>
	public static Color Player(int id)
	{
		return inst.playerColors[id % inst.playerColors.Count];
	}

	public static Color Blue()
	{
		if (ONLYONECOLOR == true && !IN_DEATHSLAIR)
		{
			return SINGLECOLOR;
		}
		return Player(0);
	}

	/// <summary>
	/// Seeded randomly in `Awake` and advanced by `RandomSingleColor`, so consecutive random colors
	/// are always 0.15 to 0.5 apart in hue.
	/// </summary>
	private float randomColorHue;

	public static void ScramblePlayerColors()
	{
	}

	//=================================
	// events
	//=================================
	private void Awake()
	{
		if (inst == null)
		{
			inst = this;
			randomColorHue = Random.Range(0f, 1f);
			ScramblePlayerColors();
		}
	}
	private void Update()
	{
		// Keeps the camera's background in step with the computed color every frame.
		CameraBrain.BGC = BGC;
		if (GameSettings.DEBUGGING)
		{
			if (Input.GetKeyDown(KeyCode.Q))
			{
				ResetColorScheme();
			}
			if (Input.GetKeyDown(KeyCode.T))
			{
				RandomSingleColor();
			}
			if (Input.GetKeyDown(KeyCode.Y))
			{
				White();
			}
			if (Input.GetKeyDown(KeyCode.U))
			{
				Black();
			}
		}
	}

	/// <summary>
	/// After the hue step, multiplying by 1.5 minus the intensity brightens dull colors and dims
	/// bright ones. That multiply also scales alpha, which is then reset to 1. Low-intensity
	/// results are then pulled toward `gearColor`, for example 15% at intensity 0.5.
	/// </summary>
	public static void RandomSingleColor()
	{
		inst.randomColorHue += Random.Range(0.15f, 0.5f);

		Color c = Color.HSVToRGB(inst.randomColorHue % 1f, 0.8f, 1f);

		c *= 1.5f - Uhh.ColorIntensity(c);
		c.a = 1f;

		float intensity = Uhh.ColorIntensity(c);

		c = Color.Lerp(c, inst.gearColor, 0.3f * (1f - intensity));

		SetSingleColor(c);
	}


	public static void SetSingleColor(Color c)
	{
		ONLYONECOLOR = true;
		inst.singleColor = c;
	}

	public static void Black()
	{
		ONLYONECOLOR = true;
		inst.singleColor = BLACK;
	}
	public static void White()
	{
		ONLYONECOLOR = true;
		inst.singleColor = WHITE;
	}
	/// <summary>
	/// Leaves `singleColor` and `dressingIndex` alone, so re-enabling one-color mode reuses the
	/// last single color.
	/// </summary>
	public static void ResetColorScheme()
	{
		ONLYONECOLOR = false;
		IN_DEATHSLAIR = false;
	}
}
