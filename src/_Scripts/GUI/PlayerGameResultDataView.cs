/// <summary>
/// A player's row in the results of one game.
/// </summary>
public class PlayerGameResultDataView : PlayerResultDataView
{
}
