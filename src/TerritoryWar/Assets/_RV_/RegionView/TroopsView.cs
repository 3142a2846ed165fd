using UnityEngine;

/// <summary>
/// The troops of one player in a region (prefab "Troops/Troops").
/// </summary>
public class TroopsView : PlayerElementOnBoardView
{
    public delegate void OnTroopsAnimationEndedHandler(TroopsView sender);

    public int Amount { get; private set; }

    public bool UnitLockedIconIsVisible
    {
        set
        {
            throw new System.NotImplementedException("issue 5");
        }
    }

    public void FadeIn()
    {
        throw new System.NotImplementedException("issue 5");
    }

    public void FadeIn(bool animated, OnTroopsAnimationEndedHandler onAnimationEnded, float delay)
    {
        throw new System.NotImplementedException("issue 5");
    }

    public void FadeOut(bool animated, OnTroopsAnimationEndedHandler onAnimationEnded, float delay)
    {
        throw new System.NotImplementedException("issue 5");
    }

    public void ShowDestroyTroopAnimation(OnTroopsAnimationEndedHandler onAnimationEnded)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
