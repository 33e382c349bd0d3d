using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>The Robotlands world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Robotlands(WorldPopulator p)
    {
        p.groundEnemies.Add(RobotWorld.RollerBot);
        p.airEnemies.Add(RobotWorld.BoxBot);
        p.roofEnemies.Add(RobotWorld.EngineBot);
        p.wallEnemies.Add(RobotWorld.WallTurret);
        p.groundEnemiesHard.Add(RobotWorld.WallTurret);
        p.airEnemiesHard.Add(RobotWorld.EngineBot);
        p.airEnemiesHard.Add(RobotWorld.Drone);
        p.roofEnemiesHard.Add(RobotWorld.WallTurret);
    }

    /// <summary>
    /// The boss arena: a walled floor with two ledges, the entrance on the left and the exit snake on
    /// the right. The boss hovers over the middle on noodle legs; its hatches push out domes holding
    /// robots, and every third time the dome holding its brain, the one place it can be hurt.
    /// </summary>
    static void RobotlandsBoss()
    {
        Obj("level").Add<RobotBossLevel>(l => l.platform = Blank);
        Levels.Row(-34, 34, 2);
        Levels.Column(-34, 4, 40);
        Levels.Column(34, 4, 40);
        foreach (int x in new[] { -20, -18, -16, 16, 18, 20 }) Levels.Place(Levels.Platform, new Vector2(x, 9));
        Entrance(new Vector2(-14, 5));
        Exit(new Vector2(22, 4));

        Vector2 at = new Vector2(0, 12);
        GameObject boss = Obj("robot boss");
        boss.transform.position = at;
        boss.layer = Layers.Agent;
        SpriteChild(boss.transform, "sprite");
        boss.Add<Anim>(a => a.idleframes = 1);
        boss.AddComponent<ColorBrain>();
        // A ghost resolver without weight: MovingSolid moves the body, and the stun of a hit wears off in the air.
        boss.Resolver<Resolver>(new Vector2(4, 3), r => { r.collisionType = r.defaultColType = Resolver.CollisionType.ghost; r.weight = 0; });
        Agent agent = boss.Add<Agent>(a => a.hp = 30);
        // The body sways about a still anchor part, and the armor plates sway about the body.
        GameObject anchor = Obj("boss anchor");
        anchor.transform.position = at;
        anchor.AddComponent<MovingSolid>();
        MovingRobotPart still = anchor.Add<MovingRobotPart>(m => m.movement = Vector2.zero);
        boss.AddComponent<MovingSolid>();
        MovingRobotPart body = boss.Add<MovingRobotPart>(m => { m.parent = still; m.movement = new Vector2(8, 4); m.moveSpeed = 0.5f; });
        boss.Add<RobotBossHandler>(h =>
        {
            h.domePrefab = RobotWorld.Dome;
            h.brainPrefab = RobotWorld.Brain;
            // Only robots that do not shoot: a bullet hurts any hitbox it meets, the brain's too.
            h.enemies = new List<GameObject> { RobotWorld.BoxBot, RobotWorld.RollerBot };
        });
        boss.AddComponent<RobotBossLegUpdater>();

        var blood = new List<Transform> { boss.transform };
        RobotArmor(boss.transform, body, "armor", Vector2.zero, new Vector2(9, 6));
        RobotArmor(boss.transform, body, "armor top", new Vector2(0, 3.5f), new Vector2(5, 1.5f));
        // Hatch angles: 0 faces up, 90 left, -90 right.
        foreach (float angle in new[] { 0f, 60f, -60f, 120f, -120f })
        {
            Vector2 dir = Uhh.VectorFromAngle(angle);
            GameObject hatch = Prefabs.Part(boss.transform, "hatch " + angle, new Vector2(dir.x * 4.5f, dir.y * 3)).gameObject;
            hatch.transform.rotation = Uhh.Rotation(angle);
            hatch.Add<BulletShooter>(s => s.prefab = RobotWorld.Shot);
            hatch.AddComponent<RobotBossHatch>();
            blood.Add(hatch.transform);
        }
        for (int i = 0; i < 4; i++)
        {
            GameObject leg = Obj("leg " + i, boss.transform, new Vector2(-3 + i * 2, -3));
            leg.Add<LineRenderer>(l => l.startWidth = l.endWidth = 0.5f);
            leg.Add<Noodle>(n => n.legbend = i < 2 ? 1 : -1);
            leg.Add<NoodleLeg>(l => { l.legLength = 10; l.maxDist = 4; });
        }

        // On its own object: the boss's body is destroyed when it dies, the death sequence goes on.
        GameObject death = Obj("boss death");
        death.transform.position = at;
        death.Add<BossDeath>(d =>
        {
            d.ghostIndex = 1;
            d.boss = agent;
            d.bloodTransforms = blood;
        });
    }

    /// <summary>A plate of the boss's shell: it sways after the body and deflects bullets.</summary>
    static void RobotArmor(Transform boss, MovingRobotPart body, string name, Vector2 pos, Vector2 size)
    {
        GameObject plate = Obj(name, boss, pos);
        plate.layer = Layers.Agent;
        plate.Sprite();
        plate.AddComponent<RobotBossArmor>();
        plate.AddComponent<MovingSolid>();
        plate.Add<MovingRobotPart>(m => { m.parent = body; m.movement = new Vector2(0.3f, 0.3f); });
        plate.Add<BoxCollider2D>(c => c.size = size);
        plate.Add<Hitbox>(h => { h.shootable = false; h.boppable = false; h.explodable = false; h.bleed = false; h.forceMitigation = 1; });
    }

    /// <summary>The robot world's prefab templates, made once.</summary>
    static class RobotWorld
    {
        public static readonly GameObject Explosion = Gear.Bullet<Explosion>("robot explosion");
        public static readonly GameObject Shot = Gear.Bullet<Bullet>("robot shot", b => b.movespeed = 12);
        public static readonly GameObject Laser = Gear.Bullet<Laser>("robot laser", l => l.endLight = SpriteChild(l.transform, "end light"));
        public static readonly GameObject Flame = Gear.Bullet<Fire>("robot flame", f => f.movespeed = 10);

        public static readonly GameObject BoxBot = Robot<ResolverFloater>("box bot", 3, new Vector2(0.6f, 0.6f), go =>
        {
            go.GetComponent<ResolverFloater>().movespeed = 6;
            go.Add<BoxBot>(b => b.platformLayer = 1 << Layers.Platform);
        });

        public static readonly GameObject RollerBot = Robot<ResolverWalker>("roller bot", 3, new Vector2(0.5f, 0.5f), go =>
        {
            go.GetComponent<ResolverWalker>().movespeed = 6;
            go.AddComponent<Patrolling>();
            go.AddComponent<RollerBot>();
        });

        /// <summary>Hangs where it is put: flames out of its top, lasers down at players below.</summary>
        public static readonly GameObject EngineBot = Robot<ResolverFloater>("engine bot", 4, new Vector2(0.6f, 0.6f), go =>
        {
            go.GetComponent<ResolverFloater>().weight = 0;
            go.AddComponent<SFX>();
            go.Add<EngineBot>(e =>
            {
                e.laserShooter = Obj("laser", go.transform).Add<BulletShooter>(s => s.prefab = Laser);
                e.fireShooter = Obj("flame", go.transform).Add<BulletShooter>(s => s.prefab = Flame);
            });
        });

        /// <summary>Sticks to the nearest block and aims its cannon at the closest player.</summary>
        public static readonly GameObject WallTurret = Robot<ResolverWalker>("wall turret", 3, new Vector2(0.5f, 0.5f), go =>
        {
            go.Add<BulletShooter>(s => s.prefab = Shot);
            go.Add<WallTurret>(t => t.canon = Prefabs.Part(go.transform, "canon", Vector2.up));
        });

        /// <summary>A robot part adrift: it only sways about where it was put, and blows up once smoking.</summary>
        public static readonly GameObject Drone = Robot<ResolverFloater>("robot drone", 3, new Vector2(0.6f, 0.6f), go =>
        {
            go.GetComponent<ResolverFloater>().weight = 0;
            go.AddComponent<MovingSolid>();
            go.Add<MovingRobotPart>(m => m.movement = new Vector2(3, 2));
        });

        /// <summary>Holds a robot or the brain outside a hatch until it is shot open or its time runs out.</summary>
        public static readonly GameObject Dome = MakeDome();

        /// <summary>The boss's brain: hits on it hurt the boss (RobotBossBrain adds the boss to its hitbox).</summary>
        public static readonly GameObject Brain = MakeBrain();

        /// <summary>A robot enemy: at 2 HP or less it smokes, then blows up (RobotBase with its explosion).</summary>
        static GameObject Robot<T>(string name, float hp, Vector2 size, System.Action<GameObject> parts) where T : Resolver
        {
            GameObject go = Bodies.Enemy<T>(name, hp, size);
            parts(go);
            go.Add<RobotBase>(r => r.explosion = go.Add<BulletShooter>(s => s.prefab = Explosion));
            return go;
        }

        static GameObject MakeDome()
        {
            GameObject go = Bodies.Agent("dome", 3, 1);
            go.Resolver<Resolver>(new Vector2(1, 1), r => r.collisionType = r.defaultColType = Resolver.CollisionType.disabled);
            go.Hitbox(new Vector2(2, 2));
            go.AddComponent<RobotBossDome>();
            return go;
        }

        static GameObject MakeBrain()
        {
            GameObject go = Bodies.Agent("brain", 999, 1);
            go.Resolver<Resolver>(new Vector2(0.5f, 0.5f), r => { r.collisionType = r.defaultColType = Resolver.CollisionType.ghost; r.weight = 0; });
            GameObject tether = Obj("tether", go.transform);
            tether.Add<LineRenderer>(l => l.startWidth = l.endWidth = 0.3f);
            tether.AddComponent<Noodle>();
            go.Add<RobotBossBrain>(b =>
            {
                b.colors.Add(go.GetComponent<ColorBrain>());
                b.hitbox = go.Hitbox(new Vector2(1.5f, 1.5f));
            });
            return go;
        }
    }
}

