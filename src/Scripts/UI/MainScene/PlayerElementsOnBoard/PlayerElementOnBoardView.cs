using UnityEngine;

/// <summary>
/// A player's element on the board (city, troops): its colour and amount.
/// </summary>
public class PlayerElementOnBoardView : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer elementMainSprite;

    [SerializeField]
    protected SpriteRenderer amountTextBackgroundSprite;

    protected virtual void Start()
    {
        throw new System.NotImplementedException("issue 5");
    }

    public virtual void SetOwnerPlayerColor(PlayerColor playerColor)
    {
        throw new System.NotImplementedException("issue 5");
    }

    public void SetAmount(int amount)
    {
        throw new System.NotImplementedException("issue 5");
    }
}
