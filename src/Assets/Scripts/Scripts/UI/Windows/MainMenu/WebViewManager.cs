/*
 * Opens the given address by passing it directly to Unity's Application.OpenURL.
 */
using UnityEngine;

public static class WebViewManager
{
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
