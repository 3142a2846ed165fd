using UnityEngine;

/// <summary>
/// A message in the chat panel, with its "sent … ago" label.
/// </summary>
public class ChatMessageView : MonoBehaviour
{
    public void Setup(ChatMessageInfo messageInfo)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public void RefreshTimeLabel()
    {
        throw new System.NotImplementedException("issue 6");
    }
}
