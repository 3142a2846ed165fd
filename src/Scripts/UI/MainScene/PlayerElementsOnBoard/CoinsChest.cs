using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coins chest shows to a defense coins player element, The player representation of a Defense Coins movements item.
/// </summary>
public class CoinsChest : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private ParticleSystem coinsParticleSystems;

    [SerializeField]
    private SpriteRenderer chestSpriteRenderer;
    #endregion

    #region Private Fields
    private bool animationRunning = false;
    #endregion

    #region Public Methods
    /// <summary>
    /// Sets the coins chest visible. Each time that a defense coin ppears in a position in the map, the chest of the coins
    /// become hidden.
    /// </summary>
    /// <param name="visible">If set to <c>true</c> visible.</param>
    public void SetVisible(bool visible)
    {
        // Visible is an opaque white tint; hidden is fully transparent.
        Color targetColor = visible ? Color.white : Color.clear;
        if (chestSpriteRenderer != null)
        {
            
            // While the explosion runs, the change fades over 0.4 s; otherwise it applies at once.
            if (animationRunning)
            {
                StartCoroutine(iTweenUI.ChangeSpriteColorToColor(chestSpriteRenderer, targetColor, 0.4f, this, 0f));
            }
            else
            {
                chestSpriteRenderer.color = targetColor;
            }
        }
    }
    #endregion

    #region Animation Methods
    /// <summary>
    /// Shows the coins explosion animation. This animation is shown when the defense coins are taken by a player.
    /// </summary>
    public void ShowCoinsExplosionAnimation()
    {
        // Ignored while an explosion is running, so the particles are not restarted mid-burst.
        if (!animationRunning)
        {
            StartCoroutine(coinsExplosionAnimation());
        }
    }

    /// <summary>
    /// Coinses the explosion animation.
    /// </summary>
    /// <returns>The explosion animation.</returns>
    private IEnumerator coinsExplosionAnimation()
    {
        animationRunning = true;
        if (coinsParticleSystems != null)
        {
            coinsParticleSystems.Play();
        }

        if (chestSpriteRenderer != null)
        {
            // The chest fades to clear while the particles play.
            StartCoroutine(iTweenUI.ChangeSpriteColorToColor(chestSpriteRenderer, Color.clear, 0.8f, this, 0.2f));
        }

        // animationRunning stays true for 1 s, the window in which SetVisible fades instead of
        // snapping.
        yield return new WaitForSeconds(1);
        animationRunning = false;
    }
    #endregion
}
