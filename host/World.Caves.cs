using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>The Caves world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    /// <summary>
    /// Bats hover in the air and under the roof, chicken legs and pigeons walk the ground, blobbers
    /// hop and stick to floors, walls and roofs; from difficulty 3 blessed ones join them.
    /// </summary>
    static void Caves(WorldPopulator p)
    {
        GameObject bat = CaveBat(), blobber = CaveBlobber();
        GameObject blessedBat = Blessed(CaveBat()), blessedBlobber = Blessed(CaveBlobber());
        p.groundEnemies = new List<GameObject> { CaveChickenLegs(), CavePigeon(), blobber };
        p.airEnemies = new List<GameObject> { bat };
        p.roofEnemies = new List<GameObject> { bat, blobber };
        p.wallEnemies = new List<GameObject> { blobber };
        p.groundEnemiesHard = new List<GameObject> { blessedBlobber };
        p.airEnemiesHard = new List<GameObject> { blessedBat };
        p.roofEnemiesHard = new List<GameObject> { blessedBat };
        p.wallEnemiesHard = new List<GameObject> { blessedBlobber };
    }

    static GameObject CaveEnemy<TResolver, TScript>(string name, float hp, Vector2 size, int idleframes, System.Action<TResolver> set = null)
        where TResolver : Resolver where TScript : Component
    {
        GameObject go = Bodies.Enemy<TResolver>(name, hp, size, idleframes);
        go.GetComponent<ColorBrain>().value = ColorBrain.Value.enemy;
        set?.Invoke(go.GetComponent<TResolver>());
        go.AddComponent<TScript>();
        return go;
    }

    static GameObject CaveBat()
    {
        return CaveEnemy<ResolverFloater, Bat>("bat", 2, new Vector2(0.4f, 0.4f), 6, r => { r.weight = 0; r.movespeed = 9; });
    }

    /// <summary>A blob on a plain resolver; it steps its own physics as a ball.</summary>
    static GameObject CaveBlobber()
    {
        return CaveEnemy<Resolver, Blobber>("blobber", 3, new Vector2(0.45f, 0.45f), 1, r => r.collisionType = Resolver.CollisionType.ballLike);
    }

    /// <summary>A harmless bird that hops about and flies off from players.</summary>
    static GameObject CavePigeon()
    {
        GameObject go = CaveEnemy<ResolverFloater, Pigeon>("pigeon", 1, new Vector2(0.35f, 0.35f), 6, r => r.movespeed = 15);
        go.GetComponentInChildren<Hitbox>().harmless = true;
        return go;
    }

    static GameObject Blessed(GameObject enemy)
    {
        enemy.name = "blessed " + enemy.name;
        enemy.GetComponent<Enemy>().blessed = true;
        return enemy;
    }

    /// <summary>
    /// A body on two noodle legs that patrols the ground; it is a robot underneath (smokes and
    /// blows up when low), and its animator sits on the bobbing body child.
    /// </summary>
    static GameObject CaveChickenLegs()
    {
        GameObject go = Prefab("chicken legs");
        go.layer = Layers.Agent;
        GameObject body = Obj("body", go.transform);
        SpriteChild(body.transform, "sprite");
        Anim anim = body.Add<Anim>(a => a.idleframes = 6);
        body.Add<ColorBrain>(c => c.value = ColorBrain.Value.enemy);
        go.Add<Agent>(a => a.hp = 5);
        go.Resolver<ResolverWalker>(new Vector2(0.5f, 3));
        go.Hitbox(new Vector2(1.4f, 1.4f));
        go.AddComponent<Enemy>();
        go.Add<BulletShooter>(s => s.prefab = CaveExplosion);
        go.AddComponent<RobotBase>();
        go.AddComponent<Patrolling>();
        go.Add<ChickenLegs>(c => c.anim = anim);
        foreach (float x in new[] { -0.3f, 0.3f })
        {
            GameObject leg = Obj("leg", go.transform, new Vector2(x, 0));
            leg.AddComponent<LineRenderer>();
            leg.AddComponent<Noodle>();
            leg.Add<NoodleLeg>(l => l.legLength = 3.5f);
        }
        return go;
    }

    static GameObject caveExplosion;
    static GameObject CaveExplosion => caveExplosion ??= Gear.Bullet<Explosion>("chicken legs explosion");

    /// <summary>
    /// The caves boss: a big crow standing in a walled arena. The players come in on the left,
    /// the exit snake waits on the right and opens once BossDeath has run its course.
    /// </summary>
    static void CavesBoss()
    {
        Levels.Row(-32, 32, -1);
        Levels.Row(-32, 32, 37);
        Levels.Column(-32, 1, 35);
        Levels.Column(32, 1, 35);
        Entrance(new Vector2(-25, 3)).ROT = -45;
        Exit(new Vector2(26, 2));
        Obj("caves boss level").Add<CavesBossLevel>(l => l.platform = Blank);

        var blood = new List<Transform>();
        Agent crow = BigCrow(new Vector2(8, 0), blood);
        Obj("boss death", null, new Vector2(8, 10)).Add<BossDeath>(d =>
        {
            d.boss = crow;
            d.ghostIndex = 0;
            d.bloodTransforms = blood;
        });
    }

    /// <summary>
    /// The crow's Agent holds the boss's health and has no resolver of its own; the torso, head and
    /// feet move themselves as separate children. Head and torso are hit for the boss, the feet
    /// are armoured spikes. Hips and neck are wires drawn to the feet and head.
    /// </summary>
    static Agent BigCrow(Vector2 pos, List<Transform> blood)
    {
        GameObject root = Obj("big crow", null, pos);
        root.layer = Layers.Agent;
        SpriteChild(root.transform, "sprite");
        root.AddComponent<Anim>();
        Agent agent = root.Add<Agent>(a => a.hp = 40);

        GameObject torso = CrowPart(root.transform, "torso", new Vector2(0, 7));
        torso.Resolver<ResolverFloater>(new Vector2(1.5f, 1.5f), r => r.weight = 0);
        torso.Add<BirdBossPart>(b => { b.rotation = 4; b.speed = 1; });
        CrowHitbox(torso.transform, agent, new Vector2(4, 3.5f));
        GameObject head = CrowPart(root.transform, "head", new Vector2(3, 12));
        head.Resolver<ResolverFloater>(new Vector2(1, 1), r => r.weight = 0);
        head.Add<BirdBossPart>(b => { b.rotate = false; b.movement = new Vector2(0.3f, 0.3f); });
        CrowHitbox(head.transform, agent, new Vector2(2.5f, 2.5f));
        blood.Add(torso.transform);
        blood.Add(head.transform);

        BirdBossPart Wing(string name, float x)
        {
            GameObject wing = CrowPart(torso.transform, name, new Vector2(x, 0.5f));
            wing.AddComponent<BigCrowWing>();
            return wing.Add<BirdBossPart>(b => { b.rotation = 10; b.movement = new Vector2(0.1f, 0.2f); b.speed = 1; });
        }
        BigCrowFoot Foot(string name, float x)
        {
            GameObject foot = CrowPart(root.transform, name, new Vector2(x, 0.6f));
            foot.Resolver<ResolverWalker>(new Vector2(0.6f, 0.6f));
            CrowHitbox(foot.transform, agent, new Vector2(1.5f, 1.2f), h => { h.spiky = true; h.shootable = false; });
            Transform hip = Obj(name + " hip", torso.transform, new Vector2(x * 0.5f, -1)).transform;
            CrowWire(hip, foot.transform, 7);
            blood.Add(foot.transform);
            return foot.Add<BigCrowFoot>(f => { f.legConnection = hip; f.maxLength = 2.5f; });
        }

        BigCrowTorso body = torso.Add<BigCrowTorso>(t =>
        {
            t.leftWing = Wing("left wing", -2);
            t.rightWing = Wing("right wing", 2);
            t.left = Foot("left foot", -3);
            t.right = Foot("right foot", 3);
        });
        body.head = head.Add<BigCrowHead>(h =>
        {
            h.torso = body;
            h.agent = agent;
            h.beak = CrowPart(head.transform, "beak", new Vector2(1, 0)).Add<BirdBossPart>(b => { b.rotation = 15; b.movement = new Vector2(0.1f, 0); });
            h.neck = CrowWire(Obj("neck", torso.transform, new Vector2(0.5f, 1.5f)).transform, head.transform, 6);
        });

        // Its "goblins" are blobbers: thrown out stunned, they hop off once they land.
        root.Add<BigCrow>(c =>
        {
            c.bat_prefab = CaveBat();
            c.goblin_prefab = CaveBlobber();
            c.butthole = Obj("butthole", torso.transform, new Vector2(-2, -1)).transform;
        });
        return agent;
    }

    /// <summary>A moving part with its sprite child; "idle" is one frame (the head's hurt and leer follow it).</summary>
    static GameObject CrowPart(Transform parent, string name, Vector2 localPos)
    {
        GameObject part = Obj(name, parent, localPos);
        SpriteChild(part.transform, "sprite");
        part.Add<Anim>(a => a.idleframes = 1);
        part.Add<ColorBrain>(c => c.value = ColorBrain.Value.enemy);
        return part;
    }

    static Hitbox CrowHitbox(Transform part, Agent boss, Vector2 size, System.Action<Hitbox> set = null)
    {
        GameObject box = Obj("hitbox", part);
        box.layer = Layers.Agent;
        box.Add<BoxCollider2D>(c => c.size = size);
        return box.Add<Hitbox>(h => { h.agents.Add(boss); set?.Invoke(h); });
    }

    static HangingWire CrowWire(Transform from, Transform to, float length)
    {
        from.gameObject.AddComponent<LineRenderer>();
        from.gameObject.AddComponent<Noodle>();
        from.gameObject.Add<ColorBrain>(c => c.value = ColorBrain.Value.enemy);
        return from.gameObject.Add<HangingWire>(w => { w.end = to; w.length = length; });
    }
}
