using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One paragraph of a tutorial message: an optional icon and the localization key(s) of its text.
/// </summary>
public class SpriteLocalizationDefinitionsPair
{
    public SpriteLocalizationDefinitionsPair(Sprite sprite, string localizationKey)
        : this(sprite, new List<string> { localizationKey })
    {
    }

    public SpriteLocalizationDefinitionsPair(Sprite sprite, List<string> localizationKeys)
    {
        Sprite = sprite;
        LocalizationKeys = localizationKeys;
    }

    public Sprite Sprite { get; private set; }

    public List<string> LocalizationKeys { get; private set; }
}
