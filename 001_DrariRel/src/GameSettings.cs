/*
 * Stores game-wide settings and session flags. One registered instance holds the fields, and
 * static properties read and write them through inst, which Awake sets early because of the -10000
 * execution order. It also runs a two-step level load: LoadLevel records the target and starts the
 * intro overlay's outro, and Update loads the level once the outro reports it has finished.
 * FixedUpdate eases Time.timeScale back to 1 whenever it is below 1.
 */
using UnityEngine; 
using Platform = DrariRel.Platform;

[DefaultExecutionOrder(-10000)]
public class GameSettings : MonoBehaviour
{
	private static GameSettings inst; 
	/// <summary>
	/// Scene names exposed through the *_NAME properties, editable per instance.
	/// </summary>
	public string levelSelect = "MiniLevelSelect"; 
	public string deathsLair = "deathslair";
	public string introScreen = "IntroScreen";
	public string mainMenu = "MainMenu";
	public bool gameover; 
	public bool immediateQuit;
	public bool finalBossOverlay;
	public bool gamePaused; 
	public int bossEyesFollowing;
	public bool in_menu; 
	public bool in_confirmation;
	public bool disableBlockAnimations;
	public bool debugging;
	public bool playerCantDie;
	public bool tutorialCompleted;
	public bool friendlyFire = true;
	public bool particles = true; 
	public bool showHUD = true;
	public bool showText = true;
	public bool showTime = false;
	public bool mouseAiming = true;
	private bool flipShootButton = false;
	public float textScale = 1;

	public float musicVolume = 1;
	public float sfxVolume = 1;


	private bool quickRestart;

	public static string LEVELSELECT_NAME {
		get {
			return inst.levelSelect;
		}
	}

	public static string DEATHSLAIR_NAME { 
		get {
			return inst.deathsLair;
		}
	}

	public static string INTROSCREEN_NAME { 
		get {
			return inst.introScreen;
		}
	}

	public static string MAIN_MENU_NAME { 
		get {
			return inst.mainMenu;
		}
	}
	
	public static bool GAMEOVER { 
		get {
			return inst.gameover; 
		}
	} 

	public static bool PAUSED { 
		get { 
			return GameSettings.GAMEPAUSED;
		} 
		set { 
			GameSettings.GAMEPAUSED = value; 
		} 
	} 

	public static bool GAMEPAUSED { 
		get {
			return inst.gamePaused; 
		} 
		set { 
			inst.gamePaused = value; 
		} 
	} 

	public static bool IN_MENU { 
		get {
			return inst.in_menu; 
		} 
		set { 
			inst.in_menu = value; 
		} 
	} 

	public static bool IN_CONFIRMATION_MENU { 
		get {
			return inst.in_confirmation; 
		} 
		set { 
			inst.in_confirmation = value; 
		} 
	} 

	public static bool DEBUGGING { 
		get {
			return inst.debugging; 
		} 
		set { 
			inst.debugging = value; 
		} 
	} 

	public static bool CANT_DIE { 
		get {
			return inst.playerCantDie; 
		} 
		set { 
			inst.playerCantDie = value; 
		} 
	} 

	public static bool IMMEDIATE_QUIT {
		get {
			return inst.immediateQuit; 
		} 
		set { 
			inst.immediateQuit = value; 
		} 
	} 

	public static bool FINALBOSS_OVERLAY { 
		get {
			return inst.finalBossOverlay; 
		} 
		set { 
			inst.finalBossOverlay = value; 
		} 
	} 

	public static bool DISABLEBLOCKANIMATIONS { 
		get {
			return inst.disableBlockAnimations; 
		} 
		set { 
			inst.disableBlockAnimations = value; 
		} 
	} 

	public static bool FRIENDLYFIRE { 
		get {
			return inst.friendlyFire; 
		} 
		set { 
			inst.friendlyFire = value; 
		} 
	} 

	public static bool PARTICLES { 
		get {
			return inst.particles; 
		} 
		set { 
			inst.particles = value; 
		} 
	} 
	public static bool SHOW_TIME {
		get {
			return inst.showTime;
		}
		set {
			inst.showTime = value;
		}
	}
	/// <summary>
	/// Effective HUD visibility, combining the user's setting with the current level's HideHUD. The
	/// menu reads and writes SHOWHUD_SETTINGS instead.
	/// </summary>
	public static bool SHOWHUD {
		get {
			return (inst.showHUD && !CurrentLevel.HideHUD);
		}
	}
	public static bool SHOWHUD_SETTINGS { 
		get {
			return inst.showHUD; 
		} 
		set {
			inst.showHUD = value; 
		} 
	} 
	public static bool SHOW_TEXT {
		get {
			return inst.showText;
		} 
		set { 
			inst.showText = value; 
		} 
	} 

	public static bool MOUSEAIMING { 
		get {
			return inst.mouseAiming; 
		} 
		set { 
			inst.mouseAiming = value; 
		} 
	} 
	public static bool FLIP_SHOOT_BUTTON { 
		get {
			return inst.flipShootButton; 
		} 
		set { 
			inst.flipShootButton = value; 
		} 
	} 

	void Awake ()
	{
		if (GameSettings.inst == null) {
			GameSettings.inst = this;
		}
	}
	private string levelToLoad;
	private bool loadingLevel; 
	public static bool LOADINGLEVEL { 
		get {
			return inst.loadingLevel;
		}
	}
	/// <summary>
	/// The pending level loads on the first frame after the outro finishes. The flag is cleared
	/// first so that LoadLevel accepts new requests.
	/// </summary>
	void Update() {
		if (loadingLevel && IntroOverlay.OUTROOVER) {
			loadingLevel = false;
			Uhh.LoadLevel (levelToLoad);
		}
	}
	public static bool QUICK_RESTART{
		get{
			return inst.quickRestart;
		}
		set{
			inst.quickRestart = value;
		}
	}

	public static float TEXT_SCALE {
		get {
			return inst.textScale;
		}
		set {
			inst.textScale = value;
		}
	}

	public static float MUSICVOLUME { 
		get {
			return inst.musicVolume;
		}
		set {
			inst.musicVolume = value;
		}
	}

	public static float SFXVOLUME { 
		get {
			return inst.sfxVolume;
		}
		set {
			inst.sfxVolume = value;
		}
	}

	public static int BOSS_EYES_FOLLOWING { 
		get {
			return inst.bossEyesFollowing;
		}
		set {
			inst.bossEyesFollowing = value;
		}
	}

	public static bool TUTORIAL_COMPLETED { 
		get {
			return inst.tutorialCompleted;
		}
		set {
			inst.tutorialCompleted = value;
		}
	}

	/// <summary>
	/// Leaves the default of true in place when no value is stored.
	/// </summary>
	public static void GetFriendlyFireSetting() {
		if (Platform.PlayerPrefs.HasKey ("friendlyfire")) {
			GameSettings.FRIENDLYFIRE = Platform.PlayerPrefs.GetInt ("friendlyfire", 0) == 1;
		}
	}

	/// <summary>
	/// Destroys every object in God.IKKS and resets the run through NewGame. It then flags the
	/// quick restart and goes to the level select through the normal outro path.
	/// </summary>
	public static void QuickRestart() { 
		for (int i = 0; i < God.IKKS.Count; i++) {
			Destroy (God.IKKS [i].gameObject);
		}
		NewGame ();
		inst.quickRestart = true;
		LoadLevel (LEVELSELECT_NAME);
	}

	public static void ReloadLevel() {
		LoadLevel (Uhh.LevelName());
	}

	public static void LoadLevel(string level) { 
		// While a load is pending, further requests are ignored, so the first requested level
		// holds until Update completes it.
		if(!GameSettings.inst.loadingLevel){
			print ("loading " + level);
			GameSettings.inst.levelToLoad = level; 
			IntroOverlay.Outro ();
			inst.loadingLevel = true;
		}
	}

	void FixedUpdate ()
	{  
		// Time scale is left alone while the game is paused or while either overlay is up.
		if (GameSettings.GAMEPAUSED || GameSettings.FINALBOSS_OVERLAY || CurrentLevel.DELAY_OVERLAY) {
			return; 
		} 
		// Recovery adds four times the fixed step per tick. At a 0.02 s step that is 0.08, so 0.2
		// climbs to about 1 in ten ticks. A tick that finds the scale at or above 1 sets it to
		// exactly 1.
		if (Time.timeScale < 1) {
			Time.timeScale += Time.fixedDeltaTime * 4;  
		} else {
			Time.timeScale = 1; 
		}
	}  
	public static void GameOver ()
	{ 
		GameSettings.inst.gameover = true; 
		God.COMBO.Reset ();
		DeathScreen.GameOver ();
		ColorScheme.White ();
		BOSS_EYES_FOLLOWING = 0;
	} 
 
	/// <summary>
	/// Boss eyes, the gameover flag and level state are cleared first. GameProgression.NewGame then
	/// resets the spawner and reshuffles worlds, followed by player deaths and the combo.
	/// </summary>
	public static void NewGame ()
	{ 
		BOSS_EYES_FOLLOWING = 0;
		GameSettings.inst.gameover = false; 
		CurrentLevel.Reset ();
		GameProgression.NewGame (); 
		PlayerDeathBrain.NewGame (); 
		God.COMBO.Reset ();
	} 

	/// <summary>
	/// gameover is cleared before the main menu load is requested.
	/// </summary>
	public static void GoToMainMenu() {
		GameSettings.inst.gameover = false;
		GameSettings.LoadLevel(GameSettings.MAIN_MENU_NAME);
	}
}
