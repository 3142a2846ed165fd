/*
 * Replaces the player label after the base panel refresh, choosing the human or AI first-player
 * description by whether the panel is interactable and inserting the current player's name.
 */
using UnityEngine;

public class SelectFirstPlayerControlsPanel : PlayerOrderControlsPanel {

    protected override void refreshLabelsAndButtons()
    {
        base.refreshLabelsAndButtons();

        if (currentPlayer != null)
        {        
            string playerLabelDescription = Localization.Get("AISelectFirstPlayerDesc");
            if (interactable)
            {
                playerLabelDescription = Localization.Get("PlayerSelectFirstPlayerDesc");
            }
            playerLabel.text = string.Format(playerLabelDescription, currentPlayer.Name);
        }
    }
}
