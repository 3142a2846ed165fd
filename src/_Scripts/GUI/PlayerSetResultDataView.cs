/// <summary>
/// A player's row in the results of the set of games.
/// </summary>
public class PlayerSetResultDataView : PlayerResultDataView
{
}
