using UnityEngine;

/// <summary>
/// Counts the blog's news not read yet.
/// </summary>
public class WordPressNewsChecker : MonoBehaviour
{
    public delegate void OnUnreadNewsValueChangedHandler(WordPressNewsChecker sender, int unreadNewsAmount);

    public event OnUnreadNewsValueChangedHandler OnUnreadNewsValueChanged;

    public int UnreadNewsAmount { get; private set; }

    public void CheckForNews()
    {
        throw new System.NotImplementedException("issue 3");
    }

    public void MarkAllNewsAsRead()
    {
        throw new System.NotImplementedException("issue 3");
    }
}
