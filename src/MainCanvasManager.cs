using UnityEngine;

/// <summary>
/// The root canvas: its reference resolution and the part of the screen the HUD leaves visible.
/// </summary>
public class MainCanvasManager : MonoBehaviour
{
    public delegate void OnMainCanvasReferenceResolutionChangedHandler(MainCanvasManager sender);

    public event OnMainCanvasReferenceResolutionChangedHandler OnMainCanvasReferenceResolutionChanged;

    [SerializeField]
    private RectTransform visibleScreenArea;

    public Vector2 ReferenceResolution { get; private set; }

    public Rect VisibleScreenSpace
    {
        get
        {
            if (visibleScreenArea == null)
            {
                return new Rect(0f, 0f, 1f, 1f);
            }

            var corners = new Vector3[4];
            visibleScreenArea.GetWorldCorners(corners);
            return new Rect(corners[0].x / Screen.width, corners[0].y / Screen.height,
                (corners[2].x - corners[0].x) / Screen.width, (corners[2].y - corners[0].y) / Screen.height);
        }
    }

    void Awake()
    {
        ReferenceResolution = ((RectTransform)transform).rect.size;
    }

    // The canvas covers the screen: when the screen's size changes, so do the canvas and its reference resolution.
    void Update()
    {
        var screenSize = new Vector2(Screen.width, Screen.height);
        if (screenSize != ReferenceResolution)
        {
            var canvasRectTransform = (RectTransform)transform;
            canvasRectTransform.sizeDelta = screenSize;
            canvasRectTransform.position = screenSize / 2f;
            ReferenceResolution = screenSize;

            if (OnMainCanvasReferenceResolutionChanged != null)
            {
                OnMainCanvasReferenceResolutionChanged(this);
            }
        }
    }
}
