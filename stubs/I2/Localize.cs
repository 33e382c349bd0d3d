// Stand-in for I2 Localization's Localize component (I2 Localization is not available here): it
// writes its term's translation, parameters filled in, to the TMP text on the same GameObject.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        string term;
        string localizedLanguage;

        /// <summary>Sets the term and localizes at once.</summary>
        public void SetTerm(string primary)
        {
            term = primary;
            OnLocalize(true);
        }

        /// <summary>
        /// Without a term set, the label's current text is taken as the term. Unless forced, does
        /// nothing when already localized in the current language. A missing term leaves the text.
        /// </summary>
        public void OnLocalize(bool force = false)
        {
            TMP_Text label = GetComponent<TMP_Text>();
            if (!label) return;
            if (string.IsNullOrEmpty(term)) term = label.text;
            string language = LocalizationManager.CurrentLanguage;
            if (string.IsNullOrEmpty(term) || (!force && localizedLanguage == language)) return;
            string translation = LocalizationManager.GetTranslation(term);
            if (translation == null) return;
            localizedLanguage = language;
            label.text = LocalizationManager.ApplyParameters(translation);
        }

        void OnEnable()
        {
            OnLocalize();
        }

        void Start()
        {
            OnLocalize();
        }
    }
}
