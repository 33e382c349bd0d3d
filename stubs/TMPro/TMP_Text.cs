// Stand-in for TextMesh Pro's text components (TextMesh Pro is not available here): they hold
// text, size, alignment and colour; the rendered width is estimated from the text and font size.
using System;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        /// <summary>Estimated width of one character, as a share of the font size.</summary>
        const float CharacterWidth = 0.55f;

        public string text { get; set; } = "";
        public TextAlignmentOptions alignment { get; set; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;

        /// <summary>Width of the longest line: its characters times the font size times 0.55.</summary>
        public float renderedWidth
        {
            get
            {
                if (string.IsNullOrEmpty(text)) return 0f;
                int longest = 0;
                foreach (string line in text.Split('\n'))
                    longest = Math.Max(longest, line.TrimEnd('\r').Length);
                return longest * fontSize * CharacterWidth;
            }
        }

        /// <summary>There is no mesh here; the rendered width is always up to date.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
