using UnityEngine;

namespace Host
{
    /// <summary>The multiplayer windows of the main menu (log-in, new room) and the push notifications object.</summary>
    public static class MultiplayerWindows
    {
        /// <summary>The log-in window (with its sign-up and password reset windows); savedGamesWindow is where it goes after log-in by default.</summary>
        public static MultiplayerLoginWindow BuildLogin(GameObject parent, MainMenuWindowTemplate savedGamesWindow)
        {
            return null;
        }

        /// <summary>The new room settings window (with its room window).</summary>
        public static MultiplayerNewRoomSettingsWindow BuildNewRoom(GameObject parent)
        {
            return null;
        }

        /// <summary>The scene's service objects (push notifications).</summary>
        public static void BuildServices()
        {
        }
    }
}
