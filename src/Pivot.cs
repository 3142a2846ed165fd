/// <summary>
/// The four sides in clockwise order, with Up as 0.
/// </summary>
public enum Pivot
{
    Up = 0,
    Right,
    Bottom,
    Left
}
