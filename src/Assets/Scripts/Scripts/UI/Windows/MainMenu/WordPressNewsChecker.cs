using System;
using System.Collections;
using System.Globalization;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Counts the blog's news not read yet: the posts of the blog's feed newer than the newest one read.
/// The blog's address is the setting NEWS_BLOG_URL, by default the one the main menu opens.
/// </summary>
public class WordPressNewsChecker : MonoBehaviour
{
    public delegate void OnUnreadNewsValueChangedHandler(WordPressNewsChecker sender, int unreadNewsAmount);

    public event OnUnreadNewsValueChangedHandler OnUnreadNewsValueChanged;

    private const string defaultBlogUrl = "http://news.example/blog/";
    private const string lastReadNewsTimeKey = "LastReadNewsTime";

    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

    private long newestNewsTime;

    public int UnreadNewsAmount { get; private set; }

    public void CheckForNews()
    {
        StartCoroutine(checkForNews());
    }

    public void MarkAllNewsAsRead()
    {
        if (newestNewsTime > lastReadNewsTime())
        {
            PlayerPrefs.SetString(lastReadNewsTimeKey, newestNewsTime.ToString(CultureInfo.InvariantCulture));
        }
        setUnreadNewsAmount(0);
    }

    private IEnumerator checkForNews()
    {
        string blogUrl = Environment.GetEnvironmentVariable("NEWS_BLOG_URL") ?? defaultBlogUrl;
        Task<string> feed = client.GetStringAsync(blogUrl.TrimEnd('/') + "/feed/");
        yield return new WaitUntil(() => feed.IsCompleted);

        int unread = 0;
        if (feed.Status == TaskStatus.RanToCompletion)
        {
            long lastRead = lastReadNewsTime();
            foreach (Match match in Regex.Matches(feed.Result, "<pubDate>(.*?)</pubDate>"))
            {
                DateTimeOffset date;
                if (DateTimeOffset.TryParse(match.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    newestNewsTime = Math.Max(newestNewsTime, date.ToUnixTimeSeconds());
                    unread += date.ToUnixTimeSeconds() > lastRead ? 1 : 0;
                }
            }
        }
        setUnreadNewsAmount(unread);
    }

    private long lastReadNewsTime()
    {
        long time;
        long.TryParse(PlayerPrefs.GetString(lastReadNewsTimeKey, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out time);
        return time;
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
