/*
 * Boots the game before each test and drives it with scripted presses, axis pushes and frame
 * steps, then checks scene names, on-screen text, logs and static game settings. xUnit builds a
 * new instance of the class for every test, so Game.Start runs before each one, and most tests
 * then go to the main menu before acting. GameSettings and CurrentLevel values are static and
 * carry from one test into the next. One test runs the game twice through Game.Host on the same
 * home folder to check that unlocks saved by the first run are read by the second.
 */
using System;
using System.IO;
using System.Linq;
using DrariRel;
using UnityEngine;
using Xunit;

/// <summary>Boot, title screen, main menu, scene changes, dialogs (J1, J2, J3, J8, J9).</summary>
public class BootTests
{
    public BootTests() { Game.Start(); }

    [Fact]
    public void SecondStartFindsWhatTheFirstSaved()
    {
        // A new folder name on every run means the first Host finds no prefs file from an earlier
        // run.
        string home = Path.Combine(Loop.SaveRoot, "home-" + Guid.NewGuid().ToString("N"));
        // Pause menu -> developer -> unlock all gear, which saves the unlocks.
        string first = Game.Host(home, "press 0 jump", "press 0 jump", "wait 200", "press 4 pause", "wait 5", "axis 4 vert -1 2", "axis 4 vert -1 2", "axis 4 vert -1 2", "axis 4 vert -1 2",
            "press 4 select", "wait 5", "axis 4 vert -1 2", "axis 4 vert -1 2", "axis 4 vert -1 2", "press 4 select", "wait 30", "quit");
        // The first run must find storage and load only the starting gear, one head and one gun,
        // before the developer unlock; "unlocked shotgun" shows the unlock ran and saved.
        Assert.Contains("[Storage] Available: True", first);
        Assert.Contains("Loaded Unlocked Progression (Heads: 1, Guns: 1)", first);
        Assert.Contains("unlocked shotgun", first);
        Assert.True(File.Exists(Path.Combine(home, Platform.PlayerPrefs.FileName)));

        // The second run on the same folder only waits and quits, so 14 heads and 9 guns can come
        // only from the file the first run wrote.
        string second = Game.Host(home, "wait 5", "quit");
        Assert.Contains("Loaded Unlocked Progression (Heads: 14, Guns: 9)", second);
    }

    [Fact]
    public void TitleScreenShowsLogoThenSignsInAndLoadsMainMenu()
    {
        Game.ToMainMenu();
        Game.Load("IntroScreen");
        Loop.Frames(200);
        Assert.Contains("part two", Game.Screen);
        // Jump alone keeps the scene at IntroScreen; only select leads on to MainMenu, and the log
        // must show that load.
        Game.Press(0, "jump");
        Assert.Equal("IntroScreen", Game.Scene);
        string log = Game.Log(() =>
        {
            Game.Press(0, "select");
            Loop.Until(() => Game.Scene == "MainMenu");
        });
        Assert.Contains("loading MainMenu", log);
    }

    [Fact]
    public void MainMenuStartsTheTutorialThenTheLairOnceItIsDone()
    {
        Game.ToMainMenu();
        Loop.Frames(480);
        Assert.Contains(TextBank.Get("press_x"), Game.Screen);
        // With the tutorial not done, jump loads the tutorial and queues three tutorial levels
        // before deathslair.
        GameSettings.TUTORIAL_COMPLETED = false;
        Game.Press(0, "jump");
        Loop.Until(() => Game.Scene == "tutorial");
        Assert.Equal(new[] { "tutorial", "tutorial", "tutorial", "deathslair" }, UnityEngine.Object.FindObjectOfType<GameProgression>().nextLevels);

        Game.ToMainMenu();
        GameSettings.TUTORIAL_COMPLETED = true;
        Game.Press(0, "jump");
        Loop.Until(() => Game.Scene == "deathslair");
        // Because the flag is static, this final value is what later tests start with.
        GameSettings.TUTORIAL_COMPLETED = false;
    }

    [Fact]
    public void LevelLoadFadesAndFirstRequestWins()
    {
        Game.ToMainMenu();
        // Read before the loads so the step can be checked: from 2 it becomes 3, and from 5 it
        // stays 5 because of the cap.
        int difficulty = CurrentLevel.DIFFICULTY;
        GameSettings.LoadLevel("IntroScreen");
        // This request arrives while the first is pending; ending in IntroScreen shows that it was
        // dropped.
        GameSettings.LoadLevel("tutorial");
        Loop.Frames(2);
        // Two frames on, the scene hasn't changed and the outro isn't over, so the load waits for
        // the fade to finish.
        Assert.Equal("MainMenu", Game.Scene);
        Assert.False(IntroOverlay.OUTROOVER);
        Loop.Until(() => Game.Scene == "IntroScreen");
        Assert.Equal(Mathf.Min(difficulty + 1, 5), CurrentLevel.DIFFICULTY);
    }

    [Fact]
    public void PlatformMessagesShowAsDialogsThatPauseAndAnswer()
    {
        Game.ToMainMenu();
        bool? answer = null;
        // Both messages are queued at once, and the yes/no one is shown first.
        Platform.SystemMessenger.ShowMessageYesNo("keep going?", "yes", "no", () => answer = true, () => answer = false);
        bool ok = false;
        Platform.SystemMessenger.ShowMessageOk("all done", "ok", () => ok = true);
        Loop.Frames(3);
        // While a dialog is up, the game is in the confirmation menu with time stopped.
        Assert.True(GameSettings.IN_CONFIRMATION_MENU);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("keep going?", Game.Screen);
        Loop.Frames(15);
        // A push to the right moves the choice to the second button, so select runs the no
        // callback and answer becomes false.
        Game.Axis(0, "hori", 1, 2);
        Game.Press(0, "select");
        Assert.False(answer);

        Loop.Frames(20);
        // The ok message appears after the yes/no one has been answered.
        Assert.Contains("all done", Game.Screen);
        Game.Press(0, "select");
        Assert.True(ok);
        Loop.Frames(2);
        // Once the last dialog closes, the flag clears and timeScale returns to 1.
        Assert.False(GameSettings.IN_CONFIRMATION_MENU);
        Assert.Equal(1, Time.timeScale);
    }
}
