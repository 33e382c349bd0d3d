using System.Linq;
using Rewired;

namespace DrariRel
{
    /// <summary>
    /// What the running platform and build support, read from its feature settings.
    /// </summary>
    public class PlatformFeatures
    {
        private readonly PlatformFeatureSettings settings;

        public PlatformFeatures(PlatformFeatureSettings settings)
        {
            this.settings = settings;
        }

        public bool IsDemoBuild => Has(FeatureMask.DemoBuild);

        public bool Has(FeatureMask features) => (settings.Features & features) == features;

        public bool IsLiveLocalizationUpdateSupported() => Has(FeatureMask.LiveLocalizationUpdate);
        public bool AreOnlineLeaderboardsSupported() => Has(FeatureMask.OnlineLeaderboards);
        public bool AreLocalLeaderboardsSupported() => Has(FeatureMask.LocalLeaderboards);
        public ControllerType GetDefaultControllerType() => settings.DefaultControllerType;
        public string GetUserPrefix() => settings.UserPrefix;
        public string GetControllerDisconnectedPromptStringKey() => "controller_disconnected";
        public string GetControllerReconnectedPromptStringKey() => "controller_reconnected";

        /// <summary>
        /// Whether the controller that was used last, by any player, is still connected.
        /// </summary>
        public bool IsActiveControllerConnected()
        {
            Controller last = Enumerable.Range(0, 5)
                .Select(id => ReInput.players.GetPlayer(id).controllers.GetLastActiveController())
                .Where(c => c != null)
                .OrderByDescending(c => c.GetLastTimeActive())
                .FirstOrDefault();
            return last == null || last.isConnected;
        }

        /// <summary>
        /// Whether the controller this player used last is still connected.
        /// </summary>
        public bool IsActiveControllerConnected(Player player)
        {
            Controller last = player?.controllers.GetLastActiveController();
            return last == null || last.isConnected;
        }
    }

    public static class FeatureMaskExtensions
    {
        /// <summary>
        /// True when the running platform supports every feature in the mask (an empty mask always).
        /// </summary>
        public static bool IsValid(this FeatureMask mask) => Platform.Features.Has(mask);
    }
}
