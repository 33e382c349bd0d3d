using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// Facade over the active platform: the manager the settings name, its user, storage and social
    /// modules, the features of this build, system messages, and PlayerPrefs kept in platform storage.
    /// </summary>
    public static class Platform
    {
        private static PlatformSystemMessengerBase systemMessenger;

        public static bool IsInitialized { get; private set; }
        public static PlatformSettings Settings { get; private set; }
        public static PlatformFeatures Features { get; private set; }
        public static PlatformManager Manager { get; private set; }
        public static IPlatformUserModule User => Manager != null ? Manager.User : null;
        public static IPlatformStorageModule Storage => Manager != null ? Manager.Storage : null;
        public static IPlatformSocialModule Social => Manager != null ? Manager.Social : null;
        public static bool IsGameConstrained => Manager != null && Manager.IsGameConstrained;
        public static bool IsGameSuspended => Manager != null && Manager.IsGameSuspended;

        /// <summary>
        /// The game's messenger component in the scene; found on first use.
        /// </summary>
        public static PlatformSystemMessengerBase SystemMessenger
        {
            get
            {
                if (!systemMessenger)
                    systemMessenger = UnityEngine.Object.FindObjectOfType<PlatformSystemMessengerBase>();
                return systemMessenger;
            }
        }

        public static event Action OnStorageAvailable;
        public static event Action OnStorageUnavailable;

        public static void TriggerOnStorageAvailable() => OnStorageAvailable?.Invoke();
        public static void TriggerOnStorageUnavailable() => OnStorageUnavailable?.Invoke();

        /// <summary>
        /// Creates the manager the settings name on a persistent GameObject; later calls do nothing.
        /// </summary>
        public static void Init()
        {
            if (IsInitialized)
                return;

            Settings = PlatformSettings.Load();
            Features = new PlatformFeatures(Settings.Current);

            // The manager creates and initialises its modules as it wakes.
            var go = new GameObject("Platform");
            UnityEngine.Object.DontDestroyOnLoad(go);

            switch (Settings.Platform)
            {
                case PlatformKey.STEAM: Manager = go.AddComponent<SteamPlatformManager>(); break;
                case PlatformKey.GALAXY: Manager = go.AddComponent<GogPlatformManager>(); break;
                case PlatformKey.NONE: Manager = go.AddComponent<StandalonePlatformManager>(); break;
                default: Manager = go.AddComponent<NoopPlatformManager>(); break;
            }

            Debug.Log($"[Platform] {Settings.Platform}: {Manager.GetType().Name}");
            IsInitialized = true;
        }

        /// <summary>
        /// Key and value store like Unity's, held in memory and saved as one file in platform storage.
        /// </summary>
        public static class PlayerPrefs
        {
            public const string FileName = "playerprefs.json";

            private static Dictionary<string, int> ints = new Dictionary<string, int>();
            private static Dictionary<string, float> floats = new Dictionary<string, float>();
            private static Dictionary<string, string> strings = new Dictionary<string, string>();

            private class Data
            {
                public Dictionary<string, int> Ints { get; set; }
                public Dictionary<string, float> Floats { get; set; }
                public Dictionary<string, string> Strings { get; set; }
            }

            public static bool HasKey(string key) => ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key);

            public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;
            public static float GetFloat(string key, float defaultValue) => floats.TryGetValue(key, out float v) ? v : defaultValue;
            public static string GetString(string key, string defaultValue) => strings.TryGetValue(key, out string v) ? v : defaultValue;

            public static void SetInt(string key, int value) => ints[key] = value;
            public static void SetFloat(string key, float value) => floats[key] = value;
            public static void SetString(string key, string value) => strings[key] = value;

            public static void DeleteKey(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); }

            public static void Save()
            {
                var data = new Data { Ints = ints, Floats = floats, Strings = strings };
                Storage.SaveText(FileName, JsonSerializer.Serialize(data));
            }

            /// <summary>
            /// The keys are replaced by the file's when the load succeeds; a missing or unreadable file
            /// leaves them.
            /// </summary>
            public static AsyncRequest Load()
            {
                StorageRequest request = Storage.LoadText(FileName);
                request.ContinueWith(() =>
                {
                    if (request.IsFail)
                        return;

                    Data data;
                    try { data = JsonSerializer.Deserialize<Data>(request.Text); }
                    catch (JsonException) { return; }
                    if (data == null)
                        return;
                    ints = data.Ints ?? new Dictionary<string, int>();
                    floats = data.Floats ?? new Dictionary<string, float>();
                    strings = data.Strings ?? new Dictionary<string, string>();
                });
                return request;
            }
        }
    }
}
