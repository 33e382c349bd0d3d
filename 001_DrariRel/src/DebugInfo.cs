using UnityEngine;

/// <summary>
/// Game messages for whoever watches the log, such as unlocked achievements.
/// </summary>
public static class DebugInfo
{
    public static void Say(string message)
    {
        Debug.Log("[Info] " + message);
    }
}
