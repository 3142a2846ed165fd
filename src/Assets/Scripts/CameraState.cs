/// <summary>
/// Camera modes, starting from none at zero.
/// </summary>
public enum CameraState
{
    none = 0,
    draging,
    animating,
    following,
    inertiaDrag,
    pinchZoom,
    zoomOut
}
