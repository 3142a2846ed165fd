/// <summary>
/// A chat message. Time is in milliseconds since the Unix epoch.
/// </summary>
public class ChatMessageInfo
{
    public long Time { get; set; }

    public bool IsSenderLocal { get; set; }

    public string Sender { get; set; }

    public string Text { get; set; }
}
