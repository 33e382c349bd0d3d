using UnityEngine;
using static Build;

/// <summary>The level pieces the level scripts place: tiles, platforms, blueberries.</summary>
static class Levels
{
    public static readonly GameObject Solid = Bodies.Tile("solid", Layers.Solid);
    public static readonly GameObject Breakable = Bodies.Tile("breakable", Layers.Solid, true);
    public static readonly GameObject Platform = Bodies.Tile("platform", Layers.Platform);
    public static readonly GameObject Blueberry = Blueberries();

    static GameObject Blueberries()
    {
        GameObject go = Bodies.Agent("blueberry");
        go.Resolver<ResolverFloater>(new Vector2(0.5f, 0.5f));
        go.Hitbox(Vector2.one);
        go.AddComponent<Enemy>();
        return go;
    }
}
