using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The choice of a player colour among the available ones.
/// </summary>
public class PlayerColorSelectionPanel : MonoBehaviour
{
    public delegate void OnPlayerColorSelectedHandler(PlayerColor selectedColor);

    public event OnPlayerColorSelectedHandler OnPlayerColorSelected;

    public PlayerColor SelectedPlayerColor { get; private set; }

    public void Setup(List<bool> availableColors)
    {
        throw new System.NotImplementedException("issue 3");
    }
}
