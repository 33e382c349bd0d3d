using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>The Gutsland world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Gutsland(WorldPopulator p)
    {
        GameObject bacteria = GutsFloater("bacteria", 1, 0.4f, 6, 6);
        bacteria.AddComponent<Bacteria>();

        GameObject eye = GutsFloater("crying eye", 3, 0.6f, 16, 4);
        eye.GetComponent<Anim>().handleRotation = true;
        eye.Add<CryingEye>(e =>
        {
            e.iris = Prefabs.Part(eye.transform, "iris");
            e.irisMovement = new Vector2(0.3f, 0.25f);
            e.tears = Obj("tears", eye.transform).Add<BulletShooter>(s => s.prefab = Tear());
        });

        GameObject roller = Bodies.Enemy<ResolverWalker>("roller", 3, new Vector2(0.5f, 0.5f), 6);
        roller.GetComponent<ResolverWalker>().movespeed = 6;
        roller.GetComponent<Anim>().handleRotation = true;
        roller.AddComponent<Patrolling>();
        roller.AddComponent<Roller>();

        GameObject tumor = GutsFloater("tumor", 6, 0.75f, 7, 5);
        tumor.Add<Tumor>(t => t.bacteriaPrefab = bacteria);

        p.groundEnemies.Add(roller);
        p.roofEnemies.Add(roller);
        p.wallEnemies.Add(roller);
        p.airEnemies.AddRange(new[] { bacteria, eye });
        p.airEnemiesHard.Add(tumor);
    }

    /// <summary>A weightless enemy that drifts and bounces through the guts.</summary>
    static GameObject GutsFloater(string name, float hp, float size, int idleframes, float speed)
    {
        GameObject go = Bodies.Enemy<ResolverFloater>(name, hp, Vector2.one * size, idleframes);
        ResolverFloater r = go.GetComponent<ResolverFloater>();
        r.weight = 0;
        r.movespeed = speed;
        return go;
    }

    /// <summary>A slow tear that falls as it flies.</summary>
    static GameObject Tear()
    {
        return Gear.Bullet<Bullet>("tear", b => { b.movespeed = 12; b.weight = 12; b.width = 0.3f; });
    }

    /// <summary>
    /// The face boss in a walled arena: upper jaw (which the face moves), mouth and two eyes as
    /// face parts around the shared health agent, whose death BossDeath plays out. The eyes are
    /// enemies, so BossDeath's sweep of the enemies stops their fire; the jaws spin on.
    /// </summary>
    static void GutslandBoss()
    {
        const int halfWidth = 15, floorY = -7, roofY = 8;
        for (int x = -halfWidth; x <= halfWidth; x++)
        {
            GutsTile(x, floorY);
            GutsTile(x, roofY);
        }
        for (int y = floorY + 1; y < roofY; y++)
        {
            GutsTile(-halfWidth, y);
            GutsTile(halfWidth, y);
        }
        foreach (int x in new[] { -8, -7, -6, 6, 7, 8 }) GutsTile(x, -3, Levels.Platform);

        Obj("level").Add<GutsBossLevel>(l => l.platform = Blank);
        Obj("bounds", null, new Vector2(0, 1)).Add<LevelBounds>(b => b.size = new Vector2((halfWidth - 1) * 4, (roofY - floorY - 1) * 2));
        Entrance(new Vector2(-24, floorY * 2 + 2));
        Exit(new Vector2(24, floorY * 2 + 2));

        GameObject boss = Obj("guts boss");
        // The face's Agent has no Resolver: it only holds the boss's health and rides the upper jaw.
        GameObject faceObj = Obj("face", boss.transform, new Vector2(0, 4));
        Agent face = faceObj.Add<Agent>(a => a.hp = 60);

        GutsFacePart upperJaw = FacePart(boss.transform, "upper jaw", new Vector2(0, 4), new Vector2(8, 3), face, 4, -1.2f);
        upperJaw.keepPositionWithFace = false;
        faceObj.Add<GutsFace>(f => f.upperJaw = upperJaw.GetComponent<Agent>());

        GutsFacePart mouth = FacePart(boss.transform, "mouth", new Vector2(0, 0), new Vector2(7, 2.5f), face, 4, 1);
        mouth.gameObject.AddComponent<GutsBossMouth>();
        var parts = new List<Transform> { upperJaw.transform, mouth.transform };
        foreach (int side in new[] { -1, 1 })
        {
            GutsFacePart eye = FacePart(boss.transform, side < 0 ? "left eye" : "right eye", new Vector2(side * 5, 8), new Vector2(3, 3), face, 0, 0);
            eye.parent = upperJaw;
            eye.gameObject.Add<Enemy>(e => e.dropCoins = false);
            eye.gameObject.Add<GutsBossEye>(e =>
            {
                e.eyewhite = SpriteChild(eye.transform, "eye white");
                e.pupil = SpriteChild(eye.transform, "pupil");
                e.pupilMovement = new Vector2(0.6f, 0.6f);
                e.bullets = Obj("bullets", eye.transform).Add<BulletShooter>(s => s.prefab = Gear.Bullet<Bullet>("guts bullet"));
                e.tears = Obj("tears", eye.transform).Add<BulletShooter>(s => s.prefab = Tear());
            });
            parts.Add(eye.transform);
        }
        var agents = new List<Agent> { face };
        foreach (Transform part in parts) agents.Add(part.GetComponent<Agent>());
        foreach (BulletShooter shooter in boss.GetComponentsInChildren<BulletShooter>()) shooter.avoidList.AddRange(agents);

        Obj("boss death", null, new Vector2(0, 4)).Add<BossDeath>(d =>
        {
            d.boss = face;
            d.ghostIndex = 2;
            d.bloodTransforms = parts;
        });
    }

    static void GutsTile(int x, int y, GameObject prefab = null)
    {
        GameObject tile = Levels.Place(prefab ?? Levels.Solid, new Vector2(x * 2, y * 2));
        tile.GetComponent<SolidVisuals>().tileType = SolidVisuals.TileType.guts;
    }

    /// <summary>
    /// A piece of the face: it floats through walls, and its hitbox hurts both itself (dropping
    /// a tooth) and the face's health agent.
    /// </summary>
    static GutsFacePart FacePart(Transform boss, string name, Vector2 pos, Vector2 size, Agent face, int teeth, float teethY)
    {
        GameObject go = Obj(name, boss, pos);
        go.layer = Layers.Agent;
        SpriteChild(go.transform, "sprite");
        go.Add<Anim>(a => { a.idleframes = 4; a.handleRotation = true; });
        go.AddComponent<ColorBrain>();
        go.Add<Agent>(a => a.hp = 999);
        go.Resolver<ResolverFloater>(Vector2.one, r => { r.collisionType = Resolver.CollisionType.ghost; r.weight = 0; });
        go.Hitbox(size, h => h.agents = new List<Agent> { go.GetComponent<Agent>(), face });
        for (int i = 0; i < teeth; i++)
            SpriteChild(go.transform, "tooth " + i, new Vector2((i - (teeth - 1) * 0.5f) * 1.5f, teethY)).gameObject.AddComponent<GutsFaceTooth>();
        return go.AddComponent<GutsFacePart>();
    }
}
