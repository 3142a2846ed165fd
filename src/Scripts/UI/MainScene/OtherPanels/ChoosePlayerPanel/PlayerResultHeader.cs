using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's header on a player button: name and colour.
/// </summary>
public class PlayerResultHeader : MonoBehaviour
{
    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Image playerIcon;

    public void Setup(PlayerInfo player)
    {
        nameLabel.text = player.Name;
        playerIcon.sprite = GlobalConsts.GetPlayerIconSpriteFromPlayerColor(player.PlayerColor);
    }
}
