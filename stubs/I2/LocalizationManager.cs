// Stand-in for I2 Localization's manager (I2 Localization is not available here): the current
// language, term look-up across the loaded sources, and "{[name]}" parameters filled in by
// registered parameter managers.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string param);
    }

    public static class LocalizationManager
    {
        static readonly Regex ParamToken = new Regex(@"\{\[(.*?)\]\}");
        static string currentLanguage;

        public static List<LanguageSourceData> Sources { get; } = new List<LanguageSourceData>();

        public static List<ILocalizationParamsManager> ParamManagers { get; } = new List<ILocalizationParamsManager>();

        /// <summary>Defaults to the first language of the first source; setting it re-localizes every live Localize.</summary>
        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage != null) return currentLanguage;
                foreach (LanguageSourceData source in Sources)
                    if (source.FirstLanguage != null) return source.FirstLanguage;
                return null;
            }
            set
            {
                currentLanguage = value;
                LocalizeAll(false);
            }
        }

        /// <summary>The host loads the sources; this only makes sure there is one to fill.</summary>
        public static void InitializeIfNeeded()
        {
            if (Sources.Count == 0) Sources.Add(new LanguageSourceData());
        }

        /// <summary>The term in the current language from the first source that has it, or null.</summary>
        public static string GetTranslation(string term)
        {
            string language = CurrentLanguage;
            foreach (LanguageSourceData source in Sources)
            {
                string found = source.Find(term, language);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Replaces each "{[name]}" with the first manager's non-null value; unknown ones stay.</summary>
        internal static string ApplyParameters(string translation)
        {
            if (translation == null || !translation.Contains("{[")) return translation;
            return ParamToken.Replace(translation, match =>
            {
                foreach (ILocalizationParamsManager manager in ParamManagers.ToArray())
                {
                    string value = manager?.GetParameterValue(match.Groups[1].Value);
                    if (value != null) return value;
                }
                return match.Value;
            });
        }

        internal static void LocalizeAll(bool force)
        {
            foreach (Localize localize in Object.FindObjectsOfType<Localize>())
                if (localize.isActiveAndEnabled) localize.OnLocalize(force);
        }
    }
}
