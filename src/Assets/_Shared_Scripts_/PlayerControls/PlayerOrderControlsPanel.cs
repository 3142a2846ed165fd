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

    /// <summary>
    /// Shows the panel while a player chooses (interactable when the local player may choose).
    /// </summary>
    protected virtual void refreshLabelsAndButtons()
    {
        gameObject.SetActive(currentPlayer != null);
    }
}
