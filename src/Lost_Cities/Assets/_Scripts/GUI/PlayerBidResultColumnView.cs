using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's column in the end of bid window: place, bid and cost.
/// </summary>
public class PlayerBidResultColumnView : MonoBehaviour
{
    [SerializeField]
    private Text placeLabel;

    [SerializeField]
    private Text nameLabel;

    [SerializeField]
    private Image crestIcon;

    [SerializeField]
    private Text bidLabel;

    [SerializeField]
    private Text costLabel;

    public void Setup(PlayerInfo player, int place, int bidLevel, int cost)
    {
        placeLabel.text = place.ToString();
        nameLabel.text = player.Name;
        crestIcon.sprite = GlobalConsts.GetCrestIconSptiteFromPlayerColor(player.PlayerColor);
        bidLabel.text = bidLevel.ToString();
        costLabel.text = cost > 0 ? "-" + cost : "0";
    }
}
