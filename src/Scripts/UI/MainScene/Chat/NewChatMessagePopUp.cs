using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toast for a new message from someone else while the chat is not fully open.
/// </summary>
public class NewChatMessagePopUp : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text messageLabel;

    public void ShowMessage(ChatMessageInfo messageInfo)
    {
        messageLabel.text = messageInfo.Sender + ": " + messageInfo.Text;
        StopAllCoroutines();
        StartCoroutine(showForAWhile());
    }

    private IEnumerator showForAWhile()
    {
        canvasGroup.alpha = 1f;
        yield return new WaitForSeconds(3f);
        canvasGroup.alpha = 0f;
    }
}
