/*
 * Builds the object the first scene keeps, named "God", and returns it to the "Boot" entry of the
 * scene table. Make puts the settings and managers on it with their inspector values, then hangs
 * the combo meter and the menus under its transform. Menus creates the three DittoMenuBrain
 * objects first, so that later menu items can point at them through menuToOpen. G2Menu is given a
 * handle to each options and developer item. Tester fills the developer achievements menu by
 * writing its fields by name.
 */
using System.Collections.Generic;
using DrariRel;
using TMPro;
using UnityEngine;
using static Build;

/// <summary>
/// The persistent objects the first scene holds: settings, God and its level, the managers, the
/// platform, the dialogs, the combo meter and the menus, with their inspector values.
/// </summary>
static class Root
{
    public static GameObject Make()
    {
        GameObject root = Obj("God");
        root.AddComponent<GameSettings>();
        root.Add<God>(g =>
        {
            // Each mask is the single bit for one layer index: a layer index n gives 1 << n, so an
            // index of 3 would give the mask 8.
            g.solidmask = 1 << Layers.Solid;
            g.platformmask = 1 << Layers.Platform;
            g.agentmask = 1 << Layers.Agent;
            g.watermask = 1 << Layers.Water;
            g.lightable = 1 << Layers.Lightable;
        });
        // The chained assignment gives the default platform and the double-jump platform the same
        // Blank value.
        root.Add<CurrentLevel>(c => c.defaultPlatform = c.doubleJumpPlatform = Blank);
        root.Add<ColorScheme>(c =>
        {
            // The list holds five colours, stored in the order written.
            c.playerColors = new List<Color> { Color.white, new Color(1, 0.5f, 0.5f), new Color(0.5f, 1, 0.5f), new Color(0.5f, 0.7f, 1), new Color(1, 1, 0.5f) };
            c.backgroundColor = new Color(0.1f, 0.1f, 0.12f);
        });
        root.AddComponent<MusicBrain>();
        root.Add<ParticleBrain>(p => p.prefabs = Prefabs.Particles());
        root.Add<Skriva>(s =>
        {
            // The Canvas object is parented under the root, so it is placed with it rather than at
            // the scene top level.
            s.canvas = Obj("Canvas", root.transform).AddComponent<Canvas>();
            s.textPrefab = Prefabs.Text();
        });
        root.Add<PlayerDeathBrain>(p => p.coinCollector = Prefabs.CoinCollector(root.transform));
        root.Add<Spawner>(Prefabs.FillSpawner);
        // These strings must match keys that Scenes.Fill registers ("caves", "robotlands",
        // "gutsland", "waterworld"), since they name scenes in that table.
        root.Add<GameProgression>(g => g.availableWorlds = new List<string> { "caves", "robotlands", "gutsland", "waterworld" });
        root.AddComponent<G2PlatformManager>();
        root.AddComponent<G2PlatformSystemMessenger>();
        root.Add<InputPrompt>(p =>
        {
            p.jumpPrefab = Prefabs.InputButton("jump");
            p.dashPrefab = Prefabs.InputButton("dash");
            p.shootPrefab = Prefabs.InputButton("shoot");
            p.jugglePrefab = Prefabs.InputButton("drop");
            // The button is placed 2 units above its anchor and the text 3 units above, so the
            // text sits one unit over the button.
            p.buttonDisplayOffset = Vector2.up * 2;
            p.textDisplayOffset = Vector2.up * 3;
        });
        root.AddComponent<ConfirmationMenu>();
        root.AddComponent<DeathScreen>();
        root.AddComponent<ScoreSaver>();
        root.AddComponent<GameStats>();
        root.AddComponent<Achievements>();
        root.AddComponent<DebugControls>();
        Combo(root.transform);
        Menus(root.transform);
        return root;
    }

    /// <summary>The combo meter: bar, exp points, score skull, under God.</summary>
    static void Combo(Transform root)
    {
        GameObject combo = Obj("combo", root);
        combo.AddComponent<ComboBrain>();
        ComboTimerGUI gui = combo.AddComponent<ComboTimerGUI>();
        gui.comboBar = Obj("combo bar", combo.transform).Add<ProgressBar>(b => b.background = SpriteChild(b.transform, "background"));
        gui.comboExp = Obj("combo exp", combo.transform, Vector2.down).AddComponent<GUIComboExp>();
        // Five points go under the exp object: point i sits i units to the right, so they run from
        // x = 0 to x = 4.
        for (int i = 0; i < 5; i++)
        {
            GameObject point = Obj("point " + i, gui.comboExp.transform, Vector2.right * i);
            point.Add<ComboExpPoint>(p =>
            {
                p.skull = SpriteChild(point.transform, "skull");
                p.background = SpriteChild(point.transform, "background");
                p.inactiveSprite = Blank;
            });
        }
        // The text anchor sits one unit above the meter, and the score skull two units to its
        // left.
        gui.textpos = Obj("text pos", combo.transform, Vector2.up).transform;
        GameObject skull = Obj("score skull", combo.transform, Vector2.left * 2);
        SpriteChild(skull.transform, "sprite");
        skull.AddComponent<Anim>();
        skull.AddComponent<ColorBrain>();
        gui.scoreHolder = skull.Add<ScoreHolderSkull>(s =>
        {
            s.leftEye = Prefabs.Part(skull.transform, "left eye");
            s.rightEye = Prefabs.Part(skull.transform, "right eye");
            s.nostrilLeft = SpriteChild(skull.transform, "left nostril");
            s.nostrilRight = SpriteChild(skull.transform, "right nostril");
        });
    }

    /// <summary>
    /// The pause menu and its submenus, with the items G2Menu and the menu brains expect.
    /// </summary>
    static void Menus(Transform root)
    {
        GameObject menus = Obj("menus", root);
        GameObject pause = Obj("pause", menus.transform);
        GameObject options = Obj("options", menus.transform);
        GameObject dev = Obj("developer", menus.transform);
        DittoMenuBrain pauseBrain = pause.AddComponent<DittoMenuBrain>();
        // Only the pause brain keeps its default mainMenu value; the options and developer brains
        // set it to false.
        DittoMenuBrain optionsBrain = options.Add<DittoMenuBrain>(b => b.mainMenu = false);
        DittoMenuBrain devBrain = dev.Add<DittoMenuBrain>(b => b.mainMenu = false);

        Item(pause, "resume", DittoMenuItem.ButtonType.resume);
        // Item returns the new component, so fields such as menuToOpen can be set on it straight
        // away. The options brain already exists because every brain is created before any item.
        Item(pause, "options", DittoMenuItem.ButtonType.openMenu).menuToOpen = optionsBrain;
        Item(pause, "restart_level", DittoMenuItem.ButtonType.reloadLevel);
        // The deathslair item loads the level named by its instruction. Both this item and quit
        // are marked progressKiller.
        Item(pause, "deathslair", DittoMenuItem.ButtonType.loadLevel, instruction: "deathslair").progressKiller = true;
        DittoMenuItem devItem = Item(pause, "developer", DittoMenuItem.ButtonType.openMenu);
        devItem.menuToOpen = devBrain;
        // The developer entry requires the DevelopmentBuild feature.
        devItem.requiredFeatures = FeatureMask.DevelopmentBuild;
        Item(pause, "quit", DittoMenuItem.ButtonType.quitgame).progressKiller = true;

        // The G2Menu component sits on the options object, but its Item calls add items to both
        // options and dev. Each item is added to its menu in the order it is written.
        options.Add<G2Menu>(m =>
        {
            m.optionsBrain = optionsBrain;
            m.devBrain = devBrain;
            m.arrowPrefab = Prefab("arrow");
            m.gameInfoText = GameInfo(root);
            m.friendlyFire = Item(options, "friendly_fire");
            m.mouseAiming = Item(options, "mouse_aiming");
            m.showhud = Item(options, "display_hud");
            m.showtext = Item(options, "show_text");
            m.showtime = Item(options, "show_time");
            m.musicvolume = Item(options, "music");
            m.soundvolume = Item(options, "sound");
            m.fontsize = Item(options, "text_size");
            m.shootButtonFlip = Item(options, "flip_shoot_button");
            m.language = Item(options, "language");
            m.changeProfile = Item(options, "change_profile");
            m.debugging = Item(dev, "debugging");
            m.disableTileGraphics = Item(dev, "tile graphics");
            m.playerCantDie = Item(dev, "players invincible");
            // With translated set to false, the title string is used as the item's title and
            // getTranslatedTitle stays off.
            m.unlockGear = Item(dev, "unlock all gear", translated: false);
            m.lockGear = Item(dev, "lock all gear", translated: false);
            m.physics120hz = Item(dev, "120Hz", translated: false);
            m.physics90hz = Item(dev, "90Hz", translated: false);
            m.physics75hz = Item(dev, "75Hz", translated: false);
            m.physics60hz = Item(dev, "60Hz", translated: false);
            m.physics50hz = Item(dev, "50Hz", translated: false);
            m.physics45hz = Item(dev, "45Hz", translated: false);
            m.physics30hz = Item(dev, "30Hz", translated: false);
        });
        // This is added after every options item made inside G2Menu, so "back" is the last item on
        // the options menu, and it reopens the pause brain.
        Item(options, "back", DittoMenuItem.ButtonType.openMenu).menuToOpen = pauseBrain;
        pause.AddComponent<G2MenuSounds>();
        // The tester goes on the developer menu, and pauseBrain becomes its parent menu.
        Tester(dev, pauseBrain);
    }

    /// <summary>
    /// The achievement and stat tester: one group with every achievement, and the highscore stat.
    /// </summary>
    static void Tester(GameObject dev, DittoMenuBrain back)
    {
        DevAchievementsMenu tester = dev.AddComponent<DevAchievementsMenu>();
        var group = new DevAchievementsMenu.AchievementGroupMenu
        {
            name = "all",
            achievements = new List<string>
            {
                Achievements.beatCaveBoss, Achievements.beatRobotBoss, Achievements.beatWaterBoss, Achievements.beatGutsBoss,
                Achievements.beatFinalBoss, Achievements.beatBossNoHead, Achievements.beatGameNoHead, Achievements.beatGameNoGun,
                Achievements.beatGameNoBackpack, Achievements.hundredChickenLegs, Achievements.friendPickedYouUp,
                Achievements.comboLevelLow, Achievements.comboLevelMid, Achievements.comboLevelHigh,
                Achievements.comboLevelHigher, Achievements.comboLevelInsane, Achievements.comboLevelNice,
            },
        };
        // The highscore stat offers three values: 100, 1000 and 10000.
        var stat = new DevAchievementsMenu.StatInfo { name = "highscore", values = new List<int> { 100, 1000, 10000 } };
        // These fields are set by passing their names as strings, so the strings must stay equal
        // to DevAchievementsMenu's field names.
        Inspector.Set(tester, "parentMenu", back);
        Inspector.Set(tester, "groups", new List<DevAchievementsMenu.AchievementGroupMenu> { group });
        Inspector.Set(tester, "stats", new List<DevAchievementsMenu.StatInfo> { stat });
    }

    /// <summary>
    /// With the defaults, an item has type other, an empty instruction and a translated title. Only
    /// the pause-menu buttons pass a type, and only deathslair passes an instruction.
    /// </summary>
    static DittoMenuItem Item(GameObject menu, string title, DittoMenuItem.ButtonType type = DittoMenuItem.ButtonType.other,
        string instruction = "", bool translated = true)
    {
        return menu.Add<DittoMenuItem>(i =>
        {
            i.title = title;
            i.buttonType = type;
            i.instruction = instruction;
            i.getTranslatedTitle = translated;
        });
    }

    /// <summary>
    /// This builds the text object under the root that G2Menu gets as gameInfoText. It carries a
    /// TextMeshProUGUI, a SkrivaObject and a GameInfoText.
    /// </summary>
    static GameObject GameInfo(Transform root)
    {
        GameObject info = Obj("game info", root);
        info.AddComponent<TextMeshProUGUI>();
        info.AddComponent<SkrivaObject>();
        info.AddComponent<GameInfoText>();
        return info;
    }
}
