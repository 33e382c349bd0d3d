using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game the way Unity would: the strings go to the localization library, the scene
/// table is filled, the persistent root is loaded and woken in a boot frame, then the title screen.
/// </summary>
public static class World
{
    static bool booted;

    public static void Boot()
    {
        if (booted) return;
        booted = true;
        LocalizationManager.Sources.Add(new LanguageSourceData(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "strings.tsv"))));
        Scenes.Fill();
        SceneManager.LoadScene(Scenes.Boot);
        Engine.Step();
        Engine.Step();
        SceneManager.LoadScene("IntroScreen");
        Engine.Step();
    }

    /// <summary>
    /// Loads a scene through the game's own fade, keeping the players, as a level-load menu item
    /// does (a request the game ignores while it is loading is made again; one still waiting after
    /// ten seconds with no scene loaded, because the game keeps asking for a scene that is not
    /// here, loads at once through the game's Uhh.LoadLevel).
    /// A scene whose script is not in the code goes on to the next scene of the chain. Once the
    /// scene is loaded, a request the game still holds is dropped, so that it does not fire afterwards.
    /// </summary>
    public static void Load(string scene)
    {
        bool direct = false;
        while (!SceneManager.table.ContainsKey(scene))
        {
            string next = GameProgression.NextLevel();
            System.Console.WriteLine($"no scene '{scene}' here (its script is not in the code); going on to '{next}'");
            scene = next;
            direct = true;
        }
        bool loaded = false, anyLoaded = false;
        System.Action<Scene, LoadSceneMode> done = (s, m) => { loaded = s.name == scene; anyLoaded = true; DropPendingLoad(); };
        SceneManager.sceneLoaded += done;
        God.PrepareForSceneChange();
        if (direct) Uhh.LoadLevel(scene);
        for (int i = 0; i < 1800 && !loaded; i++)
        {
            if (!direct && !GameSettings.LOADINGLEVEL) GameSettings.LoadLevel(scene);
            if (i == 600 && !anyLoaded) Uhh.LoadLevel(scene);
            Engine.Step();
        }
        SceneManager.sceneLoaded -= done;
        Engine.Step();
    }

    static void DropPendingLoad() =>
        typeof(GameSettings).GetField("loadingLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Object.FindObjectOfType<GameSettings>(), false);

    /// <summary>
    /// The texts now on screen, top to bottom, one line a text; the shadows the game keeps under
    /// texts (in its fields named for them) are left out.
    /// </summary>
    public static string Screen()
    {
        var fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var shadows = Object.FindObjectsOfType<MonoBehaviour>()
            .SelectMany(m => m.GetType().GetFields(fields).Where(f => f.Name.ToLower().Contains("shadow")).Select(f => f.GetValue(m) as SkrivaObject))
            .ToHashSet();
        var shown = Object.FindObjectsOfType<SkrivaObject>()
            .Where(t => t.GUI != null && t.GUI.color.a > 0.05f && !string.IsNullOrWhiteSpace(t.TEXT) && OnScreen(t.transform.position) && !shadows.Contains(t))
            .OrderByDescending(t => t.transform.position.y).ThenBy(t => t.transform.position.x)
            .Select(t => "  " + t.TEXT.Replace("\n", " / "));
        return "screen:\n" + string.Join("\n", shown);
    }

    static bool OnScreen(Vector3 p) => p.x > -200 && p.x < UnityEngine.Screen.width + 200 && p.y > -200 && p.y < UnityEngine.Screen.height + 200;

    /// <summary>One status line: scene, each player, combo and score, enemies, the mouse cursor.</summary>
    public static string Status()
    {
        var line = new StringBuilder($"scene {SceneManager.GetActiveScene().name} | frame {Time.frameCount}");
        foreach (Agent a in God.IKKS)
        {
            if (!a) continue;
            Ikk ikk = a.IKK;
            string gear = (ikk.HEAD ? ikk.HEAD.headType.ToString() : "-") + "/" + (ikk.GUN ? ikk.GUN.gunType.ToString() : "-") + "/" + (ikk.BACKPACK ? "backpack" : "-");
            line.Append($" | player {ikk.controlid} at {a.POS} hp {(ikk.HEAD ? ikk.HEAD.HP : 0)} coins {(ikk.BACKPACK ? ikk.BACKPACK.COINS : 0)} gear {gear}{(ikk.dead ? " dead" : "")}");
        }
        line.Append($" | combo {God.COMBO.CUR_LEVEL} score {God.COMBO.score} | enemies {God.ENEMIES.Count(e => e && !e.DEAD)} | cursor {(Cursor.visible ? "shown" : "hidden")}");
        return line.ToString();
    }
}
