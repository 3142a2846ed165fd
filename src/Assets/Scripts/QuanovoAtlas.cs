using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite atlas: a blank placeholder sprite per name, made once and kept.
/// </summary>
public class QuanovoAtlas
{
    private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    public Sprite GetSpriteByName(string spriteName)
    {
        Sprite sprite;
        if (!sprites.TryGetValue(spriteName, out sprite))
        {
            sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0f, 0f, 4f, 4f), Vector2.one * 0.5f);
            sprite.name = spriteName;
            sprites[spriteName] = sprite;
        }

        return sprite;
    }
}
