using UnityEngine;
using static Build;

/// <summary>The level pieces the level scripts place: tiles, platforms, blueberries, dressing.</summary>
static class Levels
{
    public static readonly GameObject Solid = Bodies.Tile("solid", Layers.Solid);
    public static readonly GameObject Breakable = Bodies.Tile("breakable", Layers.Solid, true);
    public static readonly GameObject Platform = Bodies.Tile("platform", Layers.Platform);
    public static readonly GameObject Blueberry = Blueberries();
    public static readonly GameObject Dressing = Prefab("dressing").Sprite().gameObject;

    /// <summary>A piece placed in a hand-built scene.</summary>
    public static GameObject Place(GameObject prefab, Vector2 pos) => Object.Instantiate(prefab, pos, Quaternion.identity);

    /// <summary>Solid tiles centred at height y, every 2 units from x0 to x1.</summary>
    public static void Row(float x0, float x1, float y)
    {
        for (float x = x0; x <= x1; x += 2) Place(Solid, new Vector2(x, y));
    }

    /// <summary>Solid tiles centred at x, every 2 units from y0 to y1.</summary>
    public static void Column(float x, float y0, float y1)
    {
        for (float y = y0; y <= y1; y += 2) Place(Solid, new Vector2(x, y));
    }

    static GameObject Blueberries()
    {
        GameObject go = Bodies.Agent("blueberry");
        go.Resolver<ResolverFloater>(new Vector2(0.5f, 0.5f));
        go.Hitbox(Vector2.one);
        go.AddComponent<Enemy>();
        return go;
    }
}
