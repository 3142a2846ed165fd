/*
 * Each frame, stretches the scroll content's LayoutElement to at least the viewport size along
 * each scrolling axis. When the content then fits inside the viewport on all enabled axes, it
 * stops the scroll motion and pins the content to its anchored origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollClampedWhenFit : MonoBehaviour {

    private ScrollRect scrollRect;
    private RectTransform scrollRectTransform;

    private bool clamped = false;

    void Start() {
        scrollRect = GetComponent<ScrollRect>();
        scrollRectTransform = GetComponent<RectTransform>();
    }

    void Update() {
        if (scrollRect != null && scrollRectTransform != null) {
            // Only the minimum size is raised, so content larger than the viewport keeps its own
            // size.
            var layoutGroup = scrollRect.content.GetComponent<LayoutElement>();
            if (layoutGroup != null) {
                if (scrollRect.vertical) {
                    layoutGroup.minHeight = scrollRectTransform.rect.height;
                }
                if (scrollRect.horizontal) {
                    layoutGroup.minWidth = scrollRectTransform.rect.width;
                }
            }


            clamped = false;

            bool horizontalClamped = scrollRectTransform.rect.width >= scrollRect.content.rect.width;
            bool verticalClamped = scrollRectTransform.rect.height >= scrollRect.content.rect.height;

            // With both axes enabled, both must fit. With neither axis enabled, clamped stays
            // false.
            if (scrollRect.vertical && scrollRect.horizontal) {
                clamped = verticalClamped && horizontalClamped;
            } else if (scrollRect.horizontal) {
                clamped = horizontalClamped;
            } else if (scrollRect.vertical) {
                clamped = verticalClamped;
            }


            if (clamped) {
                scrollRect.StopMovement();
                // Resetting to zero each frame undoes any drag or inertia while the content fits.
                scrollRect.content.anchoredPosition = Vector2.zero;
            }

        }
    }
}
