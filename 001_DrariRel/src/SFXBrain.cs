using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays FMOD events by "folder/name" path and keeps the cells it started until they stop or
/// their owner is gone.
/// </summary>
public static class SFXBrain
{
    public static bool DISABLED = false;

    private static string eventRoot = "event:/";

    // Values of the global "World" parameter, which picks the world's variant of shared sounds.
    private const float CAVE_WORLD = 0, ROBOT_WORLD = 1, GUTS_WORLD = 2, WATER_WORLD = 3,
        DEATH_WORLD = 4, BONUS_WORLD = 5, FRIEND_LEVEL = 6;

    private static List<SFXCell> cells = new List<SFXCell>();

    public static SFXCell Play(string path)
    {
        return Play(path, null);
    }

    public static SFXCell Play(string path, MonoBehaviour owner)
    {
        return Begin(Create(path, owner));
    }

    public static SFXCell Play(string path, MonoBehaviour owner, string param, float value)
    {
        SFXCell cell = Create(path, owner);
        cell.SetParameter(param, value);
        return Begin(cell);
    }

    public static SFXCell Play(string path, MonoBehaviour owner, string param, float value, string param2, float value2)
    {
        SFXCell cell = Create(path, owner);
        cell.SetParameter(param, value);
        cell.SetParameter(param2, value2);
        return Begin(cell);
    }

    private static SFXCell Create(string path, MonoBehaviour owner)
    {
        // While disabled the cell holds an empty instance, so callers can still Stop it.
        if (DISABLED)
            return new SFXCell(default, owner);

        SFXCell cell = new SFXCell(RuntimeManager.CreateInstance(eventRoot + path), owner);
        cell.clip.setVolume(GameSettings.SFXVOLUME);
        if (owner != null)
            cell.clip.set3DAttributes(RuntimeUtils.To3DAttributes(owner.transform));
        return cell;
    }

    private static SFXCell Begin(SFXCell cell)
    {
        if (!DISABLED)
        {
            cell.clip.start();
            cells.Add(cell);
        }
        return cell;
    }

    public static void SetGlobalParam(string name, float value)
    {
        RuntimeManager.StudioSystem.setParameterByName(name, value);
    }

    public static void SetCaveWorld() { SetGlobalParam("World", CAVE_WORLD); }
    public static void SetRobotWorld() { SetGlobalParam("World", ROBOT_WORLD); }
    public static void SetGutsWorld() { SetGlobalParam("World", GUTS_WORLD); }
    public static void SetWaterWorld() { SetGlobalParam("World", WATER_WORLD); }
    public static void SetDeathWorld() { SetGlobalParam("World", DEATH_WORLD); }
    public static void SetBonusWorld() { SetGlobalParam("World", BONUS_WORLD); }
    public static void SetFriendLevel() { SetGlobalParam("World", FRIEND_LEVEL); }

    /// <summary>
    /// Stops the sounds whose owner is gone (ownerless sounds included) and drops every cell that
    /// no longer plays.
    /// </summary>
    public static void FreeUpCells()
    {
        for (int i = cells.Count - 1; i >= 0; i--)
        {
            if (cells[i].owner == null)
                cells[i].Stop();
            if (!cells[i].PLAYING)
                cells.RemoveAt(i);
        }
    }

    /// <summary>
    /// Runs after the new scene is built, when the previous scene's owners are destroyed, so their
    /// sounds stop here; owners kept across the load keep theirs.
    /// </summary>
    public static void NewLevel()
    {
        FreeUpCells();
    }
}
