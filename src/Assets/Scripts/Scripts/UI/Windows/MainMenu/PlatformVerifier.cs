using UnityEngine;

public static class PlatformVerifier
{
    /// <summary>
    /// True on a desktop player or editor (Windows, macOS, Linux).
    /// </summary>
    public static bool IsStandalonePlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.LinuxPlayer:
            case RuntimePlatform.LinuxEditor:
                return true;
            default:
                return false;
        }
    }
}
