/*
 * Assigns each build target its own bit, so several targets can be combined into one mask.
 */
using System;

namespace DrariRel {
    [Flags]
    public enum PlatformMask {
        /// <summary>
        /// Members run from 1 &lt;&lt; 0 to 1 &lt;&lt; 15, all fitting in an int, and no member
        /// stands for zero.
        /// </summary>
        StandalonePC = 1 << 0,
        StandaloneMacOSX = 1 << 1,
        StandaloneLinux = 1 << 2,
        SteamPC = 1 << 3,
        SteamMacOSX = 1 << 4,
        SteamLinux = 1 << 5,
        GogPC = 1 << 6,
        GogMacOSX = 1 << 7,
        GogLinux = 1 << 8,
        NintendoSwitch = 1 << 9,
        XboxOne = 1 << 10,
        XboxSeriesX = 1 << 11,
        XboxGamepassPC = 1 << 12,
        Playstation4 = 1 << 13,
        Playstation5 = 1 << 14,
        GamecoreConsoles = 1 << 15
    }
}
