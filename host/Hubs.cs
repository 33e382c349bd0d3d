using UnityEngine;
using static Build;

/// <summary>The hand-built scenes between the worlds: the hub, level select, bonus rooms and shop.</summary>
static partial class Scenes
{
    static void DeathsLair()
    {
    }

    static void LevelSelect()
    {
    }

    static void ExtraLevel(string world)
    {
    }

    static void CoinTunnel()
    {
    }

    static void Shop()
    {
    }

    static void FriendLevel()
    {
    }
}
