using System;
using UnityEngine;

/// <summary>
/// Small helpers for making scene objects and prefab templates the way the editor would.
/// </summary>
static class Build
{
    /// <summary>The blank placeholder every missing piece of art uses.</summary>
    public static readonly Sprite Blank = new Sprite("blank");

    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector2 localPos)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPos;
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set) where T : Component
    {
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static SpriteRenderer Sprite(this GameObject go)
    {
        return go.Add<SpriteRenderer>(r => r.sprite = Blank);
    }

    /// <summary>A child holding a blank sprite, the way art sits under an object.</summary>
    public static SpriteRenderer SpriteChild(Transform parent, string name, Vector2 localPos = default)
    {
        return Obj(name, parent, localPos).Sprite();
    }

    public static GameObject Prefab(string name)
    {
        return Engine.Prefab(name);
    }
}

/// <summary>The physics layers the game's masks name.</summary>
static class Layers
{
    public const int Solid = 8, Platform = 9, Agent = 10, Water = 11, Lightable = 12;
}

/// <summary>Sets a private inspector field ([SerializeField]), as the editor does.</summary>
static class Inspector
{
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .SetValue(target, value);
    }
}
