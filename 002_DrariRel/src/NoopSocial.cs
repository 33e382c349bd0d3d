/*
 * Implements the social interface without contacting any service. Every query or write returns a
 * new request that calls Fail with the same message inside its own constructor, so the caller gets
 * a request that has already failed. The arguments are ignored, and the lifecycle hooks do
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;

namespace DrariRel
{
    public class NoopSocialModule : IPlatformSocialModule
    {
        public void OnInit(PlatformManager manager)
        {
        }

        public void OnPlatformDestroyed()
        {
        }

        public AsyncRequest<bool> IsAchievementUnlocked(string achievementKey)
        {
            return new NoopTypedSocialRequest<bool>();
        }

        public AsyncRequest<bool> AreAchievementsUnlocked(IEnumerable<string> achievementKeys)
        {
            return new NoopTypedSocialRequest<bool>();
        }

        public AsyncRequest SetAchievementProgress(string achievementKey, float progress)
        {
            return new NoopSocialRequest();
        }

        public AsyncRequest SetStat(string statKey, float value, int[] metaData = null)
        {
            return new NoopSocialRequest();
        }

        public AsyncRequest SetRichPresence(string richPresenceId, params string[] tokens)
        {
            return new NoopSocialRequest();
        }

        public AsyncRequest<LeaderboardResult> RefreshLeaderboard(string leaderboardId)
        {
            return new NoopTypedSocialRequest<LeaderboardResult>();
        }
    }

    /// <summary>
    /// Used for calls that carry no payload; the generic NoopTypedSocialRequest below covers calls
    /// whose interface type is AsyncRequest&lt;T&gt;.
    /// </summary>
    public class NoopSocialRequest : AsyncRequest
    {
        public NoopSocialRequest()
        {
            // The request fails before any scheduler sees it, so no update loop has to run for the
            // caller to observe the failure.
            Fail("Social platform not available.");
        }
    }

    public class NoopTypedSocialRequest<T> : AsyncRequest<T>
    {
        public NoopTypedSocialRequest()
        {
            // Result is never assigned, so it keeps whatever default AsyncRequest<T> gives it.
            Fail("Social platform not available.");
        }
    }
}
