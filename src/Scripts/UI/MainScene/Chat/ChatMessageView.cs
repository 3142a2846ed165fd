using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message in the chat panel, with its "sent … ago" label.
/// </summary>
public class ChatMessageView : MonoBehaviour
{
    [SerializeField]
    private Text messageLabel;

    [SerializeField]
    private Text timeLabel;

    private long time;

    public void Setup(ChatMessageInfo messageInfo)
    {
        messageLabel.text = messageInfo.Sender + ": " + messageInfo.Text;
        time = messageInfo.Time;
        RefreshTimeLabel();
    }

    public void RefreshTimeLabel()
    {
        timeLabel.text = GlobalConsts.GetTimeString(TimeSpan.FromMilliseconds(GlobalConsts.GetTimeLeftFromTimeInMiliseconds(time))) + " ago";
    }
}
