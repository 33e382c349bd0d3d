/*
 * Builds the template objects that game components point at: particles, text, input prompts, the
 * coin collector and, through FillSpawner, every template field set on the Spawner. Each maker
 * creates an object with Prefab or Bodies.Agent, adds the game's components, and fills their
 * fields inside an Add lambda, often with sprite children or Parts. Part is a child carrying a
 * sprite, a ColorBrain and an Anim, and the hub scenes use it too. Each call of these methods
 * builds new objects; none are cached here.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static Build;

/// <summary>
/// The prefab templates that inspector fields reference, made from the game's own components
/// with blank sprites.
/// </summary>
static partial class Prefabs
{
    public static List<Particle> Particles()
    {
        var list = new List<Particle>();
        // Builds 23 particle templates, returned in index order 0 to 22. Each has only the Blank
        // sprite and shrinkSpeed 2.5.
        for (int i = 0; i < 23; i++)
        {
            GameObject p = Prefab("particle " + i);
            p.Sprite();
            list.Add(p.Add<Particle>(x => { x.sprites = new List<Sprite> { Blank }; x.shrinkSpeed = 2.5f; }));
        }
        return list;
    }

    public static GameObject Text()
    {
        GameObject text = Prefab("text");
        // Pairs a TextMeshProUGUI at size 36 with a SkrivaObject on the same object.
        text.Add<TextMeshProUGUI>(t => t.fontSize = 36);
        text.AddComponent<SkrivaObject>();
        return text;
    }

    /// <summary>A prompt button: face, shadow and the action it shows.</summary>
    public static GameObject InputButton(string action)
    {
        GameObject button = Prefab(action + " button");
        button.Sprite();
        button.AddComponent<ColorBrain>();
        button.Add<InputButton>(b =>
        {
            b.buttonFace = SpriteChild(button.transform, "face");
            b.shadow = SpriteChild(button.transform, "shadow");
            // The same string is both the displayed name and the Rewired action name, so a prompt
            // always shows the action it reads.
            b.buttonName = action;
            b.rewiredAction = action;
        });
        return button;
    }

    /// <summary>The death-continue coin collector, kept with the persistent root.</summary>
    public static CoinCollector CoinCollector(Transform root)
    {
        GameObject go = Obj("coin collector", root);
        // The collector is parented to the given root and parked at God.NOWHERE. Its progress bar
        // sits 2 units below, and its two eyes are Parts at x = -0.5 and 0.5.
        go.transform.position = God.NOWHERE;
        SpriteChild(go.transform, "sprite");
        go.AddComponent<Anim>();
        go.AddComponent<ColorBrain>();
        go.AddComponent<Agent>();
        Obj("bar", go.transform, Vector2.down * 2).Add<ProgressBar>(b => b.background = SpriteChild(b.transform, "background"));
        // Add hands back the component it added, so the caller gets the CoinCollector itself.
        return go.Add<CoinCollector>(c =>
        {
            for (int i = 0; i < 2; i++)
                c.eyes.Add(Part(go.transform, "eye " + i, new Vector2(i - 0.5f, 0.5f)));
        });
    }

    public static void FillSpawner(Spawner s)
    {
        // Every call builds a fresh set of templates for this Spawner. Gear.FillLists runs last,
        // after the single templates are assigned.
        s.ikk = Player();
        s.standardGun = Gear.Gun<Rifle>("rifle", Gun.GunType.rifle);
        s.standardHead = Gear.Head("skull", Head.HeadType.skull);
        s.backpack = Gear.Backpack();
        s.coinPrefab = Coin("coin", false);
        s.comboCoinPrefab = Coin("combo coin", true);
        s.ammoPrefab = Pickup<Ammo>("ammo");
        s.heartPrefab = Heart();
        s.keyGhost = KeyGhost();
        s.ikkGuiPrefab = PlayerGui();
        s.explosion = Gear.Shooter<Explosion>("explosion shooter");
        Gear.FillLists(s);
    }

    /// <summary>The player: body, walker physics, stats, hitbox and tail.</summary>
    static GameObject Player()
    {
        GameObject go = Bodies.Agent("ikk", 1, 7);
        // getsCollectibles is set here, which separates the player from other Bodies.Agent
        // objects. The four gear arrows are stored in the order head, backpack, gun, special.
        go.GetComponent<Agent>().getsCollectibles = true;
        go.Resolver<ResolverWalker>(new Vector2(0.5f, 0.5f));
        go.AddComponent<IkkStats>();
        go.Add<Ikk>(i => i.gearArrows = new[] { Part(go.transform, "head arrow"), Part(go.transform, "backpack arrow"), Part(go.transform, "gun arrow"), Part(go.transform, "special arrow") });
        go.Hitbox(Vector2.one);
        GameObject tail = Obj("tail", go.transform);
        tail.AddComponent<LineRenderer>();
        tail.AddComponent<WormTail>();
        return go;
    }

    /// <summary>
    /// Shared by ammo and coins: an agent with a small (0.25, 0.25) resolver and the Collectable
    /// type T.
    /// </summary>
    static GameObject Pickup<T>(string name) where T : Collectable
    {
        GameObject go = Bodies.Agent(name);
        go.Resolver<Resolver>(new Vector2(0.25f, 0.25f));
        go.AddComponent<T>();
        return go;
    }

    static GameObject Coin(string name, bool combo)
    {
        GameObject go = Pickup<Coin>(name);
        // Both coin templates come from one maker; only comboCoin tells them apart.
        go.GetComponent<Coin>().comboCoin = combo;
        return go;
    }

    static GameObject Heart()
    {
        // The heart starts as a health upgrade, is renamed "heart", and gets a Heart component
        // added.
        GameObject go = Gear.Upgrade<HealthUpgrade>("health upgrade", Upgrade.UpgradeType.hpIncrease);
        go.name = "heart";
        go.AddComponent<Heart>();
        return go;
    }

    static GameObject KeyGhost()
    {
        GameObject go = Bodies.Agent("key ghost");
        go.Resolver<Resolver>(new Vector2(0.5f, 0.5f), r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
        go.Hitbox(Vector2.one, h => h.harmless = true);
        go.Add<KeyGhost>(k =>
        {
            // The circle collider is added inside the lambda, so it sits on the key ghost itself
            // and is stored in circ.
            k.circ = go.AddComponent<CircleCollider2D>();
            k.shine = Part(go.transform, "shine");
            k.shine2 = Part(go.transform, "shine 2");
            k.pupil = Part(go.transform, "pupil");
            k.iris = Part(go.transform, "iris");
            k.eyeWhite = SpriteChild(go.transform, "eye white");
        });
        return go;
    }

    /// <summary>A child with its own sprite and animator, as eyes and arms are.</summary>
    public static Anim Part(Transform parent, string name, Vector2 localPos = default)
    {
        GameObject part = Obj(name, parent, localPos);
        part.Sprite();
        part.AddComponent<ColorBrain>();
        // The ColorBrain is added before the Anim, and callers that need the brain fetch it with
        // GetComponent.
        return part.AddComponent<Anim>();
    }

    /// <summary>The per-player HUD: panels, icons, hearts, upgrades and the ammo bar.</summary>
    static GameObject PlayerGui()
    {
        GameObject go = Prefab("player gui");
        go.Add<GonnerGUI>(g =>
        {
            // The background and icons are GUIParts, while the dark and second backgrounds are
            // plain sprites.
            g.background = GuiPart(go.transform, "background");
            g.backgroundDark = SpriteChild(go.transform, "background dark");
            g.background2 = SpriteChild(go.transform, "background 2");
            g.backgroundDark2 = SpriteChild(go.transform, "background dark 2");
            g.deadIcon = GuiPart(go.transform, "dead icon");
            g.headIcon = GuiPart(go.transform, "head icon");
            g.gunIcon = GuiPart(go.transform, "gun icon");
            g.backpackIcon = GuiPart(go.transform, "backpack icon");
            g.coinIcon = GuiPart(go.transform, "coin icon");
            g.ammoBar = Obj("ammo bar", go.transform).Add<ProgressBar>(b => b.background = SpriteChild(b.transform, "background"));
        });
        GameObject hearts = Obj("hearts", go.transform);
        hearts.Add<GUIHearts>(h =>
        {
            h.outline = SpriteChild(hearts.transform, "outline");
            // This makes 10 heart slots and, below, 5 upgrade slots, all children in index order.
            // The upgrade slots use Blank as the empty sprite.
            for (int i = 0; i < 10; i++) h.hearts.Add(SpriteChild(hearts.transform, "heart " + i));
        });
        GameObject upgrades = Obj("upgrades", go.transform);
        upgrades.Add<GUIUpgrades>(u =>
        {
            u.emptySprite = Blank;
            for (int i = 0; i < 5; i++) u.sprites.Add(SpriteChild(upgrades.transform, "upgrade " + i));
        });
        return go;
    }

    static GUIPart GuiPart(Transform parent, string name)
    {
        GameObject part = Obj(name, parent);
        part.Sprite();
        return part.AddComponent<GUIPart>();
    }
}
