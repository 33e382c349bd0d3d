using UnityEngine;
using static Build;

/// <summary>The Gutsland world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Gutsland(WorldPopulator p)
    {
    }

    static void GutslandBoss()
    {
    }
}
