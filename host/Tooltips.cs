using UnityEngine;

namespace Host
{
    /// <summary>The tooltip and its triggers.</summary>
    public static class Tooltips
    {
        public static void Build(GameObject canvas)
        {
        }
    }
}
