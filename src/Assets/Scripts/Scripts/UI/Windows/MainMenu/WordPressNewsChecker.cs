/*
 * Counts feed posts published after a stored last-read time and reports the count through an
 * event. CheckForNews starts a coroutine that fetches the feed over one shared HttpClient. The
 * coroutine waits for the task without blocking the frame, then compares each pubDate against the
 * stored time. MarkAllNewsAsRead stores the current Unix time in PlayerPrefs and reports zero.
 * Both paths end in setUnreadNewsAmount, which updates UnreadNewsAmount before raising
 * OnUnreadNewsValueChanged.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Counts the blog's news not read yet: the posts of the blog's feed published since all were marked as read.
/// The blog's address is the setting NEWS_BLOG_URL, by default the one the main menu opens.
/// </summary>
public class WordPressNewsChecker : MonoBehaviour
{
    public delegate void OnUnreadNewsValueChangedHandler(WordPressNewsChecker sender, int unreadNewsAmount);

    public event OnUnreadNewsValueChangedHandler OnUnreadNewsValueChanged;

    private const string defaultBlogUrl = "http://news.example/blog/";
    private const string lastReadNewsTimeKey = "LastReadNewsTime";

    /// <summary>
    /// One client serves every check. With the 3-second timeout, a slow or unreachable feed ends
    /// the task unsuccessfully, so the check reports zero.
    /// </summary>
    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

    public int UnreadNewsAmount { get; private set; }

    public void CheckForNews()
    {
        StartCoroutine(checkForNews());
    }

    public void MarkAllNewsAsRead()
    {
        // Stores whole seconds as an invariant-culture string, the form that checkForNews parses
        // back with long.TryParse.
        PlayerPrefs.SetString(lastReadNewsTimeKey, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
        setUnreadNewsAmount(0);
    }

    private IEnumerator checkForNews()
    {
        string blogUrl = Environment.GetEnvironmentVariable("NEWS_BLOG_URL") ?? defaultBlogUrl;
        // Trailing slashes are trimmed so the feed path gets exactly one separator, whether the
        // base address ends with a slash or not.
        Task<string> feed = client.GetStringAsync(blogUrl.TrimEnd('/') + "/feed/");
        // Polls once a frame until the task finishes. The task is never awaited, so a failure
        // shows only through its Status below.
        yield return new WaitUntil(() => feed.IsCompleted);

        int unread = 0;
        // A failed or timed-out fetch skips counting and reports 0.
        if (feed.Status == TaskStatus.RanToCompletion)
        {
            long lastRead;
            // When no time is stored, or the stored text is not a number, TryParse leaves lastRead
            // at 0, so every dated post counts as unread.
            long.TryParse(PlayerPrefs.GetString(lastReadNewsTimeKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out lastRead);
            foreach (Match match in Regex.Matches(feed.Result, "<pubDate>(.*?)</pubDate>"))
            {
                DateTimeOffset date;
                // Dates that fail to parse are skipped and not counted.
                if (DateTimeOffset.TryParse(match.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    // A post counts only if it is strictly later than the mark, so a post dated in
                    // the same second as MarkAllNewsAsRead stays read.
                    unread += date.ToUnixTimeSeconds() > lastRead ? 1 : 0;
                }
            }
        }
        setUnreadNewsAmount(unread);
    }

    private void setUnreadNewsAmount(int unreadNewsAmount)
    {
        UnreadNewsAmount = unreadNewsAmount;
        if (OnUnreadNewsValueChanged != null)
        {
            OnUnreadNewsValueChanged(this, unreadNewsAmount);
        }
    }
}
