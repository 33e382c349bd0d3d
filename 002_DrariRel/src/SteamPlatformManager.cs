using System;
using Steamworks;

namespace DrariRel
{
    /// <summary>
    /// Sets up Steam before the modules start and pumps Steam callbacks every frame.
    /// </summary>
    public class SteamPlatformManager : StandalonePlatformManager
    {
        bool isConstrained;
        bool isInitialized;
        Callback<GameOverlayActivated_t> OverlayCallback;

        protected override void OnBeforeInit()
        {
            // These checks only log, so start-up goes on even if they fail.
            if (!Packsize.Test())
            {
                UnityEngine.Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
            }

            if (!DllCheck.Test())
            {
                UnityEngine.Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
            }

            try
            {
                // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
                // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
                if (Platform.Settings.Steam.AppID != 0)
                {
                    if (SteamAPI.RestartAppIfNecessary((AppId_t)Platform.Settings.Steam.AppID))
                    {
                        UnityEngine.Application.Quit();
                        return;
                    }
                }
            }
            catch (DllNotFoundException e)
            { // We catch this exception here, as it will be the first occurrence of it.
                UnityEngine.Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

                UnityEngine.Application.Quit();
                return;
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            // Valve's documentation for this is located here:
            // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            isInitialized = SteamAPI.Init();
            // On failure isInitialized stays false, so callbacks, shutdown and the overlay hook
            // are all skipped.
            if (!isInitialized)
            {
                UnityEngine.Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
                return;
            }

            UnityEngine.Debug.Log($"[Steamworks.NET] Steam Initialized successfully with AppID:{SteamUtils.GetAppID()}");
        }
        protected override void OnAfterInit()
        {
            if (!isInitialized)
                return;

            OverlayCallback = Callback<GameOverlayActivated_t>.Create(OnGameOverlayStateChanged);
        }

        /// <summary>
        /// Steam call results and callbacks are only delivered while RunCallbacks runs.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (isInitialized)
                SteamAPI.RunCallbacks();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (isInitialized)
                SteamAPI.Shutdown();
        }

        protected override IPlatformSocialModule CreateSocialModule()
        {
            return new SteamSocial();
        }

        protected override IPlatformUserModule CreateUserModule()
        {
            return new SteamUser();
        }

        /// <summary>
        /// The game counts as constrained while the Steam overlay is open.
        /// </summary>
        void OnGameOverlayStateChanged(GameOverlayActivated_t e)
        {
            isConstrained = e.m_bActive != 0;
        }

        internal override bool IsGameConstrained
        {
            get
            {
                return isConstrained;
            }
        }
    }

    /// <summary>
    /// Reads the Steam ID and persona name once at init and is authenticated from then on; sign-in
    /// and sign-out do nothing.
    /// </summary>
    public class SteamUser : IPlatformUserModule
    {
        public bool Authenticated { get; private set; }
        public CSteamID SteamUserID { get; private set; }
        public ulong UserID { get; private set; }
        public string UserName { get; private set; }
        public string PlatformKey { get { return "steam"; } }
        public bool IsSigningIn { get; private set; }

        public void OnInit(PlatformManager manager)
        {
            // Needs SteamAPI.Init to have succeeded first.
            SteamUserID = Steamworks.SteamUser.GetSteamID();
            UserID = SteamUserID.m_SteamID;
            UserName = SteamFriends.GetPersonaName();
            Authenticated = true;
        }

        public void OnPlatformDestroyed()
        {
        }

        public void RequestSignIn()
        {
        }

        public void RequestSignOut()
        {
        }
    }
}
