/*
 * Each public method returns a coroutine that the caller must run, for example with
 * StartCoroutine, and every one delegates to tween with a begin function. The begin function reads
 * the start value only when the tween starts, after any delay, and returns a setter that lerps
 * from that start to the target. tween calls the setter with eased progress each frame and finally
 * applies 1, so the target value is reached exactly.
 */
using System;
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
        // Only alpha changes. The start colour is captured when the tween begins, so any colour
        // set during the delay becomes the starting point.
        return tween(image, time, easeType, 0f, () =>
        {
            Color start = image.color;
            Color target = start;
            target.a = alpha;
            return t => image.color = Color.Lerp(start, target, t);
        });
    }

    public static IEnumerator MoveRectTransformToAnchoredPosition(RectTransform rectTransform, Vector2 targetPosition, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Captures the start position when the tween begins and lerps it toward the fixed target.
        return tween(rectTransform, time, easeType, 0f, () =>
        {
            Vector2 start = rectTransform.anchoredPosition;
            return t => rectTransform.anchoredPosition = Vector2.Lerp(start, targetPosition, t);
        });
    }

    public static IEnumerator ChangeSpriteColorToColor(SpriteRenderer spriteRenderer, Color targetColor, float time, MonoBehaviour owner, float delay = 0f)
    {
        // The only tween that uses a delay here, and it always eases linearly.
        return tween(spriteRenderer, time, iTween.EaseType.linear, delay, () =>
        {
            Color start = spriteRenderer.color;
            return t => spriteRenderer.color = Color.Lerp(start, targetColor, t);
        });
    }

    public static IEnumerator FadeCanvasGroupToAlpha(CanvasGroup canvasGroup, float alpha, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return tween(canvasGroup, time, easeType, 0f, () =>
        {
            float start = canvasGroup.alpha;
            return t => canvasGroup.alpha = Mathf.Lerp(start, alpha, t);
        });
    }

    public static IEnumerator FadeInCanvasGroup(CanvasGroup canvasGroup, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeCanvasGroupToAlpha(canvasGroup, 1f, time, owner, easeType);
    }

    public static IEnumerator FadeOutCanvasGroup(CanvasGroup canvasGroup, float time, MonoBehaviour owner, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        return FadeCanvasGroupToAlpha(canvasGroup, 0f, time, owner, easeType);
    }

    /// <summary>
    /// After the delay, takes the start value and applies the eased progress (0..1) once a frame until the time has
    /// passed, ending at 1; stops if the target is destroyed.
    /// </summary>
    private static IEnumerator tween(UnityEngine.Object target, float time, iTween.EaseType easeType, float delay, Func<Action<float>> begin)
    {
        // A target that is already destroyed (Unity's == null) ends the coroutine at once without
        // applying anything.
        if (target == null)
        {
            yield break;
        }
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Called after the delay so the start value is whatever the target holds at that moment.
        Action<float> apply = begin();
        // Each pass waits a frame first and then uses that frame's deltaTime. With time 0.3 and
        // frames of 0.1, t comes out as about 1/3, 2/3 and then 1 before the loop ends.
        for (float elapsedTime = 0f; elapsedTime < time; elapsedTime += Time.deltaTime)
        {
            yield return null;
            // The target may be destroyed during the wait. In that case the coroutine stops
            // without the final apply.
            if (target == null)
            {
                yield break;
            }
            // Clamp01 stops the last frame from overshooting when elapsed time plus deltaTime
            // passes time.
            apply(evaluateEase(easeType, Mathf.Clamp01((elapsedTime + Time.deltaTime) / time)));
        }
        // Sets the exact target. With a time of zero or less, this is the only apply and no frame
        // passes first.
        apply(1f);
    }

    private static float evaluateEase(iTween.EaseType easeType, float t)
    {
        // back is 2 − 2t, the mirrored distance used by the second half of each in-out curve.
        float back = -2f * t + 2f;
        switch (easeType)
        {
            case iTween.EaseType.easeInOutCubic:
                // For example, t = 0.25 gives 4 × 0.015625 = 0.0625, and t = 0.75 gives back = 0.5
                // and 1 − 0.125/2 = 0.9375. Both halves give 0.5 at t = 0.5.
                return t < 0.5f ? 4f * t * t * t : 1f - back * back * back / 2f;
            case iTween.EaseType.easeInOutQuint:
                // Same shape with fifth powers: t = 0.25 gives 16/1024 = 0.015625, and both halves
                // meet at 0.5.
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - back * back * back * back * back / 2f;
            default:
                // Linear and every ease type not listed here use the progress unchanged.
                return t;
        }
    }
}
