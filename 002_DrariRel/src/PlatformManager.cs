using System;
using System.Globalization;
using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// Creates the user, storage and social modules of one platform when it wakes, initialises them
    /// in that order between OnBeforeInit and OnAfterInit, and raises OnUpdate every frame for them.
    /// </summary>
    public abstract class PlatformManager : MonoBehaviour
    {
        public event Action OnUpdate;
        public event Action OnGameSuspended;

        public IPlatformUserModule User { get; private set; }
        public IPlatformStorageModule Storage { get; private set; }
        public IPlatformSocialModule Social { get; private set; }

        internal virtual bool IsGameConstrained => false;
        internal virtual bool IsGameSuspended => false;

        private void Awake()
        {
            OnBeforeInit();

            User = CreateUserModule();
            Storage = CreateStorageModule();
            Social = CreateSocialModule();

            User.OnInit(this);
            Storage.OnInit(this);
            Social.OnInit(this);

            OnAfterInit();
        }

        protected abstract IPlatformUserModule CreateUserModule();
        protected abstract IPlatformStorageModule CreateStorageModule();
        protected abstract IPlatformSocialModule CreateSocialModule();

        protected virtual void OnBeforeInit() { }
        protected virtual void OnAfterInit() { }

        protected virtual void Update()
        {
            OnUpdate?.Invoke();
        }

        protected virtual void OnDestroy()
        {
            User?.OnPlatformDestroyed();
            Storage?.OnPlatformDestroyed();
            Social?.OnPlatformDestroyed();
        }

        /// <summary>
        /// The English name of the system's language, such as "English", as the game's TextBank takes it.
        /// </summary>
        public string GetDeviceLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            if (culture.Equals(CultureInfo.InvariantCulture))
                return "English";
            return (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
        }
    }
}
