/// <summary>
/// Good types. Each value indexes GoodInfo's amount arrays, with Universal at 0.
/// </summary>
public enum GoodType
{
    Universal = 0,
    Ruby,
    Carrot,
    Iron
}
