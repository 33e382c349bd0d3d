// Stand-in for I2 Localization's language source (I2 Localization is not available here): terms
// and their translations per language, loaded from tab-separated text that the host supplies.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        readonly List<string> languages = new List<string>();
        readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        string loadedText;

        /// <summary>Seconds to wait before asking for an update; there is no server here.</summary>
        public float GoogleUpdateDelay = 0f;

        public LanguageSourceData() { }

        public LanguageSourceData(string tsv) { Import_TSV(tsv); }

        /// <summary>
        /// Replaces the contents with the given text: a header line "Key, language, language..."
        /// and one line per term, separated by tabs. A literal \n in a cell becomes a line break.
        /// </summary>
        public void Import_TSV(string text)
        {
            loadedText = text;
            languages.Clear();
            terms.Clear();
            string[] lines = (text ?? "").Replace("\r", "").Split('\n');
            if (lines.Length == 0 || lines[0].Length == 0) return;
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < header.Length; i++) languages.Add(header[i].Trim());
            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].Split('\t');
                string term = cells[0].Trim();
                if (term.Length == 0) continue;
                var translations = new string[languages.Count];
                for (int i = 0; i < translations.Length && i + 1 < cells.Length; i++)
                    translations[i] = cells[i + 1].Length == 0 ? null : cells[i + 1].Replace("\\n", "\n");
                terms[term] = translations;
            }
        }

        /// <summary>No Google server here: reloads the text last imported and re-localizes.</summary>
        public void Import_Google(bool forceUpdate, bool justCheck)
        {
            Debug.Log("I2 Localization: no Google server here; " + (justCheck ? "nothing to check." : "reloading the local source."));
            if (justCheck) return;
            Import_TSV(loadedText);
            LocalizationManager.LocalizeAll(true);
        }

        internal string FirstLanguage => languages.Count > 0 ? languages[0] : null;

        /// <summary>The term's text in the language, or null when either is missing or the cell is empty.</summary>
        internal string Find(string term, string language)
        {
            if (term == null || language == null || !terms.TryGetValue(term, out string[] translations)) return null;
            int index = languages.FindIndex(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? translations[index] : null;
        }
    }
}
