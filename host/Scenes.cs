using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// The scene table: each scene name the game loads maps to the game's own scripts for it, plus
/// the camera and intro overlay every scene has.
/// </summary>
static partial class Scenes
{
    public const string Boot = "Boot";

    public static void Fill()
    {
        Add(Boot, () => Root.Make());
        Add("IntroScreen", IntroScreen);
        Add("MainMenu", MainMenu);
        Add("tutorial", () => Generated<CorridorLevel>(p => { }));
        Add("SteamDemoLevel", SteamDemo);
        Add("caves", () => Generated<CaveLevel>(Caves));
        Add("robotlands", () => Generated<RobotLevel>(Robotlands));
        Add("gutsland", () => Generated<GutsLevel>(Gutsland));
        Add("waterworld", () => Generated<WaterWorldGen>(Waterworld));
        Add("cavesboss", CavesBoss);
        Add("robotlandsboss", RobotlandsBoss);
        Add("gutslandboss", GutslandBoss);
        Add("waterworldboss", WaterworldBoss);
        foreach (string world in new[] { "caves", "robotlands", "gutsland", "waterworld" })
            Add(world + "ExtraLevel", () => ExtraLevel(world));
        Add("deathslair", DeathsLair);
        Add("MiniLevelSelect", LevelSelect);
        Add("coinTunnel", CoinTunnel);
        Add("miniShop", Shop);
        Add("friendLevel", FriendLevel);
        Add("deathbosscorridor", DeathBossCorridor);
        Add("deathboss2", FinalBoss);
        Add("endclimb", EndClimb);
        Add("credits", Credits);
        Add("partyZone", PartyZone);
        Add("arena", Arena);
    }

    /// <summary>
    /// A generated level: its script with the tile and dressing prefabs, the populator with the
    /// world's enemies, and the entrance and exit snake it moves into place; set fills in what
    /// else the script asks for.
    /// </summary>
    static void Generated<T>(System.Action<WorldPopulator> enemies, System.Action<T> set = null) where T : LegoAssembler
    {
        WorldPopulator populator = Obj("populator").AddComponent<WorldPopulator>();
        populator.levelStart = Entrance(Vector2.zero).gameObject;
        populator.levelEnd = Exit(Vector2.right * 20).gameObject;
        enemies(populator);
        Obj("level").Add<T>(l =>
        {
            l.solidBlock = Levels.Solid;
            l.breakableBlock = Levels.Breakable;
            l.platform = Levels.Platform;
            l.blueberry = Levels.Blueberry;
            l.groundDressing.Add(Levels.Dressing);
            l.roofDressing.Add(Levels.Dressing);
            if (l is WaterWorldGen w) WaterworldLevel(w);
            set?.Invoke(l);
        });
    }

    /// <summary>The level entrance that brings the players in.</summary>
    public static Butthole Entrance(Vector2 pos)
    {
        GameObject go = Obj("entrance");
        go.transform.position = pos;
        go.Sprite();
        go.AddComponent<Anim>();
        go.AddComponent<Agent>();
        return go.AddComponent<Butthole>();
    }

    /// <summary>The exit snake that swallows the players and loads the next level.</summary>
    public static SnakeHead Exit(Vector2 pos)
    {
        GameObject go = Obj("exit snake");
        go.transform.position = pos;
        return SnakeOn(go);
    }

    /// <summary>The exit snake's parts, on a scene object or a prefab.</summary>
    public static SnakeHead SnakeOn(GameObject go)
    {
        SpriteChild(go.transform, "sprite");
        go.Add<Anim>(a => a.idleframes = 7);
        go.AddComponent<Agent>();
        go.AddComponent<WaddleMovement>();
        go.AddComponent<SnakeBody>();
        go.AddComponent<TileLight>();
        return go.AddComponent<SnakeHead>();
    }

    static void Add(string name, Action contents)
    {
        SceneManager.table[name] = () =>
        {
            Camera();
            contents();
        };
    }

    static void Camera()
    {
        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.Add<Camera>(c => c.orthographicSize = 10);
        cam.Add<CameraBrain>(b => b.listener = Obj("listener", cam.transform));
        Obj("intro overlay").Add<IntroOverlay>(o => o.square = Blank);
    }

    /// <summary>A text placed in the scene, the way the editor puts one on the canvas.</summary>
    static SkrivaObject Text(string name, string text, Vector2 screenPos)
    {
        GameObject go = Obj(name);
        go.transform.position = screenPos;
        go.Add<TextMeshProUGUI>(t => { t.text = text; t.fontSize = 48; t.alignment = TextAlignmentOptions.Center; });
        return go.AddComponent<SkrivaObject>();
    }

    static Agent Marker(string name, Vector2 pos)
    {
        GameObject go = Obj(name);
        go.transform.position = pos;
        go.Sprite();
        go.AddComponent<Anim>();
        return go.AddComponent<Agent>();
    }

    static void IntroScreen()
    {
        Obj("logo screen").Add<StartLogoScreen>(s => s.inputPromptCaller = Marker("prompt position", Vector2.down * 6));
    }

    static void MainMenu()
    {
        SkrivaObject flavour = Text("flavour text", "", new Vector2(960, 300));
        flavour.gameObject.AddComponent<Localize>();
        Obj("main menu").Add<MainMenuScript>(m =>
        {
            m.inputPosition = Marker("input position", Vector2.down * 8);
            m.pressJumpText = Text("press jump", "", new Vector2(960, 200));
            m.flavourtext = flavour;
        });
    }
}
