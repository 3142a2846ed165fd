using UnityEngine;

/// <summary>
/// A toast for a new message from someone else while the chat is not fully open.
/// </summary>
public class NewChatMessagePopUp : MonoBehaviour
{
    public void ShowMessage(ChatMessageInfo messageInfo)
    {
        throw new System.NotImplementedException("issue 6");
    }
}
