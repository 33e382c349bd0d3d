/*
 * Tests drive the running game through simulated input, frame waits and its log, screen text and
 * settings flags. Each test reaches a known state, usually the tutorial scene with a joined
 * player, acts, then asserts. Stats, saves and controller connections carry over between tests, so
 * tests read baselines or restore the joystick at the end.
 */
using System.Linq;
using DrariRel;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// Platform services in the game: lifetime stats and achievements, the change of profile, the
/// controller prompt and the cursor (J27-J29, the cursor of J30). The Steam side is in
/// PlatformTests, behind the relaunch check.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test, and a
    /// finished run is replaced by a new game.
    /// </summary>
    public ServiceTests()
    {
        Game.Start();
        Game.CloseMenus();
        if (GameSettings.GAMEOVER) GameSettings.NewGame();
    }

    /// <summary>
    /// Returning to the main menu first makes each scene load from the same state; the joined Agent
    /// is returned.
    /// </summary>
    static Agent Player(string scene)
    {
        Game.ToMainMenu();
        Game.Load(scene);
        return Game.Join();
    }

    [Fact]
    public void StatsAddUpAreSavedAndLoadedAndAchievementsGoOutOnce()
    {
        Agent player = Player("tutorial");
        // Stats persist across tests, so the check compares against this baseline rather than
        // zero.
        int jumps = GameStats.Val(IkkStats.jumps);
        Loop.Until(() => player.RESOLVER.GROUNDED);
        Game.Press(0, "jump", 10);
        Loop.Until(() => player.RESOLVER.GROUNDED);
        Assert.Equal(jumps + 1, GameStats.Val(IkkStats.jumps));

        GameStats.SaveStats();
        Assert.Equal(jumps + 1, Platform.PlayerPrefs.GetInt("game_stats_" + IkkStats.jumps, 0));
        Platform.PlayerPrefs.Save();
        // This jump is never saved, so after reloading the save data the counter must read the
        // saved jumps + 1 again.
        Game.Press(0, "jump", 10);
        Loop.Until(() => player.RESOLVER.GROUNDED);
        G2PlatformManager.Instance.LoadSaveData();
        // Reloading completes asynchronously; reading before storage is idle could see stale
        // values.
        Loop.Until(() => !Platform.Storage.IsBusy);
        Assert.Equal(jumps + 1, GameStats.Val(IkkStats.jumps));

        // Unlocking twice must log the achievement exactly once.
        string log = Game.Log(() =>
        {
            Achievements.Unlock(Achievements.comboLevelNice);
            Achievements.Unlock(Achievements.comboLevelNice);
        });
        Assert.Single(log.Split('\n'), line => line.Contains("'comboLevelNice'"));
    }

    [Fact]
    public void ChangingProfileWarnsOfDataLossThenReturnsToTheTitle()
    {
        Player("tutorial");
        Loop.Frames(30);
        // The axis moves and selects follow the pause menu's layout; the last select confirms the
        // warning, and the intro wait has a limit of 900.
        string log = Game.Log(() =>
        {
            Game.Press(4, "pause");
            Loop.Frames(10);
            Game.Axis(4, "vert", -1, 2);
            Game.Press(4, "select");
            Loop.Frames(10);
            Game.Axis(4, "vert", 1, 2);
            Game.Axis(4, "vert", 1, 2);
            Game.Press(4, "select");
            Loop.Frames(20);
            Assert.Contains("changing user will lose your unsaved progress.", Game.Screen);
            Game.Press(4, "select");
            Loop.Until(() => Game.Scene == "IntroScreen", 900);
        });
        Assert.Contains("[Platfrom] User change data loss warning", log);
        Assert.Contains("[Platfrom] User change finished", log);
        Game.ToMainMenu();
    }

    [Fact]
    public void DisconnectedControllerPromptsUntilItIsBackOrDismissed()
    {
        ReInput.ConnectJoystick(0);
        Agent player = Player("tutorial");
        Game.Axis(0, "hori", 1, 5);
        ReInput.DisconnectJoystick(0);
        Loop.Frames(10);
        Assert.Contains("your controller was disconnected.", Game.Screen);
        Assert.True(GameSettings.IN_CONFIRMATION_MENU);

        // Reconnecting changes the prompt text but does not close it; only the select does.
        ReInput.ConnectJoystick(0);
        Loop.Frames(30);
        Assert.Contains("your controller is connected again.", Game.Screen);
        Game.Press(0, "select");
        Loop.Frames(5);
        Assert.False(GameSettings.IN_CONFIRMATION_MENU);

        // Dismissing through index 4 while still disconnected also closes the prompt; reconnecting
        // afterward restores the joystick for later tests.
        ReInput.DisconnectJoystick(0);
        Loop.Frames(30);
        Game.Press(4, "select");
        Loop.Frames(60);
        Assert.False(GameSettings.IN_CONFIRMATION_MENU);
        ReInput.ConnectJoystick(0);
        Loop.Frames(5);
    }

    [Fact]
    public void CursorHidesAfterFourSecondsOfMouseIdlenessWithAGamepad()
    {
        ReInput.ConnectJoystick(0);
        Game.ToMainMenu();
        Input.SetMousePosition(new Vector3(100, 100));
        Loop.Frames(2);
        Assert.True(Cursor.visible);
        Game.Axis(0, "hori", 0.5f, 2);
        // The cursor is still shown after 200 frames of mouse idleness, hidden after 60 more, and
        // shown again on any mouse move.
        Loop.Frames(200);
        Assert.True(Cursor.visible);
        Loop.Frames(60);
        Assert.False(Cursor.visible);
        Input.SetMousePosition(new Vector3(200, 100));
        Loop.Frames(2);
        Assert.True(Cursor.visible);
    }
}
