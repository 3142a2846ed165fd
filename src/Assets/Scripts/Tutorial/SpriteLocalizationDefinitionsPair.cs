using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One paragraph of a tutorial message: an optional icon and the localization key(s) of its text.
/// </summary>
public class SpriteLocalizationDefinitionsPair
{
    public SpriteLocalizationDefinitionsPair(Sprite sprite, string localizationKey)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public SpriteLocalizationDefinitionsPair(Sprite sprite, List<string> localizationKeys)
    {
        throw new System.NotImplementedException("issue 4");
    }
}
