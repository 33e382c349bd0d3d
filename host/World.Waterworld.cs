using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>The Waterworld world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Waterworld(WorldPopulator p)
    {
        p.groundEnemies.Add(Sea.Crab);
        p.groundEnemies.Add(Sea.Clam);
        p.airEnemies.Add(Sea.Goldfish);
        p.airEnemies.Add(Sea.Squid);
        p.roofEnemies.Add(Sea.Crab);
        p.wallEnemies.Add(Sea.Crab);
        p.groundEnemiesHard.Add(Sea.Clam);
        p.airEnemiesHard.Add(Sea.Shark);
    }

    /// <summary>The generated water level's own prefabs: its water body and its lightable bits.</summary>
    public static void WaterworldLevel(WaterWorldGen level)
    {
        level.waterPrefab = Sea.Water;
        level.lightablePrefab = Sea.Lightable;
    }

    /// <summary>
    /// The tentacle boss's flooded arena: the head with two eyes (its weak spots) and a mouth that
    /// spits shark and squid waves, six tentacles rising from the floor, the boss death, the
    /// entrance above the water and the exit snake on the floor.
    /// </summary>
    static void WaterworldBoss()
    {
        Obj("level").Add<WaterWorldBossLevel>(l => l.platform = Blank);
        Levels.Row(-26, 26, -14);
        Levels.Row(-26, 26, 18);
        Levels.Column(-26, -12, 16);
        Levels.Column(26, -12, 16);
        GameObject water = Sea.WaterBody(Obj("water"));
        water.transform.position = new Vector2(0, 13);
        water.transform.localScale = new Vector3(56, 30, 1);
        Entrance(new Vector2(-20, 15));
        Exit(new Vector2(20, -12));

        GameObject root = Obj("tentacle boss", null, new Vector2(0, 2));
        Agent head = Sea.Head(root.transform, out List<Transform> blood, out TentaBossMouth mouth);
        var tentacles = new List<BossTentacle>();
        foreach (int x in new[] { -8, -4, 4, 8 }) tentacles.Add(Sea.Tentacle(root.transform, x, false));
        foreach (int x in new[] { -12, 12 }) tentacles.Add(Sea.Tentacle(root.transform, x, true));
        root.Add<TentacleBoss>(b =>
        {
            b.boss = b.agent = head;
            b.mouth = mouth;
            b.tentacles = tentacles;
            b.sharkPrefab = Sea.Shark;
            b.octopusPrefab = Sea.Squid;
        });
        // Beside the head, not under it: the head is destroyed when it dies.
        Obj("boss death", null, root.transform.position).Add<BossDeath>(d =>
        {
            d.boss = head;
            d.ghostIndex = 3;
            d.bloodTransforms = blood;
        });
    }

    /// <summary>The water world's prefab templates, made on first use, and its scene pieces.</summary>
    static class Sea
    {
        public static readonly GameObject Water = WaterBody(Prefab("water"));
        public static readonly GameObject Lightable = MakeLightable();
        public static readonly GameObject Goldfish = Fish<global::Goldfish>("goldfish", 2, 0.5f, 8);
        public static readonly GameObject Shark = Fish<global::Shark>("shark", 4, 0.75f, 6);
        public static readonly GameObject Squid = MakeSquid();
        public static readonly GameObject Clam = MakeClam();
        public static readonly GameObject Crab = MakeCrab();

        /// <summary>
        /// Water on the water layer. The collider hangs below the pivot, so the position is the
        /// surface and the scale stretches it sideways and down.
        /// </summary>
        public static GameObject WaterBody(GameObject go)
        {
            go.layer = Layers.Water;
            go.Sprite();
            go.Add<BoxCollider2D>(c => c.offset = new Vector2(0, -0.5f));
            go.AddComponent<WaterVisuals>();
            return go;
        }

        /// <summary>A swaying bit in the water that the lights light up like a tile.</summary>
        static GameObject MakeLightable()
        {
            GameObject go = Prefab("lightable");
            go.layer = Layers.Lightable;
            go.Sprite();
            go.Add<CircleCollider2D>(c => c.radius = 0.5f);
            go.Add<SolidVisuals>(v => { v.sprites.Add(Blank); v.tileType = SolidVisuals.TileType.underwater; v.spriteCount = 1; });
            go.AddComponent<global::Lightable>();
            return go;
        }

        static GameObject Body(GameObject go)
        {
            go.GetComponent<ColorBrain>().value = ColorBrain.Value.enemy;
            return go;
        }

        static GameObject Fish<T>(string name, float hp, float size, int idleframes) where T : Component
        {
            GameObject go = Body(Bodies.Enemy<ResolverFloater>(name, hp, Vector2.one * size, idleframes));
            go.AddComponent<FishBase>();
            go.AddComponent<T>();
            return go;
        }

        static GameObject MakeSquid()
        {
            GameObject go = Fish<global::Squid>("squid", 3, 0.5f, 6);
            go.Add<BulletShooter>(s => s.prefab = Gear.Bullet<Bullet>("ink", b => b.speedDecay = 2));
            return go;
        }

        /// <summary>
        /// A clam: closed, its shell hitbox turns bullets away; open (while it hops), its body
        /// hitbox can be hurt. Like the crab it does its own water (the resolver's would keep it
        /// from ever standing on the sea floor).
        /// </summary>
        static GameObject MakeClam()
        {
            GameObject go = Body(Bodies.Agent("clam", 3, 1));
            go.GetComponent<Agent>().careAboutWater = false;
            go.Resolver<Resolver>(new Vector2(0.5f, 0.5f), r => r.customWaterBehaviour = true);
            Hitbox body = go.Hitbox(Vector2.one);
            body.gameObject.SetActive(false);
            Hitbox shell = go.Hitbox(new Vector2(1.2f, 1.2f), h => h.shootable = false);
            shell.name = "shell hitbox";
            go.AddComponent<Enemy>();
            go.Add<global::Clam>(c =>
            {
                c.shell = Prefabs.Part(go.transform, "shell");
                c.shellback = Prefabs.Part(go.transform, "shell back");
                c.hitbox = body;
                c.shellHitbox = shell;
            });
            return go;
        }

        /// <summary>
        /// A crab walking any surface, with a weightless claw on a noodle arm; hitting the claw
        /// hurts the crab.
        /// </summary>
        static GameObject MakeCrab()
        {
            GameObject go = Body(Bodies.Enemy<ResolverWalker>("crab", 3, new Vector2(0.5f, 0.5f)));
            go.GetComponent<ResolverWalker>().customWaterBehaviour = true;
            go.AddComponent<Patrolling>();
            GameObject arm = Obj("arm", go.transform, new Vector2(0.4f, 0.2f));
            arm.AddComponent<LineRenderer>();
            arm.AddComponent<Noodle>();
            GameObject claw = Obj("claw", go.transform, new Vector2(1, 1));
            claw.layer = Layers.Agent;
            SpriteChild(claw.transform, "sprite");
            claw.Add<Anim>(a => a.idleframes = 5);
            claw.Add<ColorBrain>(b => b.value = ColorBrain.Value.enemy);
            Agent clawAgent = claw.AddComponent<Agent>();
            claw.Resolver<ResolverFloater>(new Vector2(0.3f, 0.3f), r => r.weight = 0);
            claw.Hitbox(Vector2.one, h => h.agents.Add(go.GetComponent<Agent>()));
            go.Add<global::Crab>(c => { c.claw = clawAgent; c.armConnect = arm.transform; });
            return go;
        }

        /// <summary>The boss: head agent with eyes (hitboxes hurting it) and mouth.</summary>
        public static Agent Head(Transform root, out List<Transform> blood, out TentaBossMouth mouth)
        {
            GameObject go = Obj("head", root);
            go.layer = Layers.Agent;
            SpriteRenderer face = SpriteChild(go.transform, "sprite");
            go.AddComponent<Anim>();
            go.Add<ColorBrain>(b => b.value = ColorBrain.Value.enemy);
            Agent head = go.Add<Agent>(a => a.hp = 50);
            go.Resolver<Resolver>(new Vector2(1.5f, 1.5f), r => r.weight = 0);
            blood = new List<Transform> { go.transform };
            foreach (int side in new[] { -1, 1 })
            {
                GameObject eye = Obj(side < 0 ? "left eye" : "right eye", go.transform, new Vector2(side * 1.5f, 0.5f));
                Hitbox box = eye.Hitbox(new Vector2(1.2f, 1.2f));
                eye.Add<TentaBossEye>(e =>
                {
                    e.globe = SpriteChild(eye.transform, "globe").gameObject;
                    e.pupil = SpriteChild(eye.transform, "pupil");
                    e.hitbox = box;
                });
                blood.Add(eye.transform);
            }
            GameObject m = Obj("mouth", go.transform, new Vector2(0, -1.5f));
            SpriteRenderer lips = m.Sprite();
            SpriteRenderer jaw = SpriteChild(m.transform, "bottom", new Vector2(0, -0.5f));
            mouth = m.Add<TentaBossMouth>(t =>
            {
                t.bottom = jaw.gameObject;
                t.inside = Obj("inside", m.transform, Vector2.down);
            });
            blood.Add(m.transform);
            go.Add<TentaBossHead>(h => h.parts = new List<SpriteRenderer> { face, lips, jaw });
            return head;
        }

        /// <summary>
        /// A tentacle rising from the floor: it sways, and pulls down when hurt. It is not an enemy
        /// and is never meant to die, so it gets plenty of hp.
        /// </summary>
        public static BossTentacle Tentacle(Transform root, float x, bool behind)
        {
            GameObject go = Obj("tentacle", root, new Vector2(x, -12));
            go.layer = Layers.Agent;
            SpriteChild(go.transform, "sprite", Vector2.up * 4);
            go.AddComponent<Anim>();
            go.Add<ColorBrain>(b => b.value = ColorBrain.Value.enemy);
            go.Add<Agent>(a => a.hp = 9999);
            go.Resolver<Resolver>(new Vector2(0.5f, 0.5f), r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
            GameObject box = Obj("hitbox", go.transform, Vector2.up * 4);
            box.layer = Layers.Agent;
            box.Add<BoxCollider2D>(c => c.size = new Vector2(1.2f, 8));
            box.AddComponent<Hitbox>();
            return go.Add<BossTentacle>(t =>
            {
                t.behind = behind;
                t.movement = new Vector2(1.5f, 2);
                t.rotation = 10;
                t.bottomPart = SpriteChild(go.transform, "bottom");
            });
        }
    }
}
