/*
 * Declares the social calls a platform module offers (achievements, stats, rich presence and
 * leaderboards). Each call returns an AsyncRequest, typed when a bool or LeaderboardResult comes
 * back.
 */
using System.Collections.Generic;
namespace DrariRel {
	public interface IPlatformSocialModule : IPlatformModule {
		AsyncRequest SetAchievementProgress(string achievementKey, float progress);
		AsyncRequest<bool> IsAchievementUnlocked(string achievementKey);
		AsyncRequest<bool> AreAchievementsUnlocked(IEnumerable<string> achievementKeys);
		AsyncRequest SetStat(string statKey, float value, int[] metaData = null);
		/// <summary>
		/// Because of params, tokens may be passed as separate arguments or as one array.
		/// </summary>
		AsyncRequest SetRichPresence(string richPresenceId, params string[] tokens);
		AsyncRequest<LeaderboardResult> RefreshLeaderboard(string leaderboardId);
	}
}
