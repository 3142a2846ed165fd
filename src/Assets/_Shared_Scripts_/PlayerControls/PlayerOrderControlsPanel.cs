using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel of the player who chooses the players' order.
/// </summary>
public class PlayerOrderControlsPanel : MonoBehaviour
{
    [SerializeField]
    protected Text playerLabel;

    protected PlayerInfo currentPlayer;

    protected bool interactable;

    protected virtual void refreshLabelsAndButtons()
    {
        throw new System.NotImplementedException("issue 5");
    }
}
