/*
 * Declares the shared platform types: a flag set of optional features and build kinds, the states
 * an async request moves through, the roots a file path can be resolved against, and the init and
 * teardown hooks that each platform module implements.
 */
using Rewired;
using System;
using UnityEngine;

namespace DrariRel
{
    [Flags]
    public enum FeatureMask
    {
        MouseAimOption = 1 << 0,
        ManualQuitGame = 1 << 1,
        LiveLocalizationUpdate = 1 << 2,
        LanguageOption = 1 << 3,
        BrightnessOption = 1 << 4,
        ToggleFullScreen = 1 << 5,
        ResolutionOptionValid = 1 << 6,
        DevelopmentBuild = 1 << 7,
        ReleaseBuild = 1 << 8,
        DemoBuild = 1 << 9,
        /// <summary>
        /// The members are listed out of bit order, but each one still holds a single distinct bit
        /// from 0 to 14, so any combination of them can be told apart.
        /// </summary>
        FullGame = 1 << 11,
        ChangeUsers = 1 << 10,
        OpenUrls = 1 << 12,
        OnlineLeaderboards = 1 << 13,
        LocalLeaderboards = 1 << 14
    }

    [Flags]
    public enum AsyncRequestState
    {
        /// <summary>
        /// Idle is zero, so HasFlag(Idle) is true for every value; test for idle with == instead.
        /// </summary>
        Idle = 0,
        Started = 1 << 0,
        Success = 1 << 1,
        Fail = 1 << 2,
    }

    public enum FilePathRoot
    {
        None = 0,
        DataPath = 1,
        PersistentDataPath = 2,
        StreamingAssetsPath = 3,
    }

    /// <summary>
    /// Interface for all Platform modules.
    /// </summary>
    public interface IPlatformModule
    {
        void OnInit(PlatformManager manager);
        void OnPlatformDestroyed();
    }
}
