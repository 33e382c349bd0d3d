/*
 * Drives the game from a script on standard input. Main boots the World, then splits each line on
 * spaces and hands it to Run, which sets input through Rewired or Input, steps frames with
 * Engine.Step, loads scenes or prints state. Input commands hold their value for a number of
 * frames, release it, then step one more frame. quit, set by the quit command or
 * Application.quitting, stops both the read loop and any frame run in progress.
 */
using System;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: boots the game, then steps frames and reads typed commands from standard input,
/// one per line; end of input quits. See README.md for the commands.
/// </summary>
static class Program
{
    static bool quit;

    static void Main(string[] args)
    {
        // "--data <path>" must be the only two arguments; any other argument list leaves the data
        // path unchanged.
        if (args.Length == 2 && args[0] == "--data") Application.persistentDataPath = args[1];
        Application.quitting += () => quit = true;
        World.Boot();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Only format, index and argument errors are reported; the line is echoed with "? "
            // and reading goes on. For example, "press 0" has no action and fails on a[2].
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? " + line + " (" + e.Message + ")");
            }
        }
    }

    /// <summary>
    /// A missing count falls back, so "wait" steps 1 frame while "wait 30" steps 30.
    /// </summary>
    static int Int(string[] a, int i, int fallback) => a.Length > i ? int.Parse(a[i]) : fallback;
    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every locale.
    /// </summary>
    static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Player Pad(string id) => ReInput.players.GetPlayer(int.Parse(id)) ?? throw new ArgumentException("no player " + id);

    static void Frames(int n)
    {
        for (int i = 0; i < n && !quit; i++)
            Engine.Step();
    }

    static void Run(string[] a)
    {
        // Blank lines and lines starting with "#" are skipped.
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        switch (a[0])
        {
            case "press":
                Player p = Pad(a[1]);
                p.SetButton(a[2], true);
                // "press 0 <action> 3" holds the button for 3 frames, then releases it and steps 1
                // more, 4 frames in all.
                Frames(Int(a, 3, 1));
                p.SetButton(a[2], false);
                Frames(1);
                break;
            case "axis":
                Player q = Pad(a[1]);
                q.SetAxis(a[2], Float(a[3]));
                Frames(Int(a, 4, 1));
                q.SetAxis(a[2], 0);
                Frames(1);
                break;
            case "key":
                // The key name is parsed case-insensitively against KeyCode.
                KeyCode key = Enum.Parse<KeyCode>(a[1], true);
                Input.SetKey(key, true);
                Frames(Int(a, 2, 1));
                Input.SetKey(key, false);
                Frames(1);
                break;
            case "mouse":
                Input.SetMousePosition(new Vector3(Float(a[1]), Float(a[2])));
                Frames(1);
                break;
            case "connect":
                ReInput.ConnectJoystick(int.Parse(a[1]));
                Frames(1);
                break;
            case "disconnect":
                ReInput.DisconnectJoystick(int.Parse(a[1]));
                Frames(1);
                break;
            case "wait":
                Frames(Int(a, 1, 1));
                break;
            case "load":
                // Loading steps no frames; a following wait or input command advances the loaded
                // scene.
                World.Load(a[1]);
                break;
            case "status":
                Console.WriteLine(World.Status());
                break;
            case "screen":
                Console.WriteLine(World.Screen());
                break;
            case "quit":
                quit = true;
                break;
            default:
                Console.WriteLine("? " + string.Join(' ', a));
                break;
        }
    }
}
