using UnityEngine;

/// <summary>
/// A player's row in the end of game results, with its tie-break markers.
/// </summary>
public class PlayerResultDataView : MonoBehaviour
{
    public void SetupLabels(PlayerInfo player, PlayerGameResult result)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public void SetDrawObjectsVisible(bool drawObject, bool drawMoney, bool drawTroops)
    {
        throw new System.NotImplementedException("issue 4");
    }

    public void SetDrawObjectsHighlight(bool money, bool troops, bool regions)
    {
        throw new System.NotImplementedException("issue 4");
    }
}
