using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// City marker on the board, with a build animation and a flag tinted with the owner's color.
/// </summary>
public class CityView : PlayerElementOnBoardView
{
    #region Serialized Fields
    [SerializeField]
    private List<ParticleSystem> cityBuildParticleSystems;

    [SerializeField]
    private CityFlag flag;

    [SerializeField]
    private SpriteRenderer mountainCityIcon;
    #endregion

    #region Private Fields
    /// <summary>
    /// True while buildCityAnimation runs, so SetAsVsible does not snap scales in the middle of the
    /// tweens.
    /// </summary>
    private bool animationRunning = false;
    #endregion

    #region Properties
    public bool MountainCityIconIsVisible
    {
        get
        {
            return mountainCityIcon.enabled;
        }
        set
        {
            mountainCityIcon.enabled = value;
        }
    }
    #endregion

    #region Overrides Methods
    /// <summary>
    /// This method extends Start() of the base class to change the name of this object for better debugging in the hierarchy
    /// view.
    /// </summary>
    protected new void Start()
    {
        // Because this method hides the base Start with new, the base setup runs only when called
        // here.
        base.Start();
        gameObject.name = "City ";
    }

    public override void SetOwnerPlayerColor(PlayerColor playerColor)
    {
        base.SetOwnerPlayerColor(playerColor);

        // Runs after the base method, so the city sprite for the owner's color is set last.
        elementMainSprite.sprite = GlobalConsts.GetCitySptiteFromPlayerColor(playerColor);
        this.flag.PlayerColor = playerColor;
    }
    #endregion

    #region Public Methods
    public void SetAsVsible()
    {
        if (!animationRunning)
        {
            if (elementMainSprite != null)
            {
                elementMainSprite.transform.localScale = Vector3.one;
            }

            if (amountTextBackgroundSprite != null)
            {
                amountTextBackgroundSprite.transform.localScale = Vector3.one;
            }

            if (flag != null)
            {
                flag.transform.localScale = Vector3.one;
            }
        }
    }
    #endregion

    #region Animation Methods
    /// <summary>
    /// Shows the build city animation. Each time that a city is build on a land, this animation is played. The build
    /// particles are played and then the city elements are scaled up until the city appears on the land.
    /// </summary>
    public void ShowBuildCityAnimation()
    {
        StartCoroutine(buildCityAnimation());
    }

    /// <summary>
    /// Builds the city animation.
    /// </summary>
    private IEnumerator buildCityAnimation()
    {
        // Timeline: particles start at 0 s. The main sprite and the amount background scale over 1
        // s from 0.2 s, ending at 1.2 s. The flag scales over 2 s from 0.6 s, ending at 2.6 s. The
        // flag is cleared at 1.2 s, while the flag tween is still running.
        animationRunning = true;

        if (cityBuildParticleSystems != null)
        {
            for (int i = 0; i < cityBuildParticleSystems.Count; i++)
            {
                cityBuildParticleSystems[i].Play();
            }
        }

        yield return new WaitForSeconds(0.2f);

        if (elementMainSprite != null)
        {
            iTween.ScaleTo(elementMainSprite.gameObject, Vector3.one, 1.0f);
        }
        if (amountTextBackgroundSprite != null)
        {
            iTween.ScaleTo(amountTextBackgroundSprite.gameObject, Vector3.one, 1.0f);
        }

        yield return new WaitForSeconds(0.4f);

        if (flag != null)
        {
            iTween.ScaleTo(flag.gameObject, Vector3.one, 2.0f);
        }

        yield return new WaitForSeconds(0.6f);

        animationRunning = false;
    }
    #endregion
}
