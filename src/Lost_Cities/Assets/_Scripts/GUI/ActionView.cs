/*
 * Shows an action card: its sprite comes from the UI atlas by action type, the amount appears only
 * when positive, and a glow marks unaffordable actions.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An action card in the HUD.
/// </summary>
public class ActionView : MonoBehaviour
{
    [SerializeField]
    private Image cardImage;

    [SerializeField]
    private Text amountLabel;

    [SerializeField]
    private Image unaffordableGlow;

    public void Setup(ActionInfo action, bool unaffordable)
    {
        cardImage.sprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("action_" + action.ActionType);
        amountLabel.text = action.Amount > 0 ? action.Amount.ToString() : string.Empty;
        unaffordableGlow.enabled = unaffordable;
    }
}
