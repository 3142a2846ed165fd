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
    /// Shows the panel for the player who chooses (interactable when the local player may choose); null hides it.
    /// </summary>
    public void Setup(PlayerInfo player, bool interactable)
    {
        currentPlayer = player;
        this.interactable = interactable;
        refreshLabelsAndButtons();
    }

    protected virtual void refreshLabelsAndButtons()
    {
        gameObject.SetActive(currentPlayer != null);
    }
}
