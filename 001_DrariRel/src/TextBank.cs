using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's texts in every language, read from StreamingAssets/strings.tsv on first use: a
/// header "Key, language, language..." and one line per key, separated by tabs. The first
/// language is the fallback for empty cells.
/// </summary>
public static class TextBank
{
    static List<string> languages;
    static Dictionary<string, string[]> texts;
    static int cur;

    public static event Action onLanguageChange;

    public static string CUR_LANGUAGE
    {
        get
        {
            Load();
            return languages[cur];
        }
    }

    /// <summary>
    /// The key's text in the current language, else in English, else the key itself, so plain
    /// text that is not a key comes back unchanged.
    /// </summary>
    public static string Get(string key)
    {
        Load();
        string[] row;
        if (!texts.TryGetValue(key, out row)) return key;
        if (!string.IsNullOrEmpty(row[cur])) return row[cur];
        if (!string.IsNullOrEmpty(row[0])) return row[0];
        return key;
    }

    public static string Yes()
    {
        return Get("yes");
    }

    public static string No()
    {
        return Get("no");
    }

    /// <summary>
    /// Takes a language name as in the file's header, e.g. "Swedish"; an unknown name gives
    /// English.
    /// </summary>
    public static void SetLanguage(string language)
    {
        Load();
        int i = languages.FindIndex(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
        Apply(i < 0 ? 0 : i);
    }

    /// <summary>
    /// Steps to the next language in the file, wrapping back to the first.
    /// </summary>
    public static void ToggleLanguage()
    {
        Load();
        Apply((cur + 1) % languages.Count);
    }

    static void Apply(int index)
    {
        cur = index;
        // Texts localised through I2 follow the same language.
        I2.Loc.LocalizationManager.CurrentLanguage = languages[cur];
        if (onLanguageChange != null) onLanguageChange();
    }

    static void Load()
    {
        if (texts != null) return;
        languages = new List<string>();
        texts = new Dictionary<string, string[]>();
        string[] lines = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "strings.tsv"))
            .Replace("\r", "").Split('\n');
        string[] header = lines[0].Split('\t');
        for (int i = 1; i < header.Length; i++)
        {
            languages.Add(header[i].Trim());
        }
        for (int l = 1; l < lines.Length; l++)
        {
            string[] cells = lines[l].Split('\t');
            string key = cells[0].Trim();
            if (key.Length == 0) continue;
            string[] row = new string[languages.Count];
            for (int i = 0; i < row.Length && i + 1 < cells.Length; i++)
            {
                row[i] = cells[i + 1].Replace("\\n", "\n");
            }
            texts[key] = row;
        }
    }
}
