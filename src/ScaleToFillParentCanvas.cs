/*
 * Scales this RectTransform uniformly so that it covers its parent canvas in both directions. The
 * scale is applied on Start, applied again after the first frame ends, and recomputed whenever the
 * canvas's MainCanvasManager reports a new reference resolution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleToFillParentCanvas : MonoBehaviour {

    private RectTransform rectTransfrom;
    private Canvas parentCanvas;
    private MainCanvasManager mainCanvasManager;

    private bool initialiFillIsDone = false;
    /// <summary>
    /// Becomes true only after the second, end-of-frame pass in Start.
    /// </summary>
    public bool InitialFillIsDone { get { return initialiFillIsDone; } }

    // Use this for initialization
    IEnumerator Start() {
        rectTransfrom = GetComponent<RectTransform>();
        parentCanvas = GetComponentInParent<Canvas>();
        if (parentCanvas != null) {
            mainCanvasManager = parentCanvas.GetComponent<MainCanvasManager>();

            if (mainCanvasManager != null) {
                mainCanvasManager.OnMainCanvasReferenceResolutionChanged += OnMainCanvasReferenceResolutionChanged;
            }
        }

        refreshScale();

        // Recomputes after the frame ends, so sizes that changed during the first frame are picked
        // up.
        yield return new WaitForEndOfFrame();
        refreshScale();

        initialiFillIsDone = true;
    }

    void OnMainCanvasReferenceResolutionChanged(MainCanvasManager sender) {
        // Uses the reported reference resolution as the parent size instead of the canvas rect.
        refreshScale(sender.ReferenceResolution);
    }

    void refreshScale() {
        if (parentCanvas != null) {
            var parentCanvasRectTransform = parentCanvas.GetComponent<RectTransform>();
            refreshScale(parentCanvasRectTransform.rect.size);
        }
    }

    void refreshScale(Vector2 parentSize) {
        if (rectTransfrom != null) {
            var scaleX = parentSize.x / rectTransfrom.rect.width;
            var scaleY = parentSize.y / rectTransfrom.rect.height;

            // The larger ratio makes the rect cover both axes. For example, a parent of 1920x1080
            // and a rect of 1000x1000 give ratios 1.92 and 1.08, so the scale is 1.92, and 1.93
            // after the fixed 0.01 is added.
            var scale = scaleX > scaleY ? scaleX : scaleY;
            scale = scale + 0.01f;//horibble hack

            transform.localScale = Vector3.one * scale;
        }
    }

    void OnDestroy() {
        if (mainCanvasManager != null) {
            // Unsubscribes so the manager stops calling into a destroyed component.
            mainCanvasManager.OnMainCanvasReferenceResolutionChanged -= OnMainCanvasReferenceResolutionChanged;
        }
    }
}
