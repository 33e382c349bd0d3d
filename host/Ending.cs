/*
 * Each scene builder encloses its level by calling Levels.Row and Levels.Column, places an
 * Entrance, and then assembles its objects with the Build and Bodies helpers, filling component
 * fields through Add callbacks. Templates that several scenes use come from the nested Finale
 * class. Finale caches them by name through Once, so later loads reuse the same objects instead of
 * making new ones. Code that must wait until the scene has loaded is registered through
 * Finale.OnLevelStart, which runs it once on the next sceneLoaded event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Build;
using Object = UnityEngine.Object;

/// <summary>The death world's end: boss corridor, final boss, end climb, credits, party zone; the demo and the versus arena.</summary>
static partial class Scenes
{
    static void DeathBossCorridor()
    {
        Levels.Row(-8, 100, -1);
        Levels.Row(-8, 100, 15);
        Levels.Column(-8, 1, 13);
        Levels.Column(100, 1, 13);
        Entrance(new Vector2(0, 1));
        Exit(new Vector2(94, 1));

        GameObject boss = Obj("death boss");
        boss.transform.position = new Vector2(48, 9);
        boss.AddComponent<DeathBoss>();
        // Each mask part is a child sprite of the boss with its own DeathMaskPart scaliness; the
        // hood moves least (0.02) and the jaw most vertically (0.15).
        Finale.MaskPart(boss.transform, "mask", Vector2.zero, new Vector2(0.03f, 0.05f));
        Finale.MaskPart(boss.transform, "left eye", new Vector2(-1.5f, 0.5f), new Vector2(0.1f, 0.1f));
        Finale.MaskPart(boss.transform, "right eye", new Vector2(1.5f, 0.5f), new Vector2(0.1f, 0.1f));
        Finale.MaskPart(boss.transform, "jaw", new Vector2(0, -2), new Vector2(0.05f, 0.15f));
        Finale.MaskPart(boss.transform, "hood", new Vector2(0, 1.5f), new Vector2(0.02f, 0.02f));

        for (int i = 0; i < 5; i++)
        {
            // The parent is null, so Build.Obj leaves this position as a world position. The
            // knives sit 6 units from the boss, with angle arguments 200, 235, 270, 305 and 340
            // passed to Uhh.VectorFromAngle.
            GameObject knife = Bodies.SceneAgent("death knife", null, (Vector2)boss.transform.position + Uhh.VectorFromAngle(200 + i * 35) * 6);
            knife.Resolver<Resolver>(new Vector2(0.4f, 0.4f), r => r.weight = 5);
            knife.Hitbox(new Vector2(0.5f, 2));
            knife.AddComponent<DeathBossPart>();
            // 1 << Layers.Solid is 1 << 8, a mask of 256 that covers only the solid layer.
            knife.Add<DeathKnife>(k => k.solid = 1 << Layers.Solid);
        }
    }

    static void FinalBoss()
    {
        Levels.Row(-36, 36, -1);
        Levels.Column(-36, 1, 29);
        Levels.Column(36, 1, 29);
        Entrance(new Vector2(-28, 1));
        // The arena's own script is not in the code: the camera zooms out as in the other boss
        // levels. The eyes that follow the players come in through the entrance (Butthole), and
        // KeyGhost.Setup puts them in the sockets.
        Finale.OnLevelStart(() => CurrentLevel.ZOOMLEVEL = 16);

        // The hp of 300 is rounded by Mathf.RoundToInt and stored on the Agent as 300.
        GameObject go = Bodies.SceneAgent("final boss", null, new Vector2(0, 16), 300);
        Transform boss = go.transform;
        Finale.BossPart(boss, "skull", Vector2.zero, new Vector2(0.3f, 0.3f));
        FinalBossPart upperTeeth = Finale.BossPart(boss, "upper teeth", new Vector2(0, -2.5f), new Vector2(0.25f, 0.5f));
        Obj("mouth", boss, new Vector2(0, -3)).Sprite().gameObject.AddComponent<FinalBossMouth>();
        FinalBossPart lowerTeeth = Finale.BossPart(boss, "lower teeth", new Vector2(0, -3.5f), new Vector2(0.25f, 1));
        // This is set after both rows exist, because the lower row needs the upper row's
        // component.
        lowerTeeth.parent = upperTeeth;
        for (int i = 0; i < 4; i++)
        {
            // Upper teeth sit at y -2.5 - 0.5 and lower teeth at -3.5 + 0.5, so both rows meet at
            // y -3 in boss space, where the mouth is. Four teeth per row run from x -1.5 to 1.5.
            Finale.Tooth(upperTeeth.transform, new Vector2(-1.5f + i, -0.5f));
            Finale.Tooth(lowerTeeth.transform, new Vector2(-1.5f + i, 0.5f));
        }
        // The chin is a bare transform; ChinBall and HangingWire both point at it.
        Transform chin = Obj("chin", boss, new Vector2(0, -5)).transform;

        GameObject ball = Bodies.SceneAgent("chin ball", boss, new Vector2(0, -8), 99999);
        // The set callback runs after the helper's defaults, so weight 0 and solidLayer 0 override
        // the solid mask it just assigned.
        ball.Resolver<ResolverFloater>(new Vector2(1, 1), r => { r.weight = 0; r.solidLayer = 0; });
        ball.Hitbox(new Vector2(2, 2));
        ball.Add<FinalBossPart>(p => { p.movement = new Vector2(1.5f, 1); p.moveSpeed = 60; });
        ball.Add<ChinBall>(c => { c.hurts = true; c.chinConnect = chin; });
        GameObject wire = Obj("wire", ball.transform);
        wire.AddComponent<LineRenderer>();
        wire.AddComponent<Noodle>();
        // The ball hangs at y -8 and the chin at -5, 3 units apart, with a wire length of 5.
        wire.Add<HangingWire>(w => { w.end = chin; w.length = 5; w.color = Color.white; });

        for (int i = 0; i < 4; i++)
        {
            // Even i gives -1 and odd i gives 1, so the tentacles alternate sides and move outward
            // and down: (-3,-1), (4,-2), (-5,-3), (6,-4).
            float side = i % 2 == 0 ? -1 : 1;
            GameObject tentacle = Obj("tentacle " + i, boss, new Vector2(side * (3 + i), -1 - i));
            tentacle.Sprite();
            tentacle.AddComponent<ColorBrain>();
            tentacle.Add<LineRenderer>(l => l.positionCount = 12);
            tentacle.Add<Tentacle>(t => t.end = Obj("end", tentacle.transform, new Vector2(side * 4, -4)).transform);
        }

        // The callback runs right after AddComponent returns. By then Unity has already run Awake
        // on an active object, so these fields are in place for Start but not for Awake.
        go.Add<FinalBoss>(b =>
        {
            b.leftEye = Obj("left eye socket", boss, new Vector2(-4, 3)).transform;
            b.centerEye = Obj("center eye socket", boss, new Vector2(0, 4.5f)).transform;
            b.rightEye = Obj("right eye socket", boss, new Vector2(4, 3)).transform;
            b.knifeSpawnPoint = Obj("knife spawn", boss, new Vector2(0, -3)).transform;
            b.upperTeethRow = upperTeeth;
            b.knifePrefabs = new List<GameObject> { Finale.Knife() };
            b.healthBar = Obj("health bar", boss, new Vector2(0, 7)).Add<ProgressBar>(p => p.background = SpriteChild(p.transform, "background"));
            // The boss's own shots fly past its chin ball.
            b.eyeShooter = Obj("eye shooter", boss).Add<BulletShooter>(s => { s.prefab = Finale.Once("eye bullet", () => Gear.Bullet<Bullet>("eye bullet", x => x.movespeed = 20)); s.avoidList.Add(ball.GetComponent<Agent>()); });
            // The eye bullet and tear templates are cached under their names, so reloads reuse
            // them with movespeed 20 and 25.
            b.tearShooter = Obj("tear shooter", boss).Add<BulletShooter>(s => { s.prefab = Finale.Once("tear", () => Gear.Bullet<Bullet>("tear", x => x.movespeed = 25)); s.avoidList.Add(ball.GetComponent<Agent>()); });
            b.skullEyeLeft = Bodies.SceneAgent("left skull eye", boss, new Vector2(-2.5f, 0.5f)).GetComponent<Agent>();
            b.skullEyeRight = Bodies.SceneAgent("right skull eye", boss, new Vector2(2.5f, 0.5f)).GetComponent<Agent>();
        });

        GameObject outro = Obj("outro overlay");
        outro.Sprite();
        // The overlay's square is the shared blank sprite.
        outro.Add<FinalBossDeath>(d => d.square = Blank);
    }

    static void EndClimb()
    {
        Levels.Row(-56, 56, -1);
        Levels.Column(-56, 1, 9);
        Levels.Column(56, 1, 9);
        Entrance(new Vector2(-12, 1));
        GameObject climb = Obj("end climb");
        climb.transform.position = new Vector2(0, 7);
        climb.Add<EndClimb>(e =>
        {
            // Each of these Finale templates is built on first use and reused afterwards; both
            // platform fields get the same Levels.Platform template.
            e.snake = Finale.Snake();
            e.lantern = Finale.Lantern();
            e.solid = Levels.Solid;
            e.tree = Finale.Tree();
            e.blueberry = Levels.Blueberry;
            e.dashTarget = Finale.DashTarget();
            e.forestPlatform = Levels.Platform;
            e.deathPlatform = Levels.Platform;
        });
    }

    static void Credits()
    {
        // The list is 15 lines of 2 units; the camera zooms out to the game's reference size to
        // show it. The auto-scroll runs past the last line, which loads the next level.
        Finale.OnLevelStart(() => CurrentLevel.ZOOMLEVEL = 18);
        Obj("credits").Add<TextListDisplay>(t => t.lines = new List<string>
        {
            "#aih_game", "",
            "#made_by", "alex mora", "sam reed", "kim lund", "eva novak", "tom berg", "",
            "#music", "eva novak", "",
            "#published_by", "Bright Harbor", "",
            "!thank you for playing",
        });
    }

    static void PartyZone()
    {
        Levels.Row(-8, 90, -1);
        Levels.Column(-8, 1, 21);
        Levels.Column(90, 1, 21);
        Entrance(new Vector2(0, 1));
        GameObject zone = Obj("party zone");
        zone.transform.position = new Vector2(55, 0);
        // The zone sits at x 55, so this rectangle covers world x 30 to 90 and y 0 to 22, ending
        // at the right wall column.
        PolygonCollider2D area = zone.Add<PolygonCollider2D>(c => c.points = new[] { new Vector2(-25, 0), new Vector2(35, 0), new Vector2(35, 22), new Vector2(-25, 22) });
        zone.Add<PartyZone>(p => p.partyCollider = area);
        // Four copies of the cached lantern template are placed at x 40, 52, 64 and 76, at height
        // 10.
        for (int i = 0; i < 4; i++) Object.Instantiate(Finale.Lantern(), new Vector2(40 + i * 12, 10), Quaternion.identity);
    }

    static void SteamDemo()
    {
        // The first callback is left empty; the second fills the level's air and ground spawn
        // lists.
        Generated<SteamDemoLevel>(p => { }, l =>
        {
            l.airBaddies = new List<GameObject> { Finale.Baddy<ResolverFloater, Bat>("bat"), Finale.Baddy<ResolverFloater, Enemy>("floater") };
            l.groundBaddies = new List<GameObject> { Finale.Baddy<Resolver, Blobber>("blobber"), Finale.Baddy<ResolverWalker, Enemy>("walker") };
        });
    }

    static void Arena()
    {
        Levels.Row(-30, 30, -1);
        Levels.Column(-30, 1, 25);
        Levels.Column(30, 1, 25);
        // This places 17 platform copies from x -16 to 16, 2 units apart, at height 8.
        for (int x = -16; x <= 16; x += 2) Object.Instantiate(Levels.Platform, new Vector2(x, 8), Quaternion.identity);
        Entrance(new Vector2(0, 1));
        Obj("arena").AddComponent<ArenaScript>();
    }

    /// <summary>The pieces and prefab templates these scenes share.</summary>
    static class Finale
    {
        /// <summary>
        /// This cache is shared by every scene build, so templates outlive scene loads.
        /// </summary>
        static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

        /// <summary>A prefab template is made once and kept, as the scenes are loaded again and again.</summary>
        public static GameObject Once(string name, Func<GameObject> make)
        {
            // make runs only on a miss; a later call with a name already made returns the first
            // template and ignores its make function.
            if (!made.TryGetValue(name, out GameObject go)) made[name] = go = make();
            return go;
        }

        /// <summary>Runs once the scene has loaded and God has started the new level.</summary>
        public static void OnLevelStart(Action start)
        {
            // The handler is declared null first so that the lambda can unsubscribe itself. It
            // removes itself before calling start, so start runs once, on the next load.
            Action<Scene, LoadSceneMode> once = null;
            once = (scene, mode) =>
            {
                SceneManager.sceneLoaded -= once;
                start();
            };
            SceneManager.sceneLoaded += once;
        }

        public static void MaskPart(Transform boss, string name, Vector2 localPos, Vector2 scaliness)
        {
            GameObject part = Obj(name, boss, localPos);
            part.Sprite();
            part.Add<DeathMaskPart>(m => m.scaliness = scaliness);
        }

        public static FinalBossPart BossPart(Transform parent, string name, Vector2 localPos, Vector2 movement)
        {
            GameObject part = Obj(name, parent, localPos);
            part.Sprite();
            // Parts made here move at speed 10, against the chin ball's 60.
            return part.Add<FinalBossPart>(p => { p.movement = movement; p.moveSpeed = 10; });
        }

        /// <summary>A tooth bites on touch; bullets glance off it.</summary>
        public static void Tooth(Transform row, Vector2 localPos)
        {
            GameObject tooth = Obj("tooth", row, localPos);
            tooth.layer = Layers.Agent;
            tooth.Sprite();
            tooth.Add<BoxCollider2D>(c => c.size = new Vector2(0.8f, 1));
            // The tooth is on the agent layer with a 0.8 by 1 collider, but with both flags off it
            // can't be shot or bopped.
            tooth.Add<Hitbox>(h => { h.shootable = false; h.boppable = false; });
            tooth.AddComponent<FinalBossTooth>();
        }

        public static GameObject Knife() => Once("final knife", () =>
        {
            GameObject go = Bodies.Agent("final knife", 10);
            // As with the chin ball, weight 0 and solidLayer 0 replace the helper's defaults.
            go.Resolver<ResolverFloater>(new Vector2(0.4f, 0.4f), r => { r.weight = 0; r.solidLayer = 0; });
            go.Hitbox(new Vector2(0.6f, 2.5f));
            go.Add<FinalKnife>(k => { k.solidLayer = 1 << Layers.Solid; k.handle = SpriteChild(go.transform, "handle"); });
            return go;
        });

        /// <summary>The exit snake as a prefab, for levels that place it themselves.</summary>
        public static GameObject Snake() => Once("snake", () =>
        {
            GameObject go = Prefab("snake");
            SnakeOn(go);
            return go;
        });

        public static GameObject Lantern() => Once("lantern", () =>
        {
            GameObject go = Prefab("lantern");
            go.Sprite();
            go.Add<ColorBrain>(c => c.value = ColorBrain.Value.lantern);
            go.AddComponent<Anim>();
            go.Add<Lightable>(l => { l.movement = new Vector2(0.1f, 0.25f); l.rotation = 5; });
            go.AddComponent<TileLight>();
            return go;
        });

        /// <summary>A pine: a still agent (for the offscreen check) holding a chain of swaying parts.</summary>
        public static GameObject Tree() => Once("pine tree", () =>
        {
            GameObject go = Prefab("pine tree");
            go.AddComponent<Agent>();
            // The resolver's collisions are disabled and its weight is 0, so the tree stays where
            // it is placed.
            go.Resolver<Resolver>(new Vector2(1, 1), r => { r.weight = 0; r.collisionType = Resolver.CollisionType.disabled; });
            go.AddComponent<PineTree>();
            PinePart below = null;
            // The parts sit at heights 1, 3, 5 and 7; the first part's parent is null and each
            // later part points at the one below it.
            for (int i = 0; i < 4; i++)
            {
                GameObject part = Obj("part " + i, go.transform, Vector2.up * (1 + i * 2));
                part.Sprite();
                PinePart parent = below;
                below = part.Add<PinePart>(p => p.parent = parent);
            }
            return go;
        });

        /// <summary>
        /// A floating ball that a dash bounces off, resetting the player's moves. It counts as an
        /// enemy that drops coins, which is what the dash aims at (God.DashTarget); it never dies.
        /// </summary>
        public static GameObject DashTarget() => Once("dash target", () =>
        {
            GameObject go = Bodies.Agent("dash target", 99999);
            // The hp of 99999 and the ball-like collision go together with a hitbox three times
            // the resolver size.
            go.Resolver<Resolver>(new Vector2(0.5f, 0.5f), r => { r.weight = 0; r.solidLayer = 0; r.collisionType = Resolver.CollisionType.ballLike; });
            go.Hitbox(new Vector2(1.5f, 1.5f));
            go.AddComponent<Enemy>();
            go.Add<DashTarget>(d => d.inside = SpriteChild(go.transform, "inside"));
            return go;
        });

        /// <summary>An enemy body with the AI script that drives it (or the plain Enemy).</summary>
        public static GameObject Baddy<TResolver, TScript>(string name) where TResolver : Resolver where TScript : MonoBehaviour => Once(name, () =>
        {
            // Every baddy has hp 2, a 0.5 resolver, a 1 by 1 hitbox and Bodies.Enemy's default of
            // 6 idle frames.
            GameObject go = Bodies.Enemy<TResolver>(name, 2, new Vector2(0.5f, 0.5f));
            // Bodies.Enemy already adds Enemy, so Baddy with Enemy as the script adds nothing more
            // instead of a second copy.
            if (go.GetComponent<TScript>() == null) go.AddComponent<TScript>();
            return go;
        });
    }
}
