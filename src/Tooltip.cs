/*
 * A single on-screen tooltip driven by a state machine. Show starts a wait of 0.9 seconds, then
 * the tooltip fades in over 0.4 seconds; Dismiss fades it out over 0.4 seconds or cancels a
 * pending wait. Each frame it moves by the same amount as the object it belongs to. After each
 * Show, it is shifted at the end of the frame so it stays inside the parent canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour {
    public static Tooltip Instance { get; private set; }

    [SerializeField]
    private CanvasGroup tooltipCanvasGroup;
    [SerializeField]
    private Text label;

    const float delayBeforeShow = 0.9f;

    RectTransform rectTransform;
    RectTransform parentCanvasRectTransform;
    TooltipState state;

    bool dismissed = true;

    float timeCounterToShow = delayBeforeShow;
    RectTransform parentObjectTransform;
    Vector2 prevPosition = Vector2.zero;

    /// <summary>
    /// The first instance becomes Instance; any later one destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }
    }

	
    void Start() {
        rectTransform = GetComponent<RectTransform>();
        var parentCanvas = rectTransform.GetComponentInParent<Canvas>();
        if(parentCanvas != null) {
            parentCanvasRectTransform = parentCanvas.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// parentObjectTransform must not be null, because its position is read at once as the base for
    /// following its movement.
    /// </summary>
    public void Show(string textToShow, Vector2 position, Vector2 transformPivot, RectTransform parentObjectTransform) {
        label.text = textToShow;
        rectTransform.pivot = transformPivot;
        transform.position = position;
        this.parentObjectTransform = parentObjectTransform;
        prevPosition = parentObjectTransform.position;

        switch (state) {
            case TooltipState.None:
            case TooltipState.Waiting: {
                    state = TooltipState.Waiting;

                    timeCounterToShow = delayBeforeShow;
                    break;
                }
            // Calling Show while fading out reverses straight into a fade-in from the current
            // alpha, with no second delay.
            case TooltipState.Dismissing: {
                    state = TooltipState.FadeingIn;

                    break;
                }
            // When already fading in or fully visible, only the text and position change.
            case TooltipState.FadeingIn:
            case TooltipState.FullVisible:
            default:
                break;

        }
        StartCoroutine(fixPositionToParentCanvas());
    }

    /// <summary>
    /// Before the tooltip appears, this cancels the wait at once; once it is visible, it starts the
    /// fade-out.
    /// </summary>
    public void Dismiss() {
        switch (state) {
            case TooltipState.None:
            case TooltipState.Waiting: {
                    state = TooltipState.None;
                    break;
                }
            case TooltipState.FadeingIn:
            case TooltipState.FullVisible: {
                    state = TooltipState.Dismissing;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// GetWorldCorners gives bottom-left at index 0 and top-right at index 2. If the tooltip's left
    /// edge is at x = -20 and the canvas starts at 0, the tooltip moves right by 20. Because of the
    /// else-if, a tooltip wider than the canvas is aligned to the left or bottom edge only.
    /// </summary>
    IEnumerator fixPositionToParentCanvas() {
        yield return new WaitForEndOfFrame();
        
        if (state != TooltipState.None && parentCanvasRectTransform != null) {
            var objectCorners = new Vector3[4];
            var parentCanvasCorners = new Vector3[4];
           
            var pos = transform.position;

            rectTransform.GetWorldCorners(objectCorners);
            parentCanvasRectTransform.GetWorldCorners(parentCanvasCorners);

            if (objectCorners[0].x < parentCanvasCorners[0].x) {
                pos.x += parentCanvasCorners[0].x - objectCorners[0].x;
            } else if (objectCorners[2].x > parentCanvasCorners[2].x) {
                pos.x += parentCanvasCorners[2].x - objectCorners[2].x;
            }
            if (objectCorners[0].y < parentCanvasCorners[0].y) {
                pos.y += parentCanvasCorners[0].y - objectCorners[0].y;
            } else if (objectCorners[2].y > parentCanvasCorners[2].y) {
                pos.y += parentCanvasCorners[2].y - objectCorners[2].y;
            }
            transform.position = pos;
        }
    }

    void Update() {
        if (parentObjectTransform != null) {
            Vector2 newPos = parentObjectTransform.position;

            var pos = transform.position;
            // Adds the parent's movement since the last frame, so the tooltip keeps its offset
            // from the trigger.
            pos += (Vector3)(newPos - prevPosition);
            transform.position = pos;

            prevPosition = newPos;
        }

        switch (state) {
            case TooltipState.Waiting: {
                    timeCounterToShow -= Time.deltaTime;
                    if (timeCounterToShow <= 0f) {
                        state = TooltipState.FadeingIn;
                    }
                    break;
                }
            case TooltipState.FadeingIn: {
                    // Divides by 0.4 so alpha goes from 0 to 1 in 0.4 seconds; the state changes
                    // once alpha reaches 1.
                    tooltipCanvasGroup.alpha += (Time.deltaTime / 0.4f);
                    if (tooltipCanvasGroup.alpha >= 1f) {
                        state = TooltipState.FullVisible;
                    }

                    break;
                }
            case TooltipState.Dismissing: {
                    tooltipCanvasGroup.alpha -= (Time.deltaTime / 0.4f);
                    if (tooltipCanvasGroup.alpha <= 0f) {
                        state = TooltipState.None;
                    }

                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Clears Instance only if this object owns it, so destroying a duplicate leaves the singleton
    /// in place.
    /// </summary>
    void OnDestroy() {
        if(Instance == this) {
            Instance = null;
        }
    }
}
