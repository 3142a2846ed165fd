using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines that tween UI values frame by frame over a time with an ease; each ends with the final value set.
/// </summary>
public static class iTweenUI
{
    public static IEnumerator FadeInImage(Image image, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeImageToAlpha(image, 1f, time, easeType);
    }

    public static IEnumerator FadeOutImage(Image image, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeImageToAlpha(image, 0f, time, easeType);
    }

    public static IEnumerator FadeImageToAlpha(Image image, float alpha, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        if (image == null)
        {
            yield break;
        }

        float startAlpha = image.color.a;
        IEnumerator tween = tweenValue(image, time, easeType, (float t) =>
        {
            Color color = image.color;
            color.a = Mathf.Lerp(startAlpha, alpha, t);
            image.color = color;
        });

        while (tween.MoveNext())
        {
            yield return tween.Current;
        }
    }

    public static IEnumerator MoveRectTransformToAnchoredPosition(RectTransform rectTransform, Vector2 targetPosition, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        if (rectTransform == null)
        {
            yield break;
        }

        Vector2 startPosition = rectTransform.anchoredPosition;
        IEnumerator tween = tweenValue(rectTransform, time, easeType, (float t) =>
        {
            rectTransform.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, t);
        });

        while (tween.MoveNext())
        {
            yield return tween.Current;
        }
    }

    public static IEnumerator ChangeSpriteColorToColor(SpriteRenderer spriteRenderer, Color targetColor, float time, MonoBehaviour owner, float delay = 0f)
    {
        if (spriteRenderer == null)
        {
            yield break;
        }

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);

            if (spriteRenderer == null)
            {
                yield break;
            }
        }

        Color startColor = spriteRenderer.color;
        IEnumerator tween = tweenValue(spriteRenderer, time, iTween.EaseType.linear, (float t) =>
        {
            spriteRenderer.color = Color.Lerp(startColor, targetColor, t);
        });

        while (tween.MoveNext())
        {
            yield return tween.Current;
        }
    }

    public static IEnumerator FadeCanvasGroupToAlpha(CanvasGroup canvasGroup, float alpha, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        if (canvasGroup == null)
        {
            yield break;
        }

        float startAlpha = canvasGroup.alpha;
        IEnumerator tween = tweenValue(canvasGroup, time, easeType, (float t) =>
        {
            canvasGroup.alpha = Mathf.Lerp(startAlpha, alpha, t);
        });

        while (tween.MoveNext())
        {
            yield return tween.Current;
        }
    }

    public static IEnumerator FadeInCanvasGroup(CanvasGroup canvasGroup, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeCanvasGroupToAlpha(canvasGroup, 1f, time, owner, easeType);
    }

    public static IEnumerator FadeOutCanvasGroup(CanvasGroup canvasGroup, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeCanvasGroupToAlpha(canvasGroup, 0f, time, owner, easeType);
    }

    #region Private methods

    /// <summary>
    /// Applies the eased progress (0..1) once a frame until the time has passed, then 1; stops if the target is destroyed.
    /// </summary>
    private static IEnumerator tweenValue(Object target, float time, iTween.EaseType easeType, System.Action<float> apply)
    {
        float elapsedTime = 0f;
        while (elapsedTime < time)
        {
            yield return null;

            if (target == null)
            {
                yield break;
            }

            elapsedTime += Time.deltaTime;
            if (elapsedTime < time)
            {
                apply(evaluateEase(easeType, elapsedTime / time));
            }
        }

        apply(1f);
    }

    private static float evaluateEase(iTween.EaseType easeType, float t)
    {
        t = Mathf.Clamp01(t);
        switch (easeType)
        {
            case iTween.EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - cube(-2f * t + 2f) / 2f;
            case iTween.EaseType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - cube(-2f * t + 2f) * (-2f * t + 2f) * (-2f * t + 2f) / 2f;
            default:
                return t;
        }
    }

    private static float cube(float value)
    {
        return value * value * value;
    }

    #endregion
}
