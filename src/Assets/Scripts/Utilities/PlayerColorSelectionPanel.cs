/*
 * Ties each colour button to a PlayerColor by its index and reports clicks through
 * SelectedPlayerColor and OnPlayerColorSelected. Setup enables or disables the buttons by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The choice of a player colour among the available ones: one button a colour, in PlayerColor order.
/// </summary>
public class PlayerColorSelectionPanel : MonoBehaviour
{
    public delegate void OnPlayerColorSelectedHandler(PlayerColor selectedColor);

    public event OnPlayerColorSelectedHandler OnPlayerColorSelected;

    [SerializeField]
    private Button[] colorButtons;

    public PlayerColor SelectedPlayerColor { get; private set; }

    private void Awake()
    {
        for (int i = 0; i < colorButtons.Length; i++)
        {
            // The colour is declared inside the loop, so each listener captures its own colour
            // rather than the final value of i.
            PlayerColor color = PlayerInfo.GetPlayerColorFromIndex(i);
            colorButtons[i].onClick.AddListener(delegate
            {
                SelectedPlayerColor = color;
                if (OnPlayerColorSelected != null)
                {
                    OnPlayerColorSelected(color);
                }
            });
        }
    }

    public void Setup(List<bool> availableColors)
    {
        for (int i = 0; i < colorButtons.Length; i++)
        {
            // availableColors needs at least as many entries as there are buttons, in the same
            // index order.
            colorButtons[i].interactable = availableColors[i];
        }
    }
}
