using UnityEngine;

/// <summary>
/// One player's column in the end of bid window: place, bid and cost.
/// </summary>
public class PlayerBidResultColumnView : MonoBehaviour
{
    public void Setup(PlayerInfo player, int place, int bidLevel, int cost)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
