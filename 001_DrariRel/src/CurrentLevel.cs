/*
 * Keeps per-level flags and settings on a scene singleton and exposes them through static
 * properties that read `inst`. `NewLevel` clears most flags between levels, raises difficulty
 * within 0 to 5 and resets the camera and double-jump platform. Turning on chill, friendly or
 * bonus mode also resets `ColorScheme`. `Update` forwards zoom changes to `CameraBrain` once per
 * change and tracks the combo peak that `LateUpdate` decays; `LateUpdate` also lets any jump press
 * clear `delayOverlay`. `SpawnPlayer` scales enemy health by the number of living players.
 */
using UnityEngine;

public class CurrentLevel : MonoBehaviour
{
	/// <summary>
	/// Only the first instance to wake is stored.
	/// </summary>
	private static CurrentLevel inst;

	public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

	public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }

	//floorflooring
	private bool fallFlooring = false;
	private float floor;

	public static float FLOOR { get { return inst.floor; } }
	public static bool FALLFLOORING { get { return inst.fallFlooring; } }
	/// <summary>
	/// Also turns on `FALLFLOORING`. The green ray is an editor debug line shown for 3 seconds.
	/// `NewLevel` clears the flag and puts the floor back at 666.
	/// </summary>
	public static void SetFloor(float y)
	{
		inst.floor = y;
		inst.fallFlooring = true;
		Debug.DrawRay(new Vector3(-1000f, y), Vector2.right * 2000f, Color.green, 3f);
	}

	public Sprite defaultPlatform;
	public Sprite doubleJumpPlatform;

	public static Sprite DOUBLEJUMP_PLATFORM { get { return inst.doubleJumpPlatform; } }
	public static void SetDoubleJumpPlatform(Sprite sprite)
	{
		inst.doubleJumpPlatform = sprite;
	}
	public static void ResetDoubleJumpPlatform()
	{
		inst.doubleJumpPlatform = inst.defaultPlatform;
	}

	//chill
	public bool chill = false;
	public bool freeRespawn = false;
	public bool delayOverlay;
	public bool friendly = false;
	public bool bonusLevel = false;
	public bool bossLevel = false;
	public bool hideHUD = false;
	public int difficulty = 0;
	public bool noSettings;
	public bool noPause;
	private bool updateZoom;
	public static bool IsCHILL { get { return inst.chill; } }
	/// <summary>
	/// The color scheme is reset only when chill is switched on, not off.
	/// </summary>
	public static void SetChill(bool value = true)
	{
		inst.chill = value;
		if (value)
		{
			ColorScheme.ResetColorScheme();
		}
	}
	public static bool FREE_RESPAWN { get { return inst.freeRespawn; } set { inst.freeRespawn = value; } }
	public static bool DELAY_OVERLAY { get { return inst.delayOverlay; } set { inst.delayOverlay = value; } }
	public static bool IsFRIENDLY { get { return inst.friendly; } }
	public static void SetFriendly()
	{
		inst.friendly = true;
		ColorScheme.ResetColorScheme();
	}

	public static bool IsBONUS_LEVEL { get { return inst.bonusLevel; } }
	public static void SetBonusLevel()
	{
		inst.bonusLevel = true;
		ColorScheme.ResetColorScheme();
	}

	public static bool BOSS_LEVEL { get { return inst.bossLevel; } }
	public static void SetBossLevel(bool value = true)
	{
		inst.bossLevel = value;
	}
	public static bool HideHUD { get { return inst.hideHUD; } }
	public static void SetHideHUD()
	{
		inst.hideHUD = true;
	}
	public static int DIFFICULTY { get { return inst.difficulty; } set { inst.difficulty = value; } }

	//ortho
	private int zoomlevel = 14;
	/// <summary>
	/// The setter only marks the change; `Update` passes it to `CameraBrain` on the next frame.
	/// </summary>
	public static int ZOOMLEVEL
	{
		get { return inst.zoomlevel; }
		set { inst.zoomlevel = value; inst.updateZoom = true; }
	}

	public static bool DONT_LOAD_SETTINGS { get { return inst.noSettings; } set { inst.noSettings = value; } }
	public static bool DONT_ALLOW_PAUSE { get { return inst.noPause; } set { inst.noPause = value; } }

	public static void SetOrtho(int value)
	{
		ZOOMLEVEL = value;
	}

	public bool canEnterSnakes;
	public static bool CANENTERSNAKES
	{
		get { return inst.canEnterSnakes; }
		set { inst.canEnterSnakes = value; }
	}

	public float colorOffset = 0.8f;
	/// <summary>
	/// Reads 0 in chill levels even though `ComboBrain` writes 0.2 there.
	/// </summary>
	public static float COLOR_OFFSET
	{
		get
		{
			if (IsCHILL)
			{
				return 0f;
			}
			else
			{
				return inst.colorOffset;
			}
		}
		set
		{
			inst.colorOffset = value;
		}
	}

	private float highestCombo;
	public static float HIGHESTCOMBO { get { return inst.highestCombo; } set { inst.highestCombo = value; } }
	public static void ReportCombo(float combo)
	{
		HIGHESTCOMBO = Mathf.Max(HIGHESTCOMBO, combo);
	}

	//missing pieces! for big final guy!
	private bool headMissing;
	private bool gunMissing;
	private bool backpackMissing;
	public static bool HEAD_MISSING { get { return inst.headMissing; } set { inst.headMissing = value; } }
	public static bool GUN_MISSING { get { return inst.gunMissing; } set { inst.gunMissing = value; } }
	public static bool BACKPACK_MISSING { get { return inst.backpackMissing; } set { inst.backpackMissing = value; } }


	private int playersSpawned;

	//events
	private void Awake()
	{
		if (inst == null)
		{
			inst = this;
		}
	}
	private void Update()
	{
		if(updateZoom)
		{
			CameraBrain.SetOrthoTarget(zoomlevel);
			updateZoom = false;
		}
		// Raised to the combo level every frame; values given to ReportCombo or HIGHESTCOMBO
		// stay until the decay in LateUpdate brings them below it.
		highestCombo = Mathf.Max(highestCombo, God.COMBO.level * 0.1f);
	}

	private void LateUpdate()
	{
		// Decays by one unit per second, so a peak of 0.5 from combo level 5 drains in half a
		// second once the level falls. The else branch clears any negative overshoot.
		if(highestCombo > 0f)
		{
			highestCombo -= Time.deltaTime;
		}
		else
		{
			highestCombo = 0f;
		}
		if(delayOverlay)
		{
			// Checks players 0 to 4; a jump from any of them clears the flag.
			for(int i = 0;i < 5;i++)
			{
				if(God.ButtonOnDown(i, "jump"))
				{
					delayOverlay = false;
				}
			}
		}
	}

	public void NewLevel()
	{
		fallFlooring = false;
		bonusLevel = false;
		floor = 666f;
		// Steps one higher per level and is then clamped to 0 to 5, so 5 stays 5 and -2 becomes 0.
		difficulty += 1;
		if (difficulty > 5)
		{
			difficulty = 5;
		}
		if (difficulty < 0)
		{
			difficulty = 0;
		}
		chill = false;
		friendly = false;
		bossLevel = false;
		CameraBrain.SetOrtho(10f);
		canEnterSnakes = true;
		hideHUD = false;
		playersSpawned = 0;

		DebugInfo.Say("new lvl! dif: " + difficulty);
		God.KEY_GHOSTS.Clear();
		ColorScheme.DONTRESET = false;
		freeRespawn = false;
		GameObject tester = new GameObject("sfx tester");
		tester.AddComponent<SFXTesting>();
		GameSettings.FINALBOSS_OVERLAY = false;
		noSettings = false; noPause = false;
		GameSettings.GetFriendlyFireSetting();
		SFXBrain.SetGlobalParam("Multiplayer", 0f);
		ResetDoubleJumpPlatform();
	}

	/// <summary>
	/// Counts players who are neither `DEAD` nor `SNAKEFOOD`. With two or more, each non-null
	/// enemy's HP is set to its `maxhp` times that count, so three players turn 10 into 30. With
	/// one or none, HP is left as it is.
	/// </summary>
	public static void SpawnPlayer()
	{
		inst.playersSpawned = 0;
		for (int i = 0; i < God.IKKS.Count; i++)
		{
			if (!God.IKKS[i].DEAD && !God.IKKS[i].SNAKEFOOD)
			{
				inst.playersSpawned += 1;
			}
		}
		if (inst.playersSpawned > 1)
		{
			foreach(Agent a in God.ENEMIES)
			{
				if(a != null)
				a.HP = a.maxhp * inst.playersSpawned;
			}
		}
	}

	/// <summary>
	/// Sets difficulty to 1 and clears only the missing-part flags; the other level flags are left
	/// to `NewLevel`.
	/// </summary>
	public static void Reset()
	{
		DIFFICULTY = 1;
		GUN_MISSING = false; HEAD_MISSING = false; BACKPACK_MISSING = false;
	}
}
