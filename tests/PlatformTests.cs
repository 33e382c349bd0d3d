/*
 * Checks the platform layer apart from play: standalone file storage under the per-run temp save
 * root, the no-op manager, reloading player prefs, the request queue's timeout and the Steam
 * manager. Storage calls return requests that finish on later frames, so tests step frames until a
 * request completes or IsBusy clears before reading results.
 */
using System;
using System.IO;
using DrariRel;
using Steamworks;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    static PlatformTests()
    {
        // Reading SaveRoot runs Loop's static constructor, which creates the temp save folder and
        // sets persistentDataPath, before Platform.Init runs.
        _ = Loop.SaveRoot;
        Platform.Init();
    }

    [Fact]
    public void StandaloneStorageSavesAndLoadsTextAndBytes()
    {
        Assert.IsType<StandalonePlatformManager>(Platform.Manager);
        Assert.True(Platform.Storage.Available);

        StorageRequest saveText = Platform.Storage.SaveText("notes.txt", "hello å");
        StorageRequest saveBytes = Platform.Storage.SaveBytes("blob.bin", new byte[] { 1, 2, 255 });
        // Both saves are queued together, and IsSaving right after the calls shows they have not
        // finished yet; the text has a non-ASCII letter and the bytes reach 255, so both encodings
        // must round-trip.
        Assert.True(Platform.Storage.IsSaving);
        Loop.Until(() => !Platform.Storage.IsBusy);
        Assert.True(saveText.IsSuccess && saveBytes.IsSuccess);
        Assert.True(File.Exists(Path.Combine(Loop.SaveRoot, "notes.txt")));

        StorageRequest text = Platform.Storage.LoadText("notes.txt");
        StorageRequest bytes = Platform.Storage.LoadBytes("blob.bin");
        StorageRequest missing = Platform.Storage.LoadText("never-saved.txt");
        // Only the last-queued request is waited for; the asserts on text and bytes rely on the
        // earlier loads having completed by then.
        Loop.Until(() => missing.IsCompleted);
        Assert.Equal("hello å", text.Text);
        Assert.Equal(new byte[] { 1, 2, 255 }, bytes.Bytes);
        Assert.True(missing.IsFail);
    }

    [Fact]
    public void BlankFilenameFails()
    {
        StorageRequest request = Platform.Storage.SaveText("  ", "x");
        Assert.True(request.IsFail);
        Loop.Until(() => !Platform.Storage.IsBusy);
    }

    [Fact]
    public void NoopPlatformFailsAtOnce()
    {
        var manager = new GameObject("noop").AddComponent<NoopPlatformManager>();
        // Both calls fail at once without stepping a frame; storage is unavailable while the user
        // still counts as authenticated.
        Assert.True(manager.Storage.LoadText("playerprefs.json").IsFail);
        Assert.True(manager.Social.SetAchievementProgress("beatCaveBoss", 1).IsFail);
        Assert.False(manager.Storage.Available);
        Assert.True(manager.User.Authenticated);
        UnityEngine.Object.Destroy(manager.gameObject);
    }

    static void LoadPlayerPrefs()
    {
        bool loaded = false;
        Platform.PlayerPrefs.Load().ContinueWith(() => loaded = true);
        Loop.Until(() => loaded);
    }

    [Fact]
    public void PlayerPrefsLoadDropsUnsavedKeysAndLeavesThemForADamagedFile()
    {
        // Saving first makes the file match memory, so a key set only afterwards vanishes on load:
        // the load replaces memory with the file.
        Platform.PlayerPrefs.Save();
        Loop.Until(() => !Platform.Storage.IsBusy);
        Platform.PlayerPrefs.SetInt("unsaved", 1);
        LoadPlayerPrefs();
        Assert.False(Platform.PlayerPrefs.HasKey("unsaved"));

        // A malformed file and a file holding null each leave memory untouched, so the unsaved key
        // survives; the final save writes a readable file back for later tests.
        foreach (string damaged in new[] { "{not json", "null" })
        {
            File.WriteAllText(Path.Combine(Loop.SaveRoot, Platform.PlayerPrefs.FileName), damaged);
            Platform.PlayerPrefs.SetInt("unsaved", 1);
            LoadPlayerPrefs();
            Assert.Equal(1, Platform.PlayerPrefs.GetInt("unsaved", 0));
        }
        Platform.PlayerPrefs.Save();
        Loop.Until(() => !Platform.Storage.IsBusy);
    }

    class NeverEnding : AsyncRequest
    {
        /// <summary>
        /// Nothing ever completes this request, so only the scheduler's timeout can end it.
        /// </summary>
        public NeverEnding() { Timeout = 1; }
    }

    [Fact]
    public void RequestThatNeverCompletesTimesOut()
    {
        var queue = new AsyncRequestScheduler<AsyncRequest>();
        var request = new NeverEnding();
        bool continued = false;
        request.ContinueWith(() => continued = true);
        queue.Schedule(request);
        // Thirty frames with an Update each are still short of the timeout; up to 120 more must
        // end it as a failure, run the continuation and empty the queue.
        for (int i = 0; i < 30; i++) { Engine.Step(); queue.Update(); }
        Assert.False(request.IsCompleted);
        Loop.Until(() => { queue.Update(); return request.IsCompleted; }, 120);
        Assert.True(request.IsFail && continued);
        Assert.Equal(0, queue.Count);
    }

    [Fact]
    public void SteamQuitsAtStartAndItsSocialModuleWorksBehindTheCheck()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        // With no app id the relaunch check is skipped, and Steam does not start.
        Platform.Settings.Steam.AppID = 0;
        // The manager is created and destroyed inside Log: with app id 0 the init failure is
        // logged and quitting never fires, while with the id set, creating the next manager raises
        // quitting.
        string log = Game.Log(() => UnityEngine.Object.Destroy(new GameObject("steam").AddComponent<SteamPlatformManager>().gameObject));
        Platform.Settings.Steam.AppID = 480;
        Assert.False(quit);
        Assert.Contains("SteamAPI_Init() failed", log);
        var steam = new GameObject("steam").AddComponent<SteamPlatformManager>();
        Application.quitting -= onQuit;
        Assert.True(quit);

        // Behind the relaunch check: the Steam client stand-in started by the test itself.
        Assert.True(SteamAPI.Init());
        // Steam requests finish through callbacks, so each poll pumps them before checking
        // completion.
        Func<AsyncRequest, bool> done = r =>
        {
            SteamAPI.RunCallbacks();
            return r.IsCompleted;
        };
        IPlatformSocialModule social = steam.Social;

        AsyncRequest unlock = social.SetAchievementProgress("beatCaveBoss", 1);
        Loop.Until(() => done(unlock));
        // The social name beatCaveBoss unlocks the Steam achievement ACH_BEAT_CAVE_BOSS.
        Assert.True(SteamUserStats.GetAchievement("ACH_BEAT_CAVE_BOSS", out bool achieved) && achieved);

        AsyncRequest best = social.SetStat("highscore", 1200, new[] { 95 });
        Loop.Until(() => done(best));
        AsyncRequest worse = social.SetStat("highscore", 300, new[] { 20 });
        Loop.Until(() => done(worse));
        Assert.True(best.IsSuccess && worse.IsSuccess);

        AsyncRequest<LeaderboardResult> board = social.RefreshLeaderboard("highscore");
        Loop.Until(() => done(board));
        LeaderboardRow row = Assert.Single(board.Result.Rows);
        // The lower second score still succeeds, yet the board keeps one row holding the better
        // 1200 with its detail 95.
        Assert.Equal(new[] { "1200", "95" }, row.Values);

        AsyncRequest presence = social.SetRichPresence("rich_in_caves");
        AsyncRequest unknown = social.SetRichPresence("rich_nowhere");
        Loop.Until(() => done(unknown));
        Assert.True(presence.IsSuccess);
        Assert.True(unknown.IsFail);

        SteamAPI.Shutdown();
        AsyncRequest closed = social.SetAchievementProgress("beatCaveBoss", 1);
        Loop.Until(() => closed.IsCompleted);
        // After shutdown a request completes as a failure instead of staying pending.
        Assert.True(closed.IsFail);
        UnityEngine.Object.Destroy(steam.gameObject);
        Loop.Frames(1);
    }
}
