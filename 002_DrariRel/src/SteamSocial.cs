/*
 * Implements the social interface on Steamworks for achievements, rich presence and leaderboards.
 * Each public call wraps its work in a request object and schedules it on a queue that SteamSocial
 * drives from the platform manager's per-frame event. Achievement and rich presence requests
 * finish inside OnStarted. Leaderboard requests register CallResult handlers that finish them when
 * Steam answers, ignore answers that arrive after they are completed, and dispose their handlers
 * in OnCompleted. A coroutine waits for an authenticated platform user before it asks Steam for
 * the current stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

namespace DrariRel
{
    public class SteamSocial : IPlatformSocialModule
    {
        /// <summary>
        /// Assigned in WaitForUser by casting Platform.User, so that user must be a SteamUser or
        /// the cast throws.
        /// </summary>
        SteamUser UserModule;
        bool isInitialized = false;
        AsyncRequestScheduler<AsyncRequest> requestQueue;

        public void OnInit(PlatformManager manager)
        {
            // The queue is built before Update is hooked to manager.OnUpdate, because from then on
            // Update calls requestQueue.Update every frame.
            requestQueue = new AsyncRequestScheduler<AsyncRequest>();
            requestQueue.OnRequestScheduled += (request) =>
            {
                Debug.Log($"[SOCIAL] Request Scheduled ({request.GetType().Name}). Queue Count: {requestQueue.Count}");
            };
            requestQueue.OnRequestCompleted += (request) =>
            {
                Debug.Log($"[SOCIAL] Request Completed ({request})");
            };
            manager.OnUpdate += Update;
            manager.StartCoroutine(WaitForUser());
        }

        void Update()
        {
            requestQueue.Update();
        }

        /// <summary>
        /// Checks once per frame by yielding null until Platform.User exists and is authenticated.
        /// It then calls RequestCurrentStats, which asks Steam for this user's stats and
        /// achievements, the data that GetAchievement and SetAchievement work on.
        /// </summary>
        IEnumerator WaitForUser()
        {
            while (Platform.User == null || !Platform.User.Authenticated)
            {
                yield return null;
            }

            UserModule = (SteamUser)Platform.User;
            SteamUserStats.RequestCurrentStats();
            isInitialized = true;
        }

        public AsyncRequest<bool> IsAchievementUnlocked(string achievementKey)
        {
            // A single key goes through the multi-key check, so the result is the unlocked state
            // of just that key.
            return AreAchievementsUnlocked(new string[] { achievementKey });
        }

        public AsyncRequest<bool> AreAchievementsUnlocked(IEnumerable<string> achievementKeys)
        {
            var request = new SteamAchievementUnlockedCheck(achievementKeys);
            requestQueue.Schedule(request);
            return request;
        }

        public AsyncRequest<LeaderboardResult> RefreshLeaderboard(string leaderboardId)
        {
            var request = new SteamLeaderboardRequest(leaderboardId);
            requestQueue.Schedule(request);
            return request;
        }

        public AsyncRequest SetAchievementProgress(string achievementKey, float progress)
        {
            var request = new SteamAchievementProgressRequest(achievementKey, progress);
            requestQueue.Schedule(request);
            return request;
        }

        public AsyncRequest SetRichPresence(string richPresenceId, params string[] tokens)
        {
            var request = new SteamRichPressenceRequest(richPresenceId, tokens);
            requestQueue.Schedule(request);
            return request;
        }

        /// <summary>
        /// The stat key is used as a leaderboard name: the value is uploaded as a leaderboard score
        /// and is not written as a Steam stat.
        /// </summary>
        public AsyncRequest SetStat(string statKey, float value, int[] metaData = null)
        {
            var request = new SteamSetLeaderboardScoreRequest(statKey, value, metaData);
            requestQueue.Schedule(request);
            return request;
        }

        public void OnPlatformDestroyed()
        {
        }
    }

    public class SteamAchievementProgressRequest : AsyncRequest
    {
        readonly string key;
        readonly float progress;

        public SteamAchievementProgressRequest(string key, float progress)
        {
            this.key = key;
            this.progress = progress;
            Timeout = 10;
        }

        /// <summary>
        /// Runs synchronously and accepts only full progress. Mathf.Approximately(progress, 1) lets
        /// 1 pass, while 0.5 fails. The key is mapped to a Steam ID through the achievement
        /// database and the achievement is set. StoreStats then pushes the change, but Success
        /// depends only on the result of SetAchievement.
        /// </summary>
        protected override void OnStarted()
        {
            if (Platform.Settings == null)
            {
                Fail("Platform not initialized.");
                return;
            }

            if (Platform.Settings.Achievements == null)
            {
                Fail("Achievement Database missing.");
                return;
            }

            if (!Mathf.Approximately(progress, 1))
            {
                Fail("Partial achievement progress not yet implemented.");
                return;
            }

            var steamKey = Platform.Settings.Achievements.GetSteamAchivementID(key);

            if (string.IsNullOrEmpty(steamKey))
            {
                Fail(new Exception($"Achievement ({key}) not found in achievement database."));
                return;
            }

            if (!SteamUserStats.SetAchievement(steamKey))
            {
                Fail($"Achievement ({key}) could not be set.");
                return;
            }
            SteamUserStats.StoreStats();
            Success();
        }
    }

    public class SteamAchievementUnlockedCheck : AsyncRequest<bool>
    {
        readonly IEnumerable<string> keys;

        /// <summary>
        /// The settings checks run here in the constructor. On failure keys stays null, and
        /// OnStarted relies on the failed request reporting IsCompleted so that it returns before
        /// reading keys.
        /// </summary>
        public SteamAchievementUnlockedCheck(IEnumerable<string> keys)
        {
            if (Platform.Settings == null)
            {
                Fail("Platform not initialized.");
            }
            else if (Platform.Settings.Achievements == null)
            {
                Fail("Achievement Database missing.");
            }
            else
            {
                // Maps each key to its Steam ID and drops keys the database does not know, so
                // ["a", "unknown"] keeps only a's ID. ToArray runs the lookups now, not when the
                // request starts.
                this.keys = keys.Select(x => Platform.Settings.Achievements.GetSteamAchivementID(x)).Where(x => !string.IsNullOrEmpty(x)).ToArray();
            }

            Timeout = 10;
        }

        protected override void OnStarted()
        {
            if (IsCompleted)
                return;

            // Empty when no key was given or no key mapped to a Steam ID.
            if (!keys.Any())
            {
                Fail("No valid achievement to check.");
                return;
            }

            // Starts from true and turns false if any achievement reads as locked. A key whose
            // GetAchievement call fails is skipped instead of counting as locked. For example, A
            // unlocked and B locked gives false, while A unlocked and B unreadable gives true.
            Result = true;

            foreach (var key in keys)
            {
                bool unlocked;
                if (SteamUserStats.GetAchievement(key, out unlocked) && !unlocked)
                {
                    Result = false;
                }
            }

            Success();
        }
    }

    public class SteamRichPressenceRequest : AsyncRequest
    {
        readonly string richPresence;
        readonly string[] tokens;

        public SteamRichPressenceRequest(string richPresence, string[] tokens)
        {
            this.richPresence = richPresence;
            this.tokens = tokens;
        }

        protected override void OnStarted()
        {
            if (Platform.Settings == null)
            {
                Fail("Platform not initialized.");
                return;
            }

            if (Platform.Settings.RichPresence == null)
            {
                Fail("Rich Presence Database is missing.");
                return;
            }

            // The id is looked up in the rich presence database through a method that keeps its
            // achievement name. The result becomes the value of Steam's "steam_display" key.
            var steamKey = Platform.Settings.RichPresence.GetSteamAchivementID(richPresence);

            if (string.IsNullOrEmpty(steamKey))
            {
                Fail(new Exception($"Rich Presence ({richPresence}) not found in database."));
                return;
            }

            if (SteamFriends.SetRichPresence("steam_display", steamKey))
            {
                Success();
            }
            else
            {
                Fail("Rich Pressence cannot be set due to unknown error.");
            }
        }
    }

    public class SteamLeaderboardRequest : AsyncRequest<LeaderboardResult>
    {
        /// <summary>
        /// Size of the buffer that each entry's detail ints are copied into. Only the first detail
        /// is read, for the Time column.
        /// </summary>
        const int MAX_DETAILS_VARS = 64;

        string leaderboardId;
        CallResult<LeaderboardFindResult_t> findLeaderboardCallback;
        CallResult<LeaderboardScoresDownloaded_t> downloadScoresCallback;
        SteamLeaderboard_t leaderboard;

        public SteamLeaderboardRequest(string leaderboardId)
        {
            this.leaderboardId = leaderboardId;
            Timeout = 10;
        }
        /// <summary>
        /// A two-step chain: FindLeaderboard leads to OnLeaderboardLoaded, which calls
        /// DownloadLeaderboardEntries, which leads to OnStatsLoaded. Both CallResults are created
        /// here and not in the constructor, so an empty id fails before any handler is registered.
        /// </summary>
        protected override void OnStarted()
        {
            if (string.IsNullOrEmpty(leaderboardId))
            {
                Fail("LeaderboardId not valid.");
                return;
            }

            findLeaderboardCallback = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardLoaded);
            downloadScoresCallback = CallResult<LeaderboardScoresDownloaded_t>.Create(OnStatsLoaded);

            Debug.Log($"[SOCIAL] Loading Leaderboard ({leaderboardId}).");
            findLeaderboardCallback.Set(SteamUserStats.FindLeaderboard(leaderboardId));
        }

        private void OnLeaderboardLoaded(LeaderboardFindResult_t result, bool bIOFailure)
        {
            if (IsCompleted)
                return;

            if (bIOFailure || result.m_bLeaderboardFound == 0)
            {
                Fail(new Exception($"Leaderboard ({leaderboardId}) not found."));
                return;
            }

            Debug.Log($"[SOCIAL] Steam Leaderboard ({leaderboardId}) found.");
            // The handle is kept in a field because the later download callback needs it for the
            // column name.
            leaderboard = result.m_hSteamLeaderboard;

            // GlobalAroundUser with -5 and 20 asks for the rows from five above the user to twenty
            // below, at most 26 rows including the user. Fewer rows come back near either end of
            // the board.
            downloadScoresCallback.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -5, 20));
        }

        private void OnStatsLoaded(LeaderboardScoresDownloaded_t result, bool bIOFailure)
        {
            if (IsCompleted)
                return;

            if (bIOFailure)
            {
                Fail("Steam Leaderboard entries fail to load.");
                return;
            }

            Debug.Log($"[SOCIAL] Steam Leaderboard ({leaderboardId}) entries loaded.");

            var entries = new List<LeaderboardRow>();
            // The first column is named after the leaderboard and holds the score. The second,
            // Time, holds the first detail value.
            var columns = new List<LeaderboardColumn>
            {
                new LeaderboardColumn(SteamUserStats.GetLeaderboardName(leaderboard), typeof(int)),
                new LeaderboardColumn("Time", typeof(int)),
            };

            for (int i = 0; i < result.m_cEntryCount; i++)
            {
                // Each entry gets a new buffer. An entry whose GetDownloadedLeaderboardEntry call
                // fails is skipped, so the rank numbers can have gaps.
                int[] detailsVar = new int[MAX_DETAILS_VARS];
                LeaderboardEntry_t entry;

                if (SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out entry, detailsVar, MAX_DETAILS_VARS))
                {
                    var row = new LeaderboardRow(
                        name: SteamFriends.GetFriendPersonaName(entry.m_steamIDUser),
                        rank: (uint)entry.m_nGlobalRank,
                        values: new string[] { entry.m_nScore.ToString(), entry.m_cDetails > 0 ? detailsVar[0].ToString() : "" }
                    );

                    entries.Add(row);
                }
            }

            Result = new LeaderboardResult(columns, entries);
            Success();
        }

        /// <summary>
        /// Both handlers are null-checked because an empty id fails in OnStarted before either one
        /// is created. Disposing them stops further callbacks.
        /// </summary>
        protected override void OnCompleted()
        {
            base.OnCompleted();
            findLeaderboardCallback?.Dispose();
            downloadScoresCallback?.Dispose();
            findLeaderboardCallback = null;
            downloadScoresCallback = null;
        }
    }

    public class SteamSetLeaderboardScoreRequest : AsyncRequest
    {
        string leaderboardId;
        float score;
        int[] metaData;
        CallResult<LeaderboardFindResult_t> leaderboardRequest;
        CallResult<LeaderboardScoreUploaded_t> uploadRequest;
        SteamLeaderboard_t leaderboard;

        /// <summary>
        /// Unlike the read request, both CallResults are created in the constructor, which lets
        /// OnCompleted dispose uploadRequest without a null check. A null metaData becomes an empty
        /// array, so metaData.Length is 0.
        /// </summary>
        public SteamSetLeaderboardScoreRequest(string leaderboardId, float score, int[] metaData = null)
        {
            this.leaderboardId = leaderboardId;
            this.score = score;
            this.metaData = metaData ?? new int[0];
            Timeout = 10;
            leaderboardRequest = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardLoaded);
            uploadRequest = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardUploaded);
        }

        protected override void OnStarted()
        {
            if (Platform.Settings == null)
            {
                Fail("Platform not initialized.");
                return;
            }

            Debug.Log($"[SOCIAL] Loading Leaderboard ({leaderboardId}).");
            leaderboardRequest.Set(SteamUserStats.FindLeaderboard(leaderboardId));
        }

        private void OnLeaderboardLoaded(LeaderboardFindResult_t pCallback, bool bIOFailure)
        {
            if (IsCompleted)
                return;
            if (bIOFailure || pCallback.m_bLeaderboardFound == 0)
            {
                Fail(new Exception($"Leaderboard ({leaderboardId}) not found."));
                return;
            }

            Debug.Log($"[SOCIAL] Steam Leaderboard ({leaderboardId}) found.");
            leaderboard = pCallback.m_hSteamLeaderboard;
            // KeepBest leaves the stored score alone unless the new one is better; the score is
            // rounded, so 12.5 becomes 12 (banker's rounding).
            uploadRequest.Set(SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, Mathf.RoundToInt(score), metaData, metaData.Length));
        }

        /// <summary>
        /// A nonzero m_bSuccess counts as success even when KeepBest kept the stored score;
        /// m_bScoreChanged is not consulted.
        /// </summary>
        private void OnLeaderboardUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
        {
            if (IsCompleted)
                return;

            if (bIOFailure || pCallback.m_bSuccess == 0)
            {
                Fail("Failed to submit leaderboard score due to unknown error.");
                return;
            }

            Success();
        }

        protected override void OnCompleted()
        {
            base.OnCompleted();
            leaderboardRequest?.Dispose();
            uploadRequest.Dispose();
            leaderboardRequest = null;
            uploadRequest = null;
        }
    }

    /// <summary>
    /// Wraps any single Steam API call. The Func runs in OnStarted, not at construction, and the
    /// handle it returns is bound to a CallResult whose payload becomes Result. T must be the
    /// callback struct that matches the call.
    /// </summary>
    public class SteamAsyncRequest<T> : AsyncRequest<T> where
        T : struct
    {
        CallResult<T> callResult;
        readonly Func<SteamAPICall_t> call;
        public SteamAsyncRequest(Func<SteamAPICall_t> call)
        {
            this.call = call;
        }

        protected override void OnStarted()
        {
            base.OnStarted();

            if (call == null)
            {
                Fail("Invalid call.");
                return;
            }

            callResult = CallResult<T>.Create(OnResult);
            callResult.Set(call());
        }

        void OnResult(T result, bool bIOFailure)
        {
            if (bIOFailure)
            {
                Fail("IO Failure.");
            }
            else
            {
                Result = result;
                Success();
            }

        }

        protected override void OnCompleted()
        {
            base.OnCompleted();

            // callResult is null if OnStarted failed on a null call, so the check avoids disposing
            // nothing.
            if (callResult != null)
            {
                callResult.Dispose();
                callResult = null;
            }
        }
    }
}
