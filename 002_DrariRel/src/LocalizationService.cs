using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// Lets the platform layer translate texts through whatever string table the game keeps.
    /// </summary>
    public abstract class LocalizationService : ScriptableObject
    {
        public abstract string GetTranslation(string text);
    }
}
