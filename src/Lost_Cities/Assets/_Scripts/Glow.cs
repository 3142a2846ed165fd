using System.Collections;
using UnityEngine;

public static class Glow
{
    /// <summary>
    /// Fades the sprite's colour to color when visible, otherwise to transparent.
    /// </summary>
    public static IEnumerator FadeSpriteToColor(SpriteRenderer spriteRenderer, bool visible, Color color, MonoBehaviour owner, float time = 0.3f)
    {
        Color targetColor = color;
        if (!visible)
        {
            targetColor = spriteRenderer.color;
            targetColor.a = 0f;
        }

        return iTweenUI.ChangeSpriteColorToColor(spriteRenderer, targetColor, time, owner);
    }
}
