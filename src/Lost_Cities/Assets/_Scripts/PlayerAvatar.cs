/*
 * Shows the icon for the player colour passed to SetPlayerColor and remembers that colour in
 * PlayerColor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The current player's avatar in the HUD.
/// </summary>
public class PlayerAvatar : MonoBehaviour
{
    [SerializeField]
    private Image avatarImage;

    public PlayerColor PlayerColor { get; private set; }

    public void SetPlayerColor(PlayerColor playerColor)
    {
        PlayerColor = playerColor;
        avatarImage.sprite = GlobalConsts.GetPlayerIconSpriteFromPlayerColor(playerColor);
        // NoColor hides the image instead of showing a sprite.
        avatarImage.enabled = playerColor != PlayerColor.NoColor;
    }
}
