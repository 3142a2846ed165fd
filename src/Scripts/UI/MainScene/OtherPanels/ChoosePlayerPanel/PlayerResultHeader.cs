using UnityEngine;

/// <summary>
/// A player's header on a player button: name and colour.
/// </summary>
public class PlayerResultHeader : MonoBehaviour
{
    public void Setup(PlayerInfo player)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
