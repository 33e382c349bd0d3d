using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Steps the engine stand-in's frames for tests; every test shares the one engine and platform.
/// </summary>
static class Loop
{
    static Loop()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "drarirel-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    public static string SaveRoot => Application.persistentDataPath;

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step();
    }

    /// <summary>Steps frames until the condition holds; fails the test after max frames.</summary>
    public static void Until(Func<bool> condition, int max = 600, Func<string> state = null)
    {
        for (int i = 0; i < max && !condition(); i++)
            Engine.Step();
        Assert.True(condition(), "condition not reached in " + max + " frames " + state?.Invoke());
    }
}
