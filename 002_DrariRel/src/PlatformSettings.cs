using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// The platform configuration shipped with the game (StreamingAssets/PlatformSettings.json):
    /// which platform to run, its features, storage and Steam settings, and the tables that map
    /// the game's achievement and rich-presence keys to the platform's ids.
    /// </summary>
    public class PlatformSettings
    {
        public const string FileName = "PlatformSettings.json";

        public string Platform { get; set; } = PlatformKey.NONE;
        public Dictionary<string, PlatformFeatureSettings> Platforms { get; set; } = new Dictionary<string, PlatformFeatureSettings>();
        public StandaloneSettings Standalone { get; set; } = new StandaloneSettings();
        public SteamSettings Steam { get; set; } = new SteamSettings();
        public AchievementDatabase Achievements { get; set; }
        public AchievementDatabase RichPresence { get; set; }

        /// <summary>
        /// The feature settings of the platform this build runs as.
        /// </summary>
        [JsonIgnore]
        public PlatformFeatureSettings Current =>
            Platforms.TryGetValue(Platform, out PlatformFeatureSettings settings) ? settings : new PlatformFeatureSettings();

        public static PlatformSettings Load()
        {
            string path = Path.Combine(Application.streamingAssetsPath, FileName);
            var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };
            return JsonSerializer.Deserialize<PlatformSettings>(File.ReadAllText(path), options);
        }
    }

    public class PlatformFeatureSettings
    {
        public FeatureMask Features { get; set; }
        public string UserPrefix { get; set; } = "user";
        public Rewired.ControllerType DefaultControllerType { get; set; } = Rewired.ControllerType.Keyboard;
    }

    public class StandaloneSettings
    {
        public FilePathRoot StorageRoot { get; set; } = FilePathRoot.PersistentDataPath;
    }

    public class SteamSettings
    {
        public uint AppID { get; set; }
    }

    /// <summary>
    /// Maps the game's keys to a platform's ids; the name keeps the spelling its callers use.
    /// </summary>
    public class AchievementDatabase
    {
        public Dictionary<string, string> Steam { get; set; } = new Dictionary<string, string>();

        public string GetSteamAchivementID(string key)
        {
            return key != null && Steam.TryGetValue(key, out string id) ? id : null;
        }
    }

    public static class FilePathRootExtensions
    {
        public static string Path(this FilePathRoot root)
        {
            switch (root)
            {
                case FilePathRoot.DataPath: return Application.dataPath;
                case FilePathRoot.PersistentDataPath: return Application.persistentDataPath;
                case FilePathRoot.StreamingAssetsPath: return Application.streamingAssetsPath;
                default: throw new ArgumentException("No storage root set.", nameof(root));
            }
        }
    }
}
