/*
 * Resolves every translation request through TextBank.Get, creatable as a menu asset.
 */
using UnityEngine;
using DrariRel;

[CreateAssetMenu(menuName = "DrariRel/Localization Service")]
public class G2LocalizationService : LocalizationService
{
    public override string GetTranslation(string text)
    {
        return TextBank.Get(text);
    }
}
