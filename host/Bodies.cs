using System;
using UnityEngine;
using static Build;

/// <summary>
/// Agents as the game builds them: a sprite child for the animator, the Agent, its Resolver and,
/// for things that can be hit, a hitbox child with a collider on the agent layer.
/// </summary>
static class Bodies
{
    public static GameObject Agent(string name, float hp = 1, int idleframes = 1) => AgentParts(Prefab(name), hp, idleframes);

    /// <summary>The same parts on a scene object, its animator keeping its own idle length.</summary>
    public static GameObject SceneAgent(string name, Transform parent, Vector2 localPos, float hp = 1) => AgentParts(Obj(name, parent, localPos), hp, null);

    static GameObject AgentParts(GameObject go, float hp, int? idleframes)
    {
        go.layer = Layers.Agent;
        SpriteChild(go.transform, "sprite");
        Anim anim = go.AddComponent<Anim>();
        if (idleframes.HasValue) anim.idleframes = idleframes.Value;
        go.AddComponent<ColorBrain>();
        go.Add<Agent>(a => a.hp = Mathf.RoundToInt(hp));
        return go;
    }

    public static T Resolver<T>(this GameObject go, Vector2 size, Action<T> set = null) where T : Resolver
    {
        return go.Add<T>(r =>
        {
            r.size = size;
            r.solidLayer = 1 << Layers.Solid;
            r.platformLayer = 1 << Layers.Platform;
            set?.Invoke(r);
        });
    }

    public static Hitbox Hitbox(this GameObject go, Vector2 size, Action<Hitbox> set = null)
    {
        GameObject box = Obj("hitbox", go.transform);
        box.layer = Layers.Agent;
        box.Add<BoxCollider2D>(c => c.size = size);
        return box.Add<Hitbox>(set);
    }

    /// <summary>An enemy: a walking or floating body with a hitbox and the Enemy component.</summary>
    public static GameObject Enemy<TResolver>(string name, float hp, Vector2 size, int idleframes = 6) where TResolver : Resolver
    {
        GameObject go = Agent(name, hp, idleframes);
        go.Resolver<TResolver>(size);
        go.Hitbox(size * 2);
        go.AddComponent<Enemy>();
        return go;
    }

    public static GameObject Tile(string name, int layer, bool breakable = false)
    {
        GameObject go = Prefab(name);
        go.layer = layer;
        go.Sprite();
        go.Add<BoxCollider2D>(c => c.size = new Vector2(2, 2));
        go.Add<Solid>(s => s.breakable = breakable);
        go.Add<SolidVisuals>(v => v.sprites.Add(Blank));
        if (layer == Layers.Platform) go.tag = "Platform";
        return go;
    }
}
