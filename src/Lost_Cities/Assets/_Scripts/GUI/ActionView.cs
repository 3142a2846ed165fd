using UnityEngine;

/// <summary>
/// An action card in the HUD.
/// </summary>
public class ActionView : MonoBehaviour
{
    public void Setup(ActionInfo action, bool unaffordable)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
