using System.Collections;
using UnityEngine;

public static class Glow
{
    /// <summary>
    /// Fades the sprite's colour to color when visible, otherwise to transparent.
    /// </summary>
    public static IEnumerator FadeSpriteToColor(SpriteRenderer spriteRenderer, bool visible, Color color, MonoBehaviour owner, float time = 0.3f)
    {
        if (spriteRenderer == null)
        {
            yield break;
        }

        Color targetColor = color;
        if (!visible)
        {
            targetColor = spriteRenderer.color;
            targetColor.a = 0f;
        }

        IEnumerator fade = iTweenUI.ChangeSpriteColorToColor(spriteRenderer, targetColor, time, owner, 0f);
        while (fade.MoveNext())
        {
            yield return fade.Current;
        }
    }
}
