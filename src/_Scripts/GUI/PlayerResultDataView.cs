using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's row in the end of game results, with its tie-break markers.
/// </summary>
public class PlayerResultDataView : MonoBehaviour
{
    // Place, name, victory points, money, troops on the board, regions owned.
    [SerializeField]
    private List<Text> labels = new List<Text>();

    // The tie marker, then the money and troops tie markers.
    [SerializeField]
    private List<GameObject> drawObjects = new List<GameObject>();

    // The money, troops and regions highlights: the tie-break that decided.
    [SerializeField]
    private List<GameObject> highlightObjects = new List<GameObject>();

    public void SetupLabels(PlayerInfo player, PlayerGameResult result)
    {
        string[] texts = { result.Place.ToString(), player.Name, result.TotalVPs.ToString(), result.Money.ToString(), result.TroopsOnBoard.ToString(), result.OwnedRegions.ToString() };
        for (int i = 0; i < labels.Count; i++)
        {
            labels[i].text = texts[i];
        }
    }

    public void SetDrawObjectsVisible(bool drawObject, bool drawMoney, bool drawTroops)
    {
        setActive(drawObjects, drawObject, drawMoney, drawTroops);
    }

    public void SetDrawObjectsHighlight(bool money, bool troops, bool regions)
    {
        setActive(highlightObjects, money, troops, regions);
    }

    private static void setActive(List<GameObject> objects, params bool[] active)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].SetActive(active[i]);
        }
    }
}
