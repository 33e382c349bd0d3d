using UnityEngine;
using static Build;

/// <summary>The Caves world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Caves(WorldPopulator p)
    {
    }

    static void CavesBoss()
    {
    }
}
