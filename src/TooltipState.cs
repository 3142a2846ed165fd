/// <summary>
/// Phases of a tooltip; None is 0 and so the enum's default value.
/// </summary>
public enum TooltipState
{
    None = 0,
    Waiting,
    FadeingIn,
    FullVisible,
    Dismissing
}
