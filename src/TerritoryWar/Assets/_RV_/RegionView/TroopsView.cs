/*
 * Shows one player's troops in a region: it picks the troop sprite by player colour, toggles a
 * locked icon and fades all child sprites in or out, optionally delayed, with a callback once
 * done. Every fade, including the destroy effect, runs through the fadeToAlpha coroutine, which
 * tweens the sprites, waits out the fade and then calls back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The troops of one player in a region (prefab "Troops/Troops").
/// </summary>
public class TroopsView : PlayerElementOnBoardView
{
    public delegate void OnTroopsAnimationEndedHandler(TroopsView sender);

    private const float fadeTime = 0.3f;

    [SerializeField]
    private SpriteRenderer unitLockedIcon;

    [SerializeField]
    private ParticleSystem destroyParticleSystem;

    public int Amount
    {
        get
        {
            return amount;
        }
    }

    public bool UnitLockedIconIsVisible
    {
        set
        {
            unitLockedIcon.enabled = value;
        }
    }

    public override void SetOwnerPlayerColor(PlayerColor playerColor)
    {
        base.SetOwnerPlayerColor(playerColor);
        elementMainSprite.sprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("troops_" + playerColor);
    }

    public void FadeIn()
    {
        FadeIn(false, null, 0f);
    }

    public void FadeIn(bool animated, OnTroopsAnimationEndedHandler onAnimationEnded, float delay)
    {
        // With animated false the time is 0, so no wait follows the tweens and the callback runs
        // right after the optional delay.
        StartCoroutine(fadeToAlpha(1f, animated ? fadeTime : 0f, onAnimationEnded, delay));
    }

    public void FadeOut(bool animated, OnTroopsAnimationEndedHandler onAnimationEnded, float delay)
    {
        StartCoroutine(fadeToAlpha(0f, animated ? fadeTime : 0f, onAnimationEnded, delay));
    }

    public void ShowDestroyTroopAnimation(OnTroopsAnimationEndedHandler onAnimationEnded)
    {
        destroyParticleSystem.Play();
        // Particles start at once; with fadeTime 0.3 the fade waits 0.3 s, then runs for 0.6 s, so
        // the callback comes about 0.9 s after the call.
        StartCoroutine(fadeToAlpha(0f, 2f * fadeTime, onAnimationEnded, fadeTime));
    }

    private IEnumerator fadeToAlpha(float alpha, float time, OnTroopsAnimationEndedHandler onAnimationEnded, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Every child sprite, the locked icon included, keeps its RGB and gets only the new alpha.
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
        {
            Color color = sprite.color;
            color.a = alpha;
            StartCoroutine(iTweenUI.ChangeSpriteColorToColor(sprite, color, time, this));
        }
        // The label switches at the start of the fade, not at its end: it vanishes at once on a
        // fade out and appears at once on a fade in.
        amountLabel.enabled = alpha > 0f;

        // The callback waits the fade time, so it fires once the tweens should be done. It is lost
        // if the object is disabled first, because that stops its coroutines.
        if (time > 0f)
        {
            yield return new WaitForSeconds(time);
        }

        if (onAnimationEnded != null)
        {
            onAnimationEnded(this);
        }
    }
}
