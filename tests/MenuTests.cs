/*
 * Drives the pause, options, language and developer menus through controller 4 and checks the menu
 * flags, the time scale, the screen text and the saved settings. The constructor boots the game
 * once and closes every menu, so each test navigates from the same first item with Menu, Down and
 * OpenOptions.
 */
using System.Linq;
using DrariRel;
using UnityEngine;
using Xunit;

/// <summary>Pause menu, options, language, developer menu and debug keys (J4, J5, J6, J7, J38).</summary>
public class MenuTests
{
    /// <summary>
    /// Calling a member of Game runs its static constructor, so the save root and world exist
    /// before Reset touches any menu.
    /// </summary>
    public MenuTests()
    {
        Game.Start();
        Reset();
    }

    static void Reset() => Game.CloseMenus();

    /// <summary>Menus ignore input for a moment after they open, as a player sees.</summary>
    static void Menu(string action)
    {
        Game.Press(4, action);
        Loop.Frames(10);
    }

    static void Down(int times)
    {
        // Each step holds the vertical axis at -1 for two frames and releases it for one, so
        // Down(3) moves three items in nine frames.
        for (int i = 0; i < times; i++) Game.Axis(4, "vert", -1, 2);
    }

    static void OpenOptions()
    {
        // Closing every menu first puts the pause menu on its first item, so one step down lands
        // on options.
        Reset();
        Menu("pause");
        Down(1);
        Menu("select");
    }

    static void CloseMenus()
    {
        // Presses pause until no menu is open, at most three times, so options opened inside the
        // pause menu is backed out of too.
        for (int i = 0; i < 3 && GameSettings.IN_MENU; i++) Menu("pause");
    }

    [Fact]
    public void PauseMenuPausesMovesRunsItemsAndCloses()
    {
        Game.ToMainMenu();
        Menu("pause");
        Assert.True(GameSettings.IN_MENU);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("resume", Game.Screen);

        Menu("select");
        Assert.False(GameSettings.IN_MENU);
        Assert.Equal(1, Time.timeScale);

        OpenOptions();
        Assert.Contains("friendly fire : ", Game.Screen);
        Menu("cancel");
        Assert.True(GameSettings.IN_MENU);
        Assert.True(Game.Screen.Contains("resume"), Game.Screen);
        Menu("cancel");
        Assert.False(GameSettings.IN_MENU);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OptionsChangeTheirSettingAndTitleAndComeBackFromTheSave()
    {
        Game.ToMainMenu();
        OpenOptions();
        // Toggles from whatever an earlier test left; the save holds 1 for on and 0 for off, and
        // the -1 default makes a missing key fail.
        bool before = GameSettings.FRIENDLYFIRE;
        Menu("select");
        Assert.Equal(!before, GameSettings.FRIENDLYFIRE);
        Assert.Contains("friendly fire : " + (before ? "off" : "on"), Game.Screen);
        Assert.Equal(before ? 0 : 1, Platform.PlayerPrefs.GetInt("friendlyfire", -1));

        Down(5);
        Menu("select");
        float music = GameSettings.MUSICVOLUME;
        Assert.Contains("music : " + Mathf.RoundToInt(music * 100) + "%", Game.Screen);
        CloseMenus();

        // The in-memory values are overwritten before reloading, so matching values can only come
        // from the save; the volume comes back at hundredths, e.g. 0.734 shows 73% and reloads as
        // 0.73.
        GameSettings.FRIENDLYFIRE = before;
        GameSettings.MUSICVOLUME = 0.5f;
        G2PlatformManager.Instance.LoadSaveData();
        Loop.Until(() => !Platform.Storage.IsBusy);
        Assert.Equal(!before, GameSettings.FRIENDLYFIRE);
        Assert.Equal(Mathf.RoundToInt(music * 100) * 0.01f, GameSettings.MUSICVOLUME, 3);
    }

    [Fact]
    public void LanguageItemSwitchesEveryTitleAndIsSaved()
    {
        Game.ToMainMenu();
        OpenOptions();
        string first = TextBank.CUR_LANGUAGE;
        // Nine steps below friendly fire is the language item; the second pass selects it again to
        // switch back, so later tests read the first language's titles.
        Down(9);
        Menu("select");
        string second = TextBank.CUR_LANGUAGE;
        Assert.NotEqual(first, second);
        Assert.Equal(second, Platform.PlayerPrefs.GetString("language", ""));
        Assert.Contains(TextBank.Get("change_profile"), Game.Screen);
        Assert.Contains(TextBank.Get("back"), Game.Screen);
        Menu("cancel");
        Assert.Contains(second == "Swedish" ? "fortsätt" : "resume", Game.Screen);

        OpenOptions();
        Down(9);
        Menu("select");
        Assert.Equal(first, TextBank.CUR_LANGUAGE);
        CloseMenus();
    }

    [Fact]
    public void SplashWithACallbackIsDismissedBySelect()
    {
        Game.ToMainMenu();
        bool called = false;
        ConfirmationMenu.SplashOverlay(() => called = true);
        Loop.Frames(15);
        Game.Press(0, "select");
        Assert.True(called);
        Assert.Equal(ConfirmationMenu.MenuType.hidden, ConfirmationMenu.MENU_TYPE);
        Assert.False(GameSettings.IN_CONFIRMATION_MENU);
    }

    [Fact]
    public void DeveloperMenuTogglesAndDebugKeysWork()
    {
        Game.ToMainMenu();
        GameSettings.DEBUGGING = false;
        Menu("pause");
        // Debugging is cleared first, so the two selects that open the developer menu and toggle
        // its first item must turn it on.
        Down(4);
        Menu("select");
        Menu("select");
        Assert.True(GameSettings.DEBUGGING);
        Assert.Contains(".debugging: on", Game.Screen);

        Down(11);
        Menu("select");
        // Eleven steps further is the item that sets a 1/30 s physics step; the test puts 0.02
        // back once the menus are shut.
        Assert.Equal(1f / 30, Time.fixedDeltaTime, 5);
        Down(3);
        Menu("select");
        Assert.Contains("kills: ", Game.Screen);
        CloseMenus();
        Time.fixedDeltaTime = 0.02f;

        Game.Load("tutorial");
        Game.Join();
        // With debugging on, R regenerates the level in place: the scene stays the tutorial and
        // the game logs a new level.
        string log = Game.Log(() => { Game.Key(KeyCode.R); Loop.Frames(2); });
        Assert.Equal("tutorial", Game.Scene);
        Assert.Contains("new lvl!", log);
        GameSettings.DEBUGGING = false;
    }
}
