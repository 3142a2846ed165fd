/// <summary>
/// Who plays a player. Local is the same value as Human: the human player on this device.
/// </summary>
public enum PlayerType
{
    Human = 0,
    Local = Human,
    AIEasy,
    AIMedium,
    AIHard
}
