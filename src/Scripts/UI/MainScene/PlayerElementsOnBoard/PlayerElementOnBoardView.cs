/*
 * Holds a board piece's main sprite, amount background and label. SetAmount stores the number and
 * shows it as text, while SetOwnerPlayerColor tints only the amount background with the player's
 * colour. Start and SetOwnerPlayerColor are virtual so subclasses can extend them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's element on the board (city, troops): its colour and amount.
/// </summary>
public class PlayerElementOnBoardView : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer elementMainSprite;

    [SerializeField]
    protected SpriteRenderer amountTextBackgroundSprite;

    [SerializeField]
    protected Text amountLabel;

    protected int amount;

    protected virtual void Start()
    {
    }

    public virtual void SetOwnerPlayerColor(PlayerColor playerColor)
    {
        amountTextBackgroundSprite.color = GlobalConsts.GetColorFromPlayerColor(playerColor);
    }

    public void SetAmount(int amount)
    {
        this.amount = amount;
        amountLabel.text = amount.ToString();
    }
}
