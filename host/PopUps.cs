using UnityEngine;

namespace Host
{
    /// <summary>The four pop-ups of the main menu (message, input, colour selection, loading).</summary>
    public static class PopUps
    {
        public static void Build(GameObject canvas)
        {
        }
    }
}
