/*
 * Shows the shared Tooltip with localized text when the pointer enters this UI element, and
 * dismisses it when the pointer leaves or when a Button in its children is clicked. The tooltip is
 * placed just outside the chosen edge of the element's rect and follows the element as it moves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField]
    private string localizationKey;
    [SerializeField]
    private Pivot tooltipPinnedPivot;

    RectTransform rectTransform;
    Button button;
    UnityEngine.Events.UnityAction onClickAction;

    void Start() {
        rectTransform = GetComponent<RectTransform>();
        button = GetComponentInChildren<Button>();
        if (button != null) {
            onClickAction = () => OnButtonClicked();
            button.onClick.AddListener(onClickAction);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (Tooltip.Instance != null) {
            var rectCorners = new Vector3[4];
            Vector2 tooltipPivot = Vector2.one * 0.5f;

            rectTransform.GetWorldCorners(rectCorners);

            // Starts from the centre of the rect, halfway between the bottom-left and top-right
            // corners.
            var showPos = (rectCorners[0] + rectCorners[2])/2f;

            switch (tooltipPinnedPivot) {
                // For Up, the anchor point is the centre of the top edge and the tooltip's pivot
                // is its bottom edge, so the tooltip sits on top of the trigger. The other cases
                // mirror this for their own edges, and any other value keeps the tooltip centred
                // on the trigger.
                case Pivot.Up: {
                        showPos.y = rectCorners[1].y;
                        tooltipPivot.y = 0f;
                        break;
                    }
                case Pivot.Right: {
                        showPos.x = rectCorners[2].x;
                        tooltipPivot.x = 0f;
                        break;
                    }
                case Pivot.Bottom: {
                        showPos.y = rectCorners[0].y;
                        tooltipPivot.y = 1f;
                        break;
                    }
                case Pivot.Left: {
                        showPos.x = rectCorners[0].x;
                        tooltipPivot.x = 1f;
                        break;
                    }
                default:
                    break;
            }

            // Passes its own RectTransform so the tooltip moves along with this element.
            Tooltip.Instance.Show(Localization.Get(localizationKey), showPos, tooltipPivot, GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Clicking the button hides the tooltip even though the pointer is still over the element.
    /// </summary>
    void OnButtonClicked() {
        if (Tooltip.Instance != null) {
            Tooltip.Instance.Dismiss();
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (Tooltip.Instance != null) {
            Tooltip.Instance.Dismiss();
        }
    }
}
