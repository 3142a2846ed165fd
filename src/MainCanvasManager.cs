using UnityEngine;

/// <summary>
/// The root canvas: its reference resolution and the part of the screen the HUD leaves visible.
/// </summary>
public class MainCanvasManager : MonoBehaviour
{
    public delegate void OnMainCanvasReferenceResolutionChangedHandler(MainCanvasManager sender);

    public event OnMainCanvasReferenceResolutionChangedHandler OnMainCanvasReferenceResolutionChanged;

    public Vector2 ReferenceResolution { get; private set; }

    public Rect VisibleScreenSpace { get; private set; }
}
