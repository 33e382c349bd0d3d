using UnityEngine;
using static Build;

/// <summary>The Waterworld world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Waterworld(WorldPopulator p)
    {
    }

    static void WaterworldBoss()
    {
    }
}
