/*
 * Keeps a dictionary of integer stat ids to totals behind a static instance set in Start, so the
 * static AddTo and Val do nothing or return 0 before that. Stats load when the platform reports
 * that save data has loaded, or right away if it already has. SaveStats writes each total under
 * its own key, plus a semicolon-joined list of ids so loading knows which keys to read.
 */
using System.Linq;
using System.Collections.Generic;
using DrariRel;
using static DrariRel.Platform;
using UnityEngine;
using PlayerPrefs = DrariRel.Platform.PlayerPrefs;

/// <summary>
/// Stores all stats as an saved with PlayerPrefs.
/// Handles saving and loading so you dont need to call Flush.
/// </summary>
public class GameStats : MonoBehaviour {
    private static GameStats inst;
    private Dictionary<int, int> stats = new Dictionary<int, int>();

    // Start is called before the first frame update
    void Start() {
        inst = this;
        G2PlatformManager.Instance.SaveDataLoaded += LoadStats;

        if (G2PlatformManager.Instance.IsSaveDataAvailable) {
            LoadStats();
        }
    }

    private void OnDestroy() {
        G2PlatformManager.Instance.SaveDataLoaded -= LoadStats;
    }

    private void LoadStats()
    {
        // Clearing first makes a reload replace the totals rather than add to them; listed ids
        // with no stored value are skipped.
        stats.Clear();
        foreach (int id in ParseList(PlayerPrefs.GetString("game_stats_keys", string.Empty)))
        {
            string key = string.Format("game_stats_{0}", id);
            if (PlayerPrefs.HasKey(key))
            {
                stats[id] = PlayerPrefs.GetInt(string.Format("game_stats_{0}", id), 0);
            }
        }
    }

    public static void SaveStats()
    {
        if (inst == null)
        {
            return;
        }

        foreach (var stat in inst.stats)
        {
            PlayerPrefs.SetInt(string.Format("game_stats_{0}", stat.Key), stat.Value);
        }

        PlayerPrefs.SetString("game_stats_keys", string.Join(";", inst.stats.Keys.Select(id => id.ToString())));
    }

    private List<int> ParseList(string keyList)
    {
        // Entries that do not parse as integers are dropped.
        return keyList.Split(';').Where(entry => int.TryParse(entry, out int y)).Select(entry => int.Parse(entry)).ToList();
    }

    public static void AddTo(int key, int value) {
        if (inst == null) {
            return;
        }

        // A missing key starts at 0, so adding to a new id stores exactly the added value.
        if (!inst.stats.ContainsKey(key)) {
            inst.stats.Add(key, 0);
        }
        inst.stats[key] += value;
    }

    public static int Val(int key) {
        if (inst == null) {
            return 0;
        }

        if (!inst.stats.ContainsKey(key)) {
            return 0;
        }
        return inst.stats[key];
    }
}
