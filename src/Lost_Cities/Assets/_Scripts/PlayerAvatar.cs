using UnityEngine;

/// <summary>
/// The current player's avatar in the HUD.
/// </summary>
public class PlayerAvatar : MonoBehaviour
{
    public PlayerColor PlayerColor { get; private set; }

    public void SetPlayerColor(PlayerColor playerColor)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
