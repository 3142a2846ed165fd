using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for choosing a player of the ones one the current match.
/// </summary>
public class ChoosePlayerPanel : PopUpWindow
{
    #region Serialized Fields
    [SerializeField]
    private List<Button> playersButtons;

    [SerializeField]
    private GridLayoutGroup playersButtonsLayoutGroup;
    #endregion

    #region Public Events
    public event OnPlayerSelectedHandler OnPlayerSelected;
    public delegate void OnPlayerSelectedHandler(int playerId);
    #endregion

    #region Private Fields
    /// <summary>
    /// A list with currently displayed players, with this dirty list we are avoiding to show the same player twice (between
    /// other scenarios for the case of duels in Main Menu)
    /// </summary>
    private List<int> displayedPlayers = new List<int>();
    #endregion

    #region Public Methods
    /// <summary>
    /// Shows the window and setup players to choose.
    /// </summary>
    /// <param name="playersIds">Players ids.</param>
    public void ShowWindowAndSetupPlayersToChoose(List<int> playersIds, PlayerInfo[] players)
    {
        showWindow();
        // Interaction is enabled again on every show.
        popUpCanvasGroup.interactable = true;
        SetupPlayersToChoose(playersIds, players);
    }

    /// <summary>
    /// Setup players to choose.
    /// </summary>
    /// <param name="playersIds">Players ids.</param>
    public void SetupPlayersToChoose(List<int> playersIds, PlayerInfo[] players)
    {
        // Two columns for one or two players, three columns for three or more.
        playersButtonsLayoutGroup.constraintCount = playersIds.Count < 3 ? 2 : 3;

        for (int i = 0; i < playersButtons.Count; i++)
        {
            playersButtons[i].gameObject.SetActive(false);
        }
        
        displayedPlayers.Clear();
        for (int i = 0; i < playersIds.Count; i++)
        {
            int playerId = playersIds[i];
            displayedPlayers.Add(playerId);
            // Buttons are indexed by player id, not by position in the list: id 3 uses button 3.
            // Each id must be below both the button count and the length of players.
            playersButtons[playerId].gameObject.SetActive(true);
            playersButtons[playerId].GetComponent<PlayerResultHeader>().Setup(players[playerId]);
            playersButtons[playerId].interactable = true;
        }
    }

    /// <summary>
    /// Selects the player with a given index.
    /// </summary>
    /// <param name="id">The player id.</param>
    public void SelectPlayer(int id)
    {
        // The window closes before the event is raised. An id not in the displayed list is
        // reported as -1, so handlers must treat -1 as no valid choice.
        Close();
        if (OnPlayerSelected != null)
        {
            int actualPlayerId = -1;
            for (int i = 0; i < displayedPlayers.Count; i++)
            {
                if (displayedPlayers[i] == id)
                {
                    actualPlayerId = id;
                    break;
                }
            }

            OnPlayerSelected(actualPlayerId);
        }
    }
    #endregion
}
