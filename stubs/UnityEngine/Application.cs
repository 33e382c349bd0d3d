// Stand-in for UnityEngine.Application (Unity is not available here): version, data paths,
// Quit (which raises quitting for the host) and OpenURL (which only logs the address).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version => "1.0";

        static readonly string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // A machine with no local data folder keeps the saves in the temp folder, not in the working folder.
        static string dataRoot = Path.Combine(localData.Length > 0 ? localData : Path.GetTempPath(), "DrariRel");

        /// <summary>
        /// Exists whenever it is read, as Unity's does; settable here so a host or a test can point
        /// the game's save files elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataRoot); return dataRoot; }
            set { dataRoot = value; }
        }

        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log($"[Application] OpenURL {url}");
    }
}
