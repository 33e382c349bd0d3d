/*
 * Static members all go through the instance set in Start, which loads the list now or when the
 * platform reports save data. UpdateHighscore is the entry point after a run: it builds an entry
 * from the stats, adds and sorts it if it qualifies, sends the top entry online and saves. The
 * online failure flag is persisted so ScoreSender can retry the submission later.
 */
using System;
using System.Collections.Generic;
using DrariRel;
using UnityEngine;

/// <summary>
/// Keeps a local top list of maxEntries (25), saves it through the platform prefs and sends the best entry
/// to the online leaderboard.
/// </summary>
public class ScoreSaver : MonoBehaviour
{
	private static ScoreSaver inst;

	/// <summary>
	/// Set when the last run entered the list; cleared at the start of each update and by Reset.
	/// </summary>
	private static bool newScore;

	public static bool NEW_SCORE
	{
		get
		{
			return ScoreSaver.newScore;
		}
	}

	/// <summary>
	/// Result of the last online submission, stored under online_score_failed and read back on
	/// load.
	/// </summary>
	public static bool ONLINE_SCORE_FAILED { get; private set; }

	public static List<LeaderboardEntry> HIGHSCORE
	{
		get
		{
			return ScoreSaver.inst.highscore;
		}
	}

	private void Start()
	{
		ScoreSaver.inst = this;
		// Later save data loads rebuild the list; unsubscribed in OnDestroy.
		G2PlatformManager.Instance.SaveDataLoaded += this.LoadHighscore;
		if (G2PlatformManager.Instance.IsSaveDataAvailable)
		{
			this.LoadHighscore();
		}
	}

	private void OnDestroy()
	{
		G2PlatformManager.Instance.SaveDataLoaded -= this.LoadHighscore;
	}

	private void Update()
	{
		if (GameSettings.DEBUGGING && Input.GetKeyDown(KeyCode.P))
		{
			this.PrintList();
		}
	}

	public static void Reset()
	{
		ScoreSaver.newScore = false;
	}

	public static void UpdateHighscore(IkkStats stats)
	{
		ScoreSaver.newScore = false;
		// A score below 1 leaves the list and prefs untouched, with newScore already cleared.
		if (stats._score < 1)
		{
			MonoBehaviour.print("no score, not gonna bother saving  to highscore");
			return;
		}
		ScoreSaver.UpdateLocalHighscore(stats);
		// The online update runs before SaveHighscore; its failure flag is set later in a
		// callback, which saves it again.
		ScoreSaver.UpdateOnlineHighscore();
		ScoreSaver.SaveHighscore();
	}

	public static void UpdateOnlineHighscore()
	{
		if (!Platform.Features.AreOnlineLeaderboardsSupported())
		{
			return;
		}
		// Needs a non-empty list with a non-null first entry, the head of the list as Sort left
		// it.
		if (ScoreSaver.HIGHSCORE.Count == 0)
		{
			return;
		}
		if (ScoreSaver.HIGHSCORE[0] == null)
		{
			return;
		}
		LeaderboardEntry best = ScoreSaver.HIGHSCORE[0];
		// The run time rounded to a whole number is the single tag, e.g. 83.6 becomes 84.
		int[] tags = new int[]
		{
			Mathf.RoundToInt(best.time)
		};
		AsyncRequest request = Platform.Social.SetStat("highscore", best.score, tags);
		// Runs when the request completes, recording failure and saving the flag right away.
		request.ContinueWith(delegate
		{
			ScoreSaver.ONLINE_SCORE_FAILED = request.IsFail;
			Platform.PlayerPrefs.SetInt("online_score_failed", ScoreSaver.ONLINE_SCORE_FAILED ? 1 : 0);
			Platform.PlayerPrefs.Save();
		});
	}

	private static void UpdateLocalHighscore(IkkStats stats)
	{
		LeaderboardEntry entry = new LeaderboardEntry();
		entry.score = stats.Val(IkkStats.score);
		entry.time = stats.Val(IkkStats.time);
		// The gear text only feeds the log line; the entry keeps the raw id lists.
		string gearText = "heads: ";
		foreach (int head in stats.ValList(IkkStats.headsPickedUp))
		{
			entry.heads.Add(head);
			gearText = gearText + head.ToString() + ", ";
		}
		gearText += "guns: ";
		foreach (int gun in stats.ValList(IkkStats.gunsPickedUp))
		{
			entry.guns.Add(gun);
			gearText = gearText + gun.ToString() + ", ";
		}
		gearText += "upgrades: ";
		foreach (int upgrade in stats.ValList(IkkStats.upgrades))
		{
			entry.upgrades.Add(upgrade);
			gearText = gearText + upgrade.ToString() + ", ";
		}
		MonoBehaviour.print("gear: " + gearText);
		// A new entry goes in when the list is not full or it ties or beats any existing score;
		// SortHighscoreList then trims it back to maxEntries.
		if (ScoreSaver.inst.highscore.Count < ScoreSaver.inst.maxEntries)
		{
			ScoreSaver.newScore = true;
		}
		else
		{
			for (int j = 0; j < ScoreSaver.inst.highscore.Count; j++)
			{
				if (ScoreSaver.inst.highscore[j].score <= entry.score)
				{
					ScoreSaver.newScore = true;
				}
			}
		}
		if (ScoreSaver.newScore)
		{
			ScoreSaver.inst.highscore.Add(entry);
			MonoBehaviour.print("added new highscore!");
			ScoreSaver.inst.SortHighscoreList();
			// The sound plays whenever an entry is added, before any trimming.
			SFXBrain.Play("ui/newHighscore", God.inst, "", 0f, "", 0f);
		}
	}

	/// <summary>
	/// Order comes from LeaderboardEntry's own comparison; entries past maxEntries are removed from
	/// the end.
	/// </summary>
	private void SortHighscoreList()
	{
		this.highscore.Sort();
		while (this.highscore.Count > this.maxEntries)
		{
			this.highscore.RemoveAt(this.highscore.Count - 1);
		}
	}

	public static void SaveHighscore()
	{
		// Keys are score{i}, time{i} and head{i}_{j} and so on. Sub-lists stop at the first
		// missing key on load, so the key after each sub-list is deleted and a longer list saved
		// there before is not read back.
		for (int i = 0; i < ScoreSaver.inst.highscore.Count; i++)
		{
			Platform.PlayerPrefs.SetInt("score" + i.ToString(), ScoreSaver.inst.highscore[i].score);
			Platform.PlayerPrefs.SetFloat("time" + i.ToString(), ScoreSaver.inst.highscore[i].time);
			for (int j = 0; j < ScoreSaver.inst.highscore[i].heads.Count; j++)
			{
				Platform.PlayerPrefs.SetInt(string.Concat(new object[]
				{
					"head",
					i,
					"_",
					j
				}), ScoreSaver.inst.highscore[i].heads[j]);
			}
			Platform.PlayerPrefs.DeleteKey("head" + i + "_" + ScoreSaver.inst.highscore[i].heads.Count);
			for (int k = 0; k < ScoreSaver.inst.highscore[i].guns.Count; k++)
			{
				Platform.PlayerPrefs.SetInt(string.Concat(new object[]
				{
					"gun",
					i,
					"_",
					k
				}), ScoreSaver.inst.highscore[i].guns[k]);
			}
			Platform.PlayerPrefs.DeleteKey("gun" + i + "_" + ScoreSaver.inst.highscore[i].guns.Count);
			for (int l = 0; l < ScoreSaver.inst.highscore[i].upgrades.Count; l++)
			{
				Platform.PlayerPrefs.SetInt(string.Concat(new object[]
				{
					"upgrade",
					i,
					"_",
					l
				}), ScoreSaver.inst.highscore[i].upgrades[l]);
			}
			Platform.PlayerPrefs.DeleteKey("upgrade" + i + "_" + ScoreSaver.inst.highscore[i].upgrades.Count);
		}
		// The failure flag is written with the list so one Save flushes both.
		Platform.PlayerPrefs.SetInt("online_score_failed", ScoreSaver.ONLINE_SCORE_FAILED ? 1 : 0);
		Platform.PlayerPrefs.Save();
		MonoBehaviour.print("saved highscore list");
	}

	/// <summary>
	/// Scans slots 0 to maxEntries - 1; a slot without a score key is skipped, not a stop. Each
	/// sub-list reads at most 20 values and ends at the first missing key; a missing time reads as
	/// -1.
	/// </summary>
	private void LoadHighscore()
	{
		MonoBehaviour.print("loading highscore list");
		this.highscore.Clear();
		for (int i = 0; i < this.maxEntries; i++)
		{
			if (Platform.PlayerPrefs.HasKey("score" + i.ToString()))
			{
				LeaderboardEntry entry = new LeaderboardEntry();
				entry.score = Platform.PlayerPrefs.GetInt("score" + i.ToString(), -1);
				entry.time = Platform.PlayerPrefs.GetFloat("time" + i.ToString(), -1f);
				for (int j = 0; j < 20; j++)
				{
					if (!Platform.PlayerPrefs.HasKey(string.Concat(new object[]
					{
						"head",
						i,
						"_",
						j
					})))
					{
						break;
					}
					entry.heads.Add(Platform.PlayerPrefs.GetInt(string.Concat(new object[]
					{
						"head",
						i,
						"_",
						j
					}), 0));
				}
				for (int k = 0; k < 20; k++)
				{
					if (!Platform.PlayerPrefs.HasKey(string.Concat(new object[]
					{
						"gun",
						i,
						"_",
						k
					})))
					{
						break;
					}
					entry.guns.Add(Platform.PlayerPrefs.GetInt(string.Concat(new object[]
					{
						"gun",
						i,
						"_",
						k
					}), 0));
				}
				for (int l = 0; l < 20; l++)
				{
					if (!Platform.PlayerPrefs.HasKey(string.Concat(new object[]
					{
						"upgrade",
						i,
						"_",
						l
					})))
					{
						break;
					}
					entry.upgrades.Add(Platform.PlayerPrefs.GetInt(string.Concat(new object[]
					{
						"upgrade",
						i,
						"_",
						l
					}), 0));
				}
				// Entries keep their stored order; the list isn't re-sorted here.
				this.highscore.Add(entry);
			}
		}
		ScoreSaver.ONLINE_SCORE_FAILED = (Platform.PlayerPrefs.GetInt("online_score_failed", 0) == 1);
	}

	/// <summary>
	/// Logs the scores on one line, e.g. "300, 250, 90", or a note when empty.
	/// </summary>
	public void PrintList()
	{
		if (this.highscore.Count == 0)
		{
			MonoBehaviour.print("highscore list is empty");
			return;
		}
		string text = "";
		for (int i = 0; i < this.highscore.Count; i++)
		{
			text += this.highscore[i].score.ToString();
			if (i < this.highscore.Count - 1)
			{
				text += ", ";
			}
		}
		MonoBehaviour.print(text);
	}

	/// <summary>
	/// Caps the list after sorting and the number of slots LoadHighscore scans.
	/// </summary>
	private int maxEntries = 25;

	private List<LeaderboardEntry> highscore = new List<LeaderboardEntry>();
}
