/*
 * Lays out the hub scenes: each static method places a floor and walls with Levels.Row and
 * Levels.Column, an entrance and a snake exit, and then the scene's scripted objects, filling
 * their fields inside Add lambdas. Most positions are world coordinates with the floor surface
 * near y = 1, and child parts are offset from their owner. HubParts holds the templates that the
 * scene scripts spawn, built once as static fields and shared by every caller. ExtraLevel reads
 * the gun list from a Spawner, so a Spawner must already be in the scene when it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>The hand-built scenes between the worlds: the hub, level select, bonus rooms and shop.</summary>
static partial class Scenes
{
    /// <summary>
    /// Death's lair: the skull door with its three eyes and the hands that take the key ghosts,
    /// the snake to the level select, and the lair's own script.
    /// </summary>
    static void DeathsLair()
    {
        // Row places a solid tile every 2 units from x = -30 to 30 at height -1, 31 tiles in all.
        // The walls stand one step beyond each end, at x = ±32. Column(…, 1, 20) places tiles at y
        // = 1, 3, … 19, ten per wall, because 21 passes the limit.
        Levels.Row(-30, 30, -1);
        Levels.Column(-32, 1, 20);
        Levels.Column(32, 1, 20);
        Entrance(new Vector2(-22, 1));
        Obj("deaths lair").AddComponent<DeathsLairLevel>();

        // The door background and the skull door share the point (0, 5), but the background is a
        // separate root object, not a child of the door.
        SpriteChild(null, "door background", new Vector2(0, 5)).gameObject.AddComponent<DeathDoorBG>();
        GameObject door = Bodies.SceneAgent("skull door", null, new Vector2(0, 5));
        door.Resolver<ResolverWalker>(new Vector2(2.5f, 5));
        // SkullDoor gets lid sprites for both states. The open halves are animated Parts, while
        // the closed halves and handles are plain sprite children, each pair mirrored around the
        // door's origin at ±1.5 or ±0.5.
        door.Add<SkullDoor>(d =>
        {
            d.closedUpper = new Sprite("lid closed upper");
            d.openUpper = new Sprite("lid open upper");
            d.closedLower = new Sprite("lid closed lower");
            d.openLower = new Sprite("lid open lower");
            d.openLeft = Prefabs.Part(door.transform, "open left", new Vector2(-1.5f, 0));
            d.openRight = Prefabs.Part(door.transform, "open right", new Vector2(1.5f, 0));
            d.closedLeft = SpriteChild(door.transform, "closed left", new Vector2(-1.5f, 0)).gameObject;
            d.closedRight = SpriteChild(door.transform, "closed right", new Vector2(1.5f, 0)).gameObject;
            d.leftHandle = SpriteChild(door.transform, "left handle", new Vector2(-0.5f, 0)).gameObject;
            d.rightHandle = SpriteChild(door.transform, "right handle", new Vector2(0.5f, 0)).gameObject;
            d.doorCenter = Obj("door center", door.transform).transform;
            // Three eyes sit at x = -1, 0 and 1, at height 3.5 on the door. Each pass appends one
            // entry to each of the five lists, so index i in indicators, irises, pupils, upperLids
            // and lowerLids always refers to the same eye.
            for (int i = 0; i < 3; i++)
            {
                Transform eye = Obj("eye " + i, door.transform, new Vector2(i - 1, 3.5f)).transform;
                d.indicators.Add(SpriteChild(eye, "indicator", Vector2.up).gameObject.AddComponent<ColorBrain>());
                d.irises.Add(DoorSprite(eye, "iris", Vector2.zero));
                // Inside each eye, the pupil sits 0.175 up, the upper lid 0.3 up and the lower lid
                // 0.3 down.
                d.pupils.Add(DoorSprite(eye, "pupil", new Vector2(0, 0.175f)));
                d.upperLids.Add(DoorSprite(eye, "upper lid", new Vector2(0, 0.3f)));
                d.lowerLids.Add(DoorSprite(eye, "lower lid", new Vector2(0, -0.3f)));
            }
        });
        // Four details are added as children of the door: two beside the eyes at height 4.5 and
        // two low at -1. All of them get movement (1, 1) and rotation 3.
        foreach (Vector2 pos in new[] { new Vector2(-2, 4.5f), new Vector2(2, 4.5f), new Vector2(-2.5f, -1), new Vector2(2.5f, -1) })
            SpriteChild(door.transform, "detail", pos).gameObject.Add<DeathDoorDetail>(x => { x.movement = Vector2.one; x.rotation = 3; });

        // A hand for each eye, on the floor by the door, reaching up for the ghosts.
        foreach (float x in new[] { -9f, -5f, 5f })
        {
            // Each hand is its own root scene agent at floor height. Its hold point (2 up) and
            // crush point (1 up) are children, so they move with the hand.
            GameObject hand = Bodies.SceneAgent("key hand", null, new Vector2(x, 1));
            hand.Resolver<ResolverWalker>(new Vector2(0.5f, 0.5f));
            hand.Add<KeyHand>(k =>
            {
                k.holdPosition = Obj("hold position", hand.transform, Vector2.up * 2).transform;
                k.crushPosition = Obj("crush position", hand.transform, Vector2.up).transform;
            });
        }

        // Back in the lair after a run, a failed online score is sent again.
        Obj("score sender").AddComponent<ScoreSender>();
        // Unlike the plain exits in the other scenes, this snake is pointed at the level select by
        // name and flagged as the game starter.
        SnakeHead exit = Exit(new Vector2(24, 1));
        exit.SetupCustomLevel(GameSettings.LEVELSELECT_NAME);
        exit.gameStarter = true;
    }

    /// <summary>
    /// Used by the eye loop: a sprite child of the eye with a SkullDoorSprite, returned so it can
    /// go straight into one of SkullDoor's lists.
    /// </summary>
    static SkullDoorSprite DoorSprite(Transform eye, string name, Vector2 pos)
    {
        return SpriteChild(eye, name, pos).gameObject.AddComponent<SkullDoorSprite>();
    }

    /// <summary>
    /// The level select: the world map over the middle, and a snake into each world.
    /// </summary>
    static void LevelSelect()
    {
        // The floor runs from x = -36 to 36 (37 tiles), with walls at ±38, ten tiles high.
        Levels.Row(-36, 36, -1);
        Levels.Column(-38, 1, 20);
        Levels.Column(38, 1, 20);
        Entrance(new Vector2(-30, 1));

        // The map starts at the hide position (0, 2). MapBrain is given both transforms; the
        // display one is 14 units higher, at (0, 16).
        Transform hide = Obj("map hide position", null, new Vector2(0, 2)).transform;
        Transform display = Obj("map display position", null, new Vector2(0, 16)).transform;
        GameObject map = Obj("map", null, hide.position);
        map.Add<MapBrain>(b =>
        {
            // Each node kind gets its own template from MapNodePrefab, so all six share a sprite
            // and a MapNode and differ only in name.
            b.centerNodePrefab = MapNodePrefab("center node");
            b.startNodePrefab = MapNodePrefab("start node");
            b.endNodePrefab = MapNodePrefab("end node");
            b.worldNodePrefab = MapNodePrefab("world node");
            b.bossNodePrefab = MapNodePrefab("boss node");
            b.shopNodePrefab = MapNodePrefab("shop node");
            // The connection template carries a LineRenderer, a Noodle and a MapConnection on one
            // object.
            GameObject line = Prefab("map connection");
            line.AddComponent<LineRenderer>();
            line.AddComponent<Noodle>();
            line.AddComponent<MapConnection>();
            b.connectionPrefab = line;
            b.hidepos = hide;
            b.displaypos = display;
        });

        // No script in the code picks the worlds on offer, so every world has its snake.
        string[] worlds = { "caves", "robotlands", "gutsland", "waterworld" };
        // Snakes stand at x = -15 + 10i: caves at -15, robotlands at -5, gutsland at 5 and
        // waterworld at 15. Each is renamed after its world, gets that name as customLevel and has
        // startChain set.
        for (int i = 0; i < worlds.Length; i++)
        {
            SnakeHead snake = Exit(new Vector2(-15 + i * 10, 1));
            snake.name = worlds[i] + " snake";
            snake.startChain = true;
            snake.customLevel = worlds[i];
        }
    }

    /// <summary>
    /// Makes a template object with Prefab rather than placing one in the scene, and gives it a
    /// sprite and a MapNode.
    /// </summary>
    static GameObject MapNodePrefab(string name)
    {
        GameObject node = Prefab(name);
        node.Sprite();
        node.AddComponent<MapNode>();
        return node;
    }

    /// <summary>
    /// The bonus arena: a wide floor between two walls; SingleFightLevel raises the platforms,
    /// fills the air with the world's enemies and opens the snake when they are dead.
    /// </summary>
    static void ExtraLevel(string world)
    {
        // These walls reach y = 79, 40 tiles each, tall enough to enclose the fight area set
        // below, which goes up to y = 60.
        Levels.Row(-32, 32, -1);
        Levels.Column(-34, 1, 80);
        Levels.Column(34, 1, 80);
        Entrance(new Vector2(-26, 1));
        SnakeHead snake = Exit(new Vector2(26, 1));

        GameObject level = Obj("single fight level");
        level.Add<SingleFightLevel>(l =>
        {
            // topleft (-30, 60) and bottomright (30, 3) bound a 60 by 57 area inside the walls and
            // above the floor. Both are children of the level object.
            l.topleft = Obj("top left", level.transform, new Vector2(-30, 60)).transform;
            l.bottomright = Obj("bottom right", level.transform, new Vector2(30, 3)).transform;
            l.platform = Levels.Platform;
            l.blueberry = Levels.Blueberry;
            l.flower = HubParts.Flower;
            l.chest = HubParts.Chest;
            l.altar = HubParts.Altar;
            l.lantern = HubParts.Lantern;
            // The guns are copied from whatever Spawner is already in the scene. With none,
            // FindObjectOfType returns null and reading guns throws. The copy is a new list, so
            // later changes to either list don't reach the other.
            l.guns = new List<GameObject>(Object.FindObjectOfType<Spawner>().guns);
            l.snake = snake;
        });
        // One SingleFightConfig is added per enemy group, all on the same object. FightEnemies
        // always returns two groups, so two configs are added. A world not listed there, such as
        // caves, gets the default groups.
        foreach (GameObject[] enemies in HubParts.FightEnemies(world))
            level.Add<SingleFightConfig>(c => c.enemies = new List<GameObject>(enemies));
    }

    /// <summary>
    /// The coin tunnel: the players drop from the entrance high up, past blueberries and the combo
    /// paid out as coins, into the snake that follows them along the floor.
    /// </summary>
    static void CoinTunnel()
    {
        // This scene has a floor only, 47 tiles from x = -46 to 46, and no walls.
        Levels.Row(-46, 46, -1);
        // The entrance sits 60 units up, directly above the snake at (0, 1), and its ROT is set to
        // 180.
        Butthole entrance = Entrance(new Vector2(0, 60));
        entrance.ROT = 180;
        SnakeHead snake = Exit(new Vector2(0, 1));
        // CoinTunnel gets the blueberry template plus the actual snake and entrance made above,
        // not templates.
        Obj("coin tunnel").Add<CoinTunnel>(t =>
        {
            t.blueberry = Levels.Blueberry;
            t.snakeHead = snake;
            t.butthole = entrance;
        });
    }

    /// <summary>
    /// The shop: four items for sale over their floor boards, the clerk behind them, one of the
    /// cats, the swinging sign, entrance on the left and snake on the right.
    /// </summary>
    static void Shop()
    {
        // The floor runs from -24 to 24 (25 tiles). The walls at ±26 go from y = 1 to 15, eight
        // tiles each.
        Levels.Row(-24, 24, -1);
        Levels.Column(-26, 1, 16);
        Levels.Column(26, 1, 16);
        Entrance(new Vector2(-18, 1));
        Exit(new Vector2(18, 1));
        Obj("shop").AddComponent<ShopLevel>();

        // The array order sets the layout: item i stands at x = -6 + 4i, so gun at -6, head at -2,
        // upgrade at 2 and heart at 6, all at height 3.
        SaleItem.SaleType[] types = { SaleItem.SaleType.gun, SaleItem.SaleType.head, SaleItem.SaleType.upgrade, SaleItem.SaleType.heart };
        for (int i = 0; i < types.Length; i++)
        {
            GameObject item = Obj("sale item " + types[i], null, new Vector2(-6 + i * 4, 3));
            item.Sprite();
            item.AddComponent<ShopFloorBoard>();
            item.AddComponent<Agent>();
            // Copied into a per-iteration local because a for loop's i is one variable shared by
            // every iteration. A lambda run after the loop had moved on would otherwise read a
            // later index.
            SaleItem.SaleType type = types[i];
            item.Add<SaleItem>(s =>
            {
                s.saleType = type;
                s.coin_anim = Prefabs.Part(null, "price coin " + type);
            });
        }

        // The clerk stands at (10, 2). Its six parts are Parts with a ShopClerkPart added, stacked
        // from the apron at -0.5 to the face at 2.5, with arms at ±1.2.
        GameObject clerk = Bodies.SceneAgent("shop clerk", null, new Vector2(10, 2));
        clerk.Add<ShopClerk>(c =>
        {
            c.body = ClerkPart(clerk.transform, "body", Vector2.zero);
            c.apron = ClerkPart(clerk.transform, "apron", new Vector2(0, -0.5f));
            c.neck = ClerkPart(clerk.transform, "neck", new Vector2(0, 1.5f));
            c.face = ClerkPart(clerk.transform, "face", new Vector2(0, 2.5f));
            c.armLeft = ClerkPart(clerk.transform, "arm left", new Vector2(-1.2f, 0.5f));
            c.armRight = ClerkPart(clerk.transform, "arm right", new Vector2(1.2f, 0.5f));
        });

        // The cats' Agent components are collected in placement order (x = -12, 7, 13), and the
        // list is handed to the PussyDestroyer object.
        var cats = new List<Agent>();
        foreach (float x in new[] { -12f, 7f, 13f })
        {
            GameObject cat = Bodies.SceneAgent("shop cat", null, new Vector2(x, 1));
            // As with the other agents in these files, the hitbox (0.8, 0.6) is twice the
            // resolver's size.
            cat.Resolver<Resolver>(new Vector2(0.4f, 0.3f));
            cat.Hitbox(new Vector2(0.8f, 0.6f), h => h.harmless = true);
            cat.AddComponent<ShopCat>();
            cats.Add(cat.GetComponent<Agent>());
        }
        Obj("cat chooser").Add<PussyDestroyer>(p => p.cats = cats);

        SpriteChild(null, "shop sign", new Vector2(0, 9)).gameObject.AddComponent<SwingingSign>();
    }

    /// <summary>
    /// Part already gives the child a sprite, a ColorBrain and an Anim; this adds the ShopClerkPart
    /// that the clerk's fields hold.
    /// </summary>
    static ShopClerkPart ClerkPart(Transform clerk, string name, Vector2 pos)
    {
        return Prefabs.Part(clerk, name, pos).gameObject.AddComponent<ShopClerkPart>();
    }

    /// <summary>
    /// The friend level: the friend with his noodle arms, the grandmother, the skeleton with her
    /// colour babies, the cat ghost, the colour changer, a hotdog and pigeons.
    /// </summary>
    static void FriendLevel()
    {
        // Same frame as the level select: 37 floor tiles, walls at ±38, the entrance at -30 and
        // the exit at 30.
        Levels.Row(-36, 36, -1);
        Levels.Column(-38, 1, 20);
        Levels.Column(38, 1, 20);
        Entrance(new Vector2(-30, 1));
        Exit(new Vector2(30, 1));
        Obj("friend level").AddComponent<FriendLevelScript>();

        FriendDude(new Vector2(14, 8));
        FriendGranny(new Vector2(-4, 9));

        // The skeleton is a plain sprite object, not a scene agent. Its bone and skull children
        // sit 1 and 2 units up, and both carry SallyBone.
        GameObject skele = Obj("sally skele", null, new Vector2(-16, 2));
        skele.Sprite();
        skele.Add<SallySkele>(s => s.babyPrefab = HubParts.SallyBaby);
        SpriteChild(skele.transform, "bone", Vector2.up).gameObject.AddComponent<SallyBone>();
        SpriteChild(skele.transform, "skull", Vector2.up * 2).gameObject.AddComponent<SallyBone>();

        GameObject ghost = Bodies.SceneAgent("madz ghost", null, new Vector2(6, 5));
        // Ghost collision and zero weight on a floater resolver; the granny and the Sally baby
        // template are set up the same way.
        ghost.Resolver<ResolverFloater>(new Vector2(0.5f, 0.5f), r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
        ghost.Add<MadzGhost>(m =>
        {
            m.headAnim = Prefabs.Part(ghost.transform, "head", Vector2.up * 0.5f);
            m.bodyAnim = Prefabs.Part(ghost.transform, "body", Vector2.down * 0.5f);
            m.headScars = SpriteChild(ghost.transform, "head scars");
            m.bodyScars = SpriteChild(ghost.transform, "body scars");
        });

        GameObject changer = Bodies.SceneAgent("color changer", null, new Vector2(-10, 4));
        changer.Resolver<ResolverFloater>(new Vector2(0.4f, 0.4f), r => r.weight = 0);
        // The circle is a Part, and Part adds a ColorBrain before the Anim it returns, so
        // GetComponent finds that ColorBrain. hideColor is fully transparent.
        changer.Add<ColorChanger>(c =>
        {
            c.hideColor = Color.clear;
            c.circle = Prefabs.Part(changer.transform, "circle");
            c.circleBrain = c.circle.GetComponent<ColorBrain>();
        });

        GameObject hotdog = Bodies.SceneAgent("hotdog", null, new Vector2(0, 2));
        hotdog.AddComponent<Hotdog>();
        // Two eyes sit at x = i * 0.6 - 0.3, that is -0.3 and 0.3, half a unit up. Each has an
        // iris child with irisMovement (0.2, 0.1).
        for (int i = 0; i < 2; i++)
        {
            Transform eye = SpriteChild(hotdog.transform, "eye " + i, new Vector2(i * 0.6f - 0.3f, 0.5f)).transform;
            SpriteChild(eye, "iris").gameObject.Add<Iris>(x => x.irisMovement = new Vector2(0.2f, 0.1f));
        }

        // There are three pigeons: two together at -22 and -20 and one at 22.
        foreach (float x in new[] { -22f, -20f, 22f })
        {
            GameObject pigeon = Bodies.SceneAgent("pigeon", null, new Vector2(x, 1));
            pigeon.Resolver<ResolverWalker>(new Vector2(0.3f, 0.3f));
            pigeon.Hitbox(new Vector2(0.6f, 0.6f), h => h.harmless = true);
            pigeon.AddComponent<Pigeon>();
        }
    }

    /// <summary>The friend: a head on a noodle neck, and two noodle arms that pick players up.</summary>
    static void FriendDude(Vector2 pos)
    {
        // The head is the scene agent at pos. The body is a separate root object 6 units below it,
        // and DudeBody.connection points back at the head's transform.
        GameObject head = Bodies.SceneAgent("dude", null, pos);
        Dude dude = head.AddComponent<Dude>();
        GameObject body = Obj("dude body", null, pos + Vector2.down * 6);
        body.Sprite();
        body.AddComponent<Noodle>();
        body.Add<DudeBody>(b => b.connection = head.transform);
        Transform look = Obj("look position", head.transform, new Vector2(0, -2)).transform;
        // side takes only -1 and 1, one pass per arm. With pos (14, 8), the body is at (14, 2),
        // the hands are at (8, 4) and (20, 4), and each shoulder is a body child 1.5 to its side
        // and 1 up.
        for (int side = -1; side <= 1; side += 2)
        {
            Transform shoulder = Obj("shoulder", body.transform, new Vector2(side * 1.5f, 1)).transform;
            GameObject hand = Obj("dude hand", null, pos + new Vector2(side * 6, -4));
            SpriteChild(hand.transform, "sprite");
            hand.AddComponent<Anim>();
            hand.AddComponent<ColorBrain>();
            // Copied so that the lambda never reads the shared loop variable, as with the shop's
            // sale type.
            int s = side;
            hand.Add<DudeHand>(h =>
            {
                h.head = dude;
                h.connection = shoulder;
                h.lookPosition = look;
                // Each hand gets two Noodle children for its upper and lower arm, and
                // bendDirection is -1 or 1 depending on its side.
                h.upperArm = Obj("upper arm", hand.transform).AddComponent<Noodle>();
                h.lowerArm = Obj("lower arm", hand.transform).AddComponent<Noodle>();
                h.bendDirection = s;
                h.holdingFingers = SpriteChild(hand.transform, "holding fingers");
            });
        }
    }

    static void FriendGranny(Vector2 pos)
    {
        // Granny starts idle. Her body keeps the default playerChasing, while both arms, mirrored
        // at ±1.5, are set to 1.
        GameObject granny = Bodies.SceneAgent("granny", null, pos);
        granny.Resolver<ResolverFloater>(new Vector2(1, 1), r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
        granny.Add<Granny>(g =>
        {
            g.isIdle = true;
            g.body = Prefabs.Part(granny.transform, "body").gameObject.AddComponent<GrannyBodyPart>();
            g.leftArm = Prefabs.Part(granny.transform, "left arm", new Vector2(-1.5f, 0)).gameObject.Add<GrannyBodyPart>(p => p.playerChasing = 1);
            g.rightArm = Prefabs.Part(granny.transform, "right arm", new Vector2(1.5f, 0)).gameObject.Add<GrannyBodyPart>(p => p.playerChasing = 1);
        });
        // The eyes sit at x = -0.5 and 0.5, one unit up, and each stores its own pupil child.
        for (int i = 0; i < 2; i++)
        {
            GameObject eye = SpriteChild(granny.transform, "eye " + i, new Vector2(i - 0.5f, 1)).gameObject;
            eye.Add<GrannyEye>(e => e.pupil = SpriteChild(eye.transform, "pupil").gameObject);
        }
    }

    /// <summary>The prefab templates these scenes' scripts spawn.</summary>
    static class HubParts
    {
        /// <summary>
        /// Static initialisers run once, in text order, before these fields are first used. Every
        /// scene and every call shares the same template objects.
        /// </summary>
        public static readonly GameObject Flower = MakeFlower();
        public static readonly GameObject Chest = MakeChest();
        public static readonly GameObject Altar = MakeAltar();
        public static readonly GameObject Lantern = MakeLantern();
        public static readonly GameObject SallyBaby = MakeSallyBaby();
        /// <summary>
        /// The fight enemies are private and reachable only through FightEnemies.
        /// </summary>
        static readonly GameObject Bat = Fighter<ResolverFloater, Bat>("bat", 2, r => r.weight = 0);
        static readonly GameObject Blobber = Fighter<Resolver, Blobber>("blobber", 2);
        static readonly GameObject RollerBot = Fighter<ResolverWalker, RollerBot>("roller bot", 3, null, go => go.AddComponent<Patrolling>());
        static readonly GameObject Bacteria = Fighter<ResolverFloater, Bacteria>("bacteria", 1, r => r.weight = 0);
        static readonly GameObject Goldfish = Fighter<ResolverFloater, Goldfish>("goldfish", 2, null, go => go.AddComponent<FishBase>());

        /// <summary>Two configs per world; SingleFightLevel picks one.</summary>
        public static GameObject[][] FightEnemies(string world)
        {
            // Each call returns new arrays that hold the same templates. Every world's first group
            // has two kinds; the second group has one or two.
            switch (world)
            {
                case "robotlands": return new[] { new[] { RollerBot, Bat }, new[] { RollerBot } };
                case "gutsland": return new[] { new[] { Bacteria, Blobber }, new[] { Bacteria } };
                case "waterworld": return new[] { new[] { Goldfish, Bat }, new[] { Goldfish, Blobber } };
                default: return new[] { new[] { Bat, Blobber }, new[] { Bat } };
            }
        }

        /// <summary>
        /// Names get the prefix "fight ", and all fighters share the size (0.5, 0.5). set runs on
        /// the resolver first, then extra on the object, and TScript is added last, after any extra
        /// component such as Patrolling or FishBase.
        /// </summary>
        static GameObject Fighter<TResolver, TScript>(string name, float hp, System.Action<TResolver> set = null, System.Action<GameObject> extra = null)
            where TResolver : Resolver where TScript : Component
        {
            GameObject go = Bodies.Enemy<TResolver>("fight " + name, hp, new Vector2(0.5f, 0.5f));
            set?.Invoke(go.GetComponent<TResolver>());
            extra?.Invoke(go);
            go.AddComponent<TScript>();
            return go;
        }

        static GameObject MakeFlower()
        {
            // The flower uses a walker resolver, is Pushable, and keeps its centre sprite one unit
            // up in Flower.center.
            GameObject go = Bodies.Agent("flower");
            go.Resolver<ResolverWalker>(new Vector2(0.4f, 0.5f));
            go.AddComponent<Pushable>();
            go.Add<Flower>(f => f.center = SpriteChild(go.transform, "center", Vector2.up));
            return go;
        }

        /// <summary>A harmless box that breaks open into coins when shot.</summary>
        static GameObject MakeChest()
        {
            // The hitbox (1.2, 1) is twice the resolver's (0.6, 0.5), and it is marked harmless.
            GameObject go = Bodies.Agent("chest", 3);
            go.Resolver<Resolver>(new Vector2(0.6f, 0.5f));
            go.Hitbox(new Vector2(1.2f, 1), h => h.harmless = true);
            go.AddComponent<Enemy>();
            return go;
        }

        static GameObject MakeAltar()
        {
            // The altar and the lantern are plain templates with no agent: a sprite and their
            // scripts. The altar also gets a second, antique sprite.
            GameObject go = Prefab("altar");
            go.Sprite();
            go.Add<Altar>(a => a.antiqueSprite = new Sprite("antique altar"));
            return go;
        }

        static GameObject MakeLantern()
        {
            GameObject go = Prefab("lantern");
            go.Sprite();
            go.Add<ColorBrain>(c => c.value = ColorBrain.Value.lantern);
            go.AddComponent<TileLight>();
            return go;
        }

        static GameObject MakeSallyBaby()
        {
            GameObject go = Prefab("sally baby");
            // Because it is built from Prefab, the Agent layer and the Agent component are set by
            // hand. Its LineRenderer starts with 8 points.
            go.layer = Layers.Agent;
            go.Sprite();
            go.AddComponent<LineRenderer>().positionCount = 8;
            go.AddComponent<WormTail>();
            go.AddComponent<Anim>();
            go.AddComponent<Agent>();
            go.Resolver<ResolverFloater>(new Vector2(0.3f, 0.3f), r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
            go.AddComponent<SallyBaby>();
            return go;
        }
    }
}
