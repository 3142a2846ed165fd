using UnityEngine;

namespace Host
{
    /// <summary>The GamePlay scene.</summary>
    public static class GamePlayScene
    {
        public static void Build()
        {
        }
    }
}
