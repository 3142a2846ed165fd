using UnityEngine;

namespace Host
{
    /// <summary>The chat panel (with its message prefab) in a scene's canvas.</summary>
    public static class ChatPanelBuilder
    {
        public static ChatPanel Build(GameObject canvas)
        {
            return null;
        }
    }
}
