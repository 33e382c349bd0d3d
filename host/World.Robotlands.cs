using UnityEngine;
using static Build;

/// <summary>The Robotlands world: its enemies for the generated levels, and its boss arena.</summary>
static partial class Scenes
{
    static void Robotlands(WorldPopulator p)
    {
    }

    static void RobotlandsBoss()
    {
    }
}
