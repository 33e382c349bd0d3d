using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game as the host starts it, shared by every test; typed input the way the host feeds it.
/// </summary>
static class Game
{
    static Game()
    {
        _ = Loop.SaveRoot;
        World.Boot();
    }

    public static void Start() { }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static void Press(int player, string action, int frames = 1)
    {
        Player p = ReInput.players.GetPlayer(player);
        p.SetButton(action, true);
        Loop.Frames(frames);
        p.SetButton(action, false);
        Loop.Frames(1);
    }

    public static void Axis(int player, string axis, float value, int frames = 1)
    {
        Player p = ReInput.players.GetPlayer(player);
        p.SetAxis(axis, value);
        Loop.Frames(frames);
        p.SetAxis(axis, 0);
        Loop.Frames(1);
    }

    public static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Loop.Frames(1);
        Input.SetKey(key, false);
        Loop.Frames(1);
    }

    /// <summary>Every menu closed and back on its first item, so each test starts alike.</summary>
    public static void CloseMenus()
    {
        foreach (DittoMenuBrain menu in UnityEngine.Object.FindObjectsOfType<DittoMenuBrain>())
        {
            menu.HideMenu();
            menu.ResetSelection();
        }
        if (GameSettings.IN_CONFIRMATION_MENU) ConfirmationMenu.Hide();
        Loop.Frames(2);
    }

    /// <summary>Loads a scene the way the host's load command does and waits until it runs.</summary>
    public static void Load(string scene)
    {
        CloseMenus();
        World.Load(scene);
        Assert.Equal(scene, Scene);
    }

    public static string Screen => World.Screen();

    /// <summary>The main menu: from the title screen by its two presses, otherwise by loading it.</summary>
    public static void ToMainMenu()
    {
        if (Scene == "IntroScreen")
        {
            Press(0, "jump");
            Press(0, "jump");
            Loop.Until(() => Scene == "MainMenu");
        }
        else Load("MainMenu");
        Loop.Frames(60);
    }

    /// <summary>Everything the game logs while the action runs.</summary>
    public static string Log(Action action)
    {
        TextWriter old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    /// <summary>
    /// Runs the start command as a player would: a fresh process with its own save folder, the
    /// typed commands on standard input; returns what it printed.
    /// </summary>
    public static string Host(string saveFolder, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "DrariRel.Host.dll"), "--data", saveFolder })
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        using Process host = Process.Start(start);
        host.StandardInput.Write(string.Join("\n", commands) + "\n");
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    /// <summary>Jumps at the snake until it has the player in its mouth, then shuts it with a jump.</summary>
    public static void Feed(Agent player, SnakeHead snake)
    {
        Agent head = snake.GetComponent<Agent>();
        Player pad = ReInput.players.GetPlayer(player.IKK.controlid);
        for (int i = 0; i < 20 && !player.SNAKEFOOD; i++)
        {
            pad.SetAxis("hori", Mathf.Clamp(head.POS.x - player.POS.x, -1, 1));
            Press(player.IKK.controlid, "jump", 12);
            Loop.Frames(10);
        }
        pad.SetAxis("hori", 0);
        Press(player.IKK.controlid, "jump", 5);
    }

    /// <summary>Joins player 0 in a level with an entrance and waits until it is out.</summary>
    public static Agent Join(int player = 0)
    {
        Press(player, "jump");
        Loop.Until(() => God.IKKS.Any(a => a.IKK.controlid == player && !a.SNAKEFOOD), 600,
            () => $"{Scene} gameover {GameSettings.GAMEOVER} loading {GameSettings.LOADINGLEVEL} paused {GameSettings.PAUSED} players {string.Join(",", God.IKKS.Select(a => a.IKK.controlid + (a.SNAKEFOOD ? " food" : "") + (a.IKK.dead ? " dead" : "")))}");
        return God.IKKS.First(a => a.IKK.controlid == player);
    }
}
