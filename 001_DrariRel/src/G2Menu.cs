/*
 * Drives the options and developer menus. Start hooks each DittoMenuItem click to a handler. Most
 * handlers flip or step a static GameSettings value, write the stored set through UpdateSettings,
 * then relabel items through UpdateTitles or SetDevTitles. Stored preferences are read back by
 * LoadSettings, which runs at Start if save data is already available, or later when
 * G2PlatformManager raises SaveDataLoaded. The settings it shows live in GameSettings and TextBank
 * statics; this component mainly holds item references.
 */
using UnityEngine;
using Platform = DrariRel.Platform;

/// <summary>
/// Order 1 places this script after default-ordered scripts and after GameSettings (-10000) in
/// Unity's per-event script order.
/// </summary>
[DefaultExecutionOrder(1)]
public class G2Menu : MonoBehaviour
{
    public DittoMenuBrain optionsBrain;
    public DittoMenuBrain devBrain;
    public GameObject arrowPrefab;
    public GameObject gameInfoText;

    public DittoMenuItem mouseAiming;
    public DittoMenuItem friendlyFire;
    public DittoMenuItem debugging;
    public DittoMenuItem disableTileGraphics;
    public DittoMenuItem language;
    public DittoMenuItem showhud;
    public DittoMenuItem showtext;
    public DittoMenuItem showtime;
    public DittoMenuItem musicvolume;
    public DittoMenuItem soundvolume;
    public DittoMenuItem fontsize;
    public DittoMenuItem shootButtonFlip;
    public DittoMenuItem playerCantDie;
    public DittoMenuItem unlockGear;
    public DittoMenuItem lockGear;
    public DittoMenuItem physics120hz;
    public DittoMenuItem physics90hz;
    public DittoMenuItem physics75hz;
    public DittoMenuItem physics60hz;
    public DittoMenuItem physics50hz;
    public DittoMenuItem physics45hz;
    public DittoMenuItem physics30hz;

    public DittoMenuItem changeProfile;

    // Use this for initialization
    void Start()
    {
        // The options menu rewrites its localized titles each time it is shown, so the labels
        // match the current values and language when it opens.
        optionsBrain.onShow += UpdateTitles;

        devBrain.onShow += SetDevTitles;

        friendlyFire.onClick += FriendlyFireSwitch;
        debugging.onClick += DebuggingSwitch;
        disableTileGraphics.onClick += TileGraphicsSwitch;

        language.onClick += ChangeLanguage;

        mouseAiming.onClick += MouseAimingSwitch;

        showhud.onClick += ShowHUD;

        showtext.onClick += ShowText;

        showtime.onClick += ShowTime;

        musicvolume.onClick += ToggleMusicVolume;
        soundvolume.onClick += ToggleSoundVolume;

        fontsize.onClick += ToggleFontSize;

        shootButtonFlip.onClick += ToggleFlipShootButton;

        playerCantDie.onClick += PlayerCantDieButton;

        lockGear.onClick += LockGearButton;
        unlockGear.onClick += UnlockGearButton;

        // Every rate item shares SetPhysicsTickRate through a lambda that carries its own fixed
        // rate.
        physics120hz.onClick += () => SetPhysicsTickRate(120);
        physics90hz.onClick += () => SetPhysicsTickRate(90);
        physics75hz.onClick += () => SetPhysicsTickRate(75);
        physics60hz.onClick += () => SetPhysicsTickRate(60);
        physics50hz.onClick += () => SetPhysicsTickRate(50);
        physics45hz.onClick += () => SetPhysicsTickRate(45);
        physics30hz.onClick += () => SetPhysicsTickRate(30);

        changeProfile.onClick += ChangeProfile;
        friendlyFire.customTitle = true;
        debugging.customTitle = true;
        disableTileGraphics.customTitle = true;
        language.customTitle = true;
        mouseAiming.customTitle = true;
        showhud.customTitle = true;
        musicvolume.customTitle = true;
        soundvolume.customTitle = true;
        fontsize.customTitle = true;

        // Subscribing first and then checking availability covers both cases. If save data has
        // already loaded, settings apply now; otherwise LoadSettings runs when the event fires.
        G2PlatformManager.Instance.SaveDataLoaded += LoadSettings;
        if (G2PlatformManager.Instance.IsSaveDataAvailable)
            LoadSettings();
    }

    void OnDestroy()
    {
        // The implicit bool test handles a manager that has already been destroyed during
        // teardown. Unsubscribing stops it from calling LoadSettings on this destroyed menu.
        if (G2PlatformManager.Instance)
        {
            G2PlatformManager.Instance.SaveDataLoaded -= LoadSettings;
        }
    }

    void ChangeProfile()
    {
        Debug.Log("[Menu] ChangeProfile Clicked");
        // OnUserChanged is the completion callback, and the platform manager decides when it runs.
        G2PlatformManager.Instance.RequestUserChange(OnUserChanged);
    }

    void OnUserChanged()
    {
        // GameSettings.LoadLevel only starts the outro, and the real scene load happens later in
        // GameSettings.Update. The menu on this object is hidden straight away.
        Platform.User.RequestSignOut();
        GameSettings.LoadLevel(GameSettings.INTROSCREEN_NAME);
        GetComponent<DittoMenuBrain>().HideMenu(true);
    }


    /// <summary>
    /// The toggle handlers share one pattern: change the GameSettings value, store the whole set
    /// with UpdateSettings, then re-fetch the localized labels.
    /// </summary>
    void ToggleFlipShootButton()
    {
        GameSettings.FLIP_SHOOT_BUTTON = !GameSettings.FLIP_SHOOT_BUTTON;

        UpdateSettings();
        UpdateTitles();
    }

    void ToggleMusicVolume()
    {
        GameSettings.MUSICVOLUME = StepValue(GameSettings.MUSICVOLUME);
        SFXBrain.Play("ui/sfxVolumeTest", this, "", 0, "", 0);

        UpdateSettings();
        UpdateTitles();
    }

    void ToggleSoundVolume()
    {
        GameSettings.SFXVOLUME = StepValue(GameSettings.SFXVOLUME);
        SFXBrain.Play("ui/sfxVolumeTest", this, "", 0, "", 0);

        UpdateSettings();
        UpdateTitles();
    }

    void ToggleFontSize()
    {
        // Passing min 1 shifts the cycle up by one: 1 → 1.3333 → 1.6666 → 2 → back to 1.
        GameSettings.TEXT_SCALE = StepValue(GameSettings.TEXT_SCALE, 1);

        UpdateSettings();
        UpdateTitles();
    }

    /// <summary>
    /// Cycles a value through four steps offset by min. With min 0 the cycle is 0 → 0.3333 → 0.6666
    /// → 1 → 0. Thresholds sit between the steps, so rounded stored values still advance: a saved
    /// 33 loads as 0.33, which is under 0.6 and steps to 0.6666. Any value at or above 0.9 + min
    /// wraps to min.
    /// </summary>
    float StepValue(float v, float min = 0)
    {
        if (v < 0.3f + min)
        {
            v = 0.3333f;
        }
        else if (v < 0.6f + min)
        {
            v = 0.6666f;
        }
        else if (v < 0.9f + min)
        {
            v = 1;
        }
        else
        {
            v = 0;
        }

        return v + min;
    }

    void ShowHUD()
    {
        GameSettings.SHOWHUD_SETTINGS = !GameSettings.SHOWHUD_SETTINGS;

        UpdateSettings();
        UpdateTitles();
    }

    void ShowText()
    {
        GameSettings.SHOW_TEXT = !GameSettings.SHOW_TEXT;
        UpdateSettings();
        UpdateTitles();
    }

    void ShowTime()
    {
        GameSettings.SHOW_TIME = !GameSettings.SHOW_TIME;

        UpdateSettings();
        UpdateTitles();
    }

    void MouseAimingSwitch()
    {
        GameSettings.MOUSEAIMING = !GameSettings.MOUSEAIMING;
        UpdateSettings();
        UpdateTitles();
    }

    void FriendlyFireSwitch()
    {
        GameSettings.FRIENDLYFIRE = !GameSettings.FRIENDLYFIRE;
        UpdateSettings();
        UpdateTitles();
    }

    void ChangeLanguage()
    {
        // The new language code is stored as TextBank.CUR_LANGUAGE by UpdateSettings, and the
        // titles are then re-fetched in that language.
        TextBank.ToggleLanguage();

        UpdateSettings();
        UpdateTitles();
    }

    void DebuggingSwitch()
    {
        // Developer toggles refresh only the dev labels, which are fixed English strings rather
        // than TextBank lookups.
        GameSettings.DEBUGGING = !GameSettings.DEBUGGING;
        UpdateSettings();
        SetDevTitles();
    }

    void TileGraphicsSwitch()
    {
        GameSettings.DISABLEBLOCKANIMATIONS = !GameSettings.DISABLEBLOCKANIMATIONS;
        UpdateSettings();
        SetDevTitles();
    }

    void PlayerCantDieButton()
    {
        GameSettings.CANT_DIE = !GameSettings.CANT_DIE;
        SetDevTitles();
    }

    void LockGearButton()
    {
        Spawner.LockAllGear();
        SetDevTitles();
    }

    void UnlockGearButton()
    {
        Spawner.UnlockAllGear();
        SetDevTitles();
    }

    void SetPhysicsTickRate(int rate)
    {
        // fixedDeltaTime is the physics step in seconds, so 60 gives about 0.0167 s and 30 gives
        // about 0.0333 s. The rate is applied to Time only, with no prefs write. The chosen item
        // gets a trailing " +".
        Time.fixedDeltaTime = 1f / rate;
        physics120hz.SetText("120Hz" + (rate == 120 ? " +" : ""));
        physics90hz.SetText("90Hz" + (rate == 90 ? " +" : ""));
        physics75hz.SetText("75Hz" + (rate == 75 ? " +" : ""));
        physics60hz.SetText("60Hz" + (rate == 60 ? " +" : ""));
        physics50hz.SetText("50Hz" + (rate == 50 ? " +" : ""));
        physics45hz.SetText("45Hz" + (rate == 45 ? " +" : ""));
        physics30hz.SetText("30Hz" + (rate == 30 ? " +" : ""));
    }

    void SetDevTitles()
    {
        // The tile graphics label reads on when DISABLEBLOCKANIMATIONS is false, so it shows the
        // inverse of the stored flag.
        disableTileGraphics.SetText(".tile graphics: " + OnOff(!GameSettings.DISABLEBLOCKANIMATIONS));
        debugging.SetText(".debugging: " + OnOff(GameSettings.DEBUGGING));
        playerCantDie.SetText(".players invincible: " + OnOff(GameSettings.CANT_DIE));
    }

    void UpdateTitles()
    {
        language.SetText(TextBank.Get("language") + " : " + TextBank.Get("language_name"));
        friendlyFire.SetText(TextBank.Get("friendly_fire") + " : " + OnOff(GameSettings.FRIENDLYFIRE));
        mouseAiming.SetText(TextBank.Get("mouse_aiming") + " : " + OnOff(GameSettings.MOUSEAIMING));
        showhud.SetText(TextBank.Get("display_hud") + " : " + OnOff(GameSettings.SHOWHUD_SETTINGS));
        showtext.SetText(TextBank.Get("show_text") + " : " + OnOff(GameSettings.SHOW_TEXT));
        showtime.SetText(TextBank.Get("show_time") + " : " + OnOff(GameSettings.SHOW_TIME));
        musicvolume.SetText(TextBank.Get("music") + " : " + Percentage(GameSettings.MUSICVOLUME));
        soundvolume.SetText(TextBank.Get("sound") + " : " + Percentage(GameSettings.SFXVOLUME));
        fontsize.SetText(TextBank.Get("text_size") + " : " + Scaling(GameSettings.TEXT_SCALE));
        shootButtonFlip.SetText(TextBank.Get("flip_shoot_button") + " : " + OnOff(GameSettings.FLIP_SHOOT_BUTTON));
    }

    void UpdateSettings()
    {
        // Booleans are stored as 1 or 0 and the three floats as whole hundredths. For example,
        // music 0.6666 saves as 67, which loads back as 0.67. Save at the end commits the batch.
        Platform.PlayerPrefs.SetInt("friendlyfire", GameSettings.FRIENDLYFIRE ? 1 : 0);
        Platform.PlayerPrefs.SetInt("mouseaiming", GameSettings.MOUSEAIMING ? 1 : 0);
        Platform.PlayerPrefs.SetInt("showhud", GameSettings.SHOWHUD_SETTINGS ? 1 : 0);
        Platform.PlayerPrefs.SetInt("showtext", GameSettings.SHOW_TEXT ? 1 : 0);
        Platform.PlayerPrefs.SetInt("showtime", GameSettings.SHOW_TIME ? 1 : 0);
        Platform.PlayerPrefs.SetInt("flipShootButton", GameSettings.FLIP_SHOOT_BUTTON ? 1 : 0);
        Platform.PlayerPrefs.SetInt("music", Mathf.RoundToInt(GameSettings.MUSICVOLUME * 100));
        Platform.PlayerPrefs.SetInt("sfx", Mathf.RoundToInt(GameSettings.SFXVOLUME * 100));
        Platform.PlayerPrefs.SetInt("fontsize", Mathf.RoundToInt(GameSettings.TEXT_SCALE * 100));
        Platform.PlayerPrefs.SetString("language", TextBank.CUR_LANGUAGE);
        Platform.PlayerPrefs.Save();
    }

    void LoadSettings()
    {
        // A key is applied only if it is present, so missing entries keep the GameSettings field
        // defaults, such as friendly fire on and text scale 1. Friendly fire follows the same rule
        // inside GetFriendlyFireSetting.
        GameSettings.GetFriendlyFireSetting();
        if(Platform.PlayerPrefs.HasKey("particles"))
            GameSettings.PARTICLES = Platform.PlayerPrefs.GetInt("particles", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("mouseaiming"))
            GameSettings.MOUSEAIMING = Platform.PlayerPrefs.GetInt("mouseaiming", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("showhud"))
            GameSettings.SHOWHUD_SETTINGS = Platform.PlayerPrefs.GetInt("showhud", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("showtext"))
            GameSettings.SHOW_TEXT = Platform.PlayerPrefs.GetInt("showtext", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("showtime"))
            GameSettings.SHOW_TIME = Platform.PlayerPrefs.GetInt("showtime", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("music"))
            GameSettings.MUSICVOLUME = Platform.PlayerPrefs.GetInt("music", 0) * 0.01f;
        if (Platform.PlayerPrefs.HasKey("sfx"))
            GameSettings.SFXVOLUME = Platform.PlayerPrefs.GetInt("sfx", 0) * 0.01f;
        if (Platform.PlayerPrefs.HasKey("fontsize"))
            GameSettings.TEXT_SCALE = Platform.PlayerPrefs.GetInt("fontsize", 0) * 0.01f;
        if (Platform.PlayerPrefs.HasKey("showtext"))
            GameSettings.SHOW_TEXT = Platform.PlayerPrefs.GetInt("showtext", 0) == 1;
        if (Platform.PlayerPrefs.HasKey("flipShootButton"))
            GameSettings.FLIP_SHOOT_BUTTON = Platform.PlayerPrefs.GetInt("flipShootButton", 0) == 1;

        // With no saved language the device language is used, and that language is written back
        // the next time UpdateSettings runs.
        if (Platform.PlayerPrefs.HasKey("language"))
            TextBank.SetLanguage(Platform.PlayerPrefs.GetString("language", ""));
        else
            TextBank.SetLanguage(Platform.Manager.GetDeviceLanguage());


        UpdateTitles();
    }

    string OnOff(bool value)
    {
        if (value) return TextBank.Get("on");
        return TextBank.Get("off");
    }
    string Percentage(float value)
    {
        return Mathf.RoundToInt(value * 100) + "%";
    }
    string Scaling(float value)
    {
        // Rounds to one decimal for display: 1.3333 → 13.333 → 13 → "X 1.3", and 1.6666 shows as
        // "X 1.7".
        return "X " + (Mathf.Round(value * 10f) * 0.1f).ToString("0.0");
    }
}
