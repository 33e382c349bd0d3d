using UnityEngine;
using static Build;

/// <summary>The death world's end: boss corridor, final boss, end climb, credits, party zone; the demo and the versus arena.</summary>
static partial class Scenes
{
    static void DeathBossCorridor()
    {
    }

    static void FinalBoss()
    {
    }

    static void EndClimb()
    {
    }

    static void Credits()
    {
    }

    static void PartyZone()
    {
    }

    static void SteamDemo()
    {
    }

    static void Arena()
    {
    }
}
