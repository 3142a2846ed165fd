/// <summary>
/// The set-up of one player of a new game: name, colour and who plays him.
/// </summary>
public class PlayerSetupData
{
    public string Name { get; set; }

    public PlayerColor PlayerColor { get; set; }

    public PlayerType PlayerType { get; set; }
}
