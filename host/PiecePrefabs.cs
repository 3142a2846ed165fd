using UnityEngine;

namespace Host
{
    /// <summary>The prefab assets of the pieces on the board (troops, ships, arrows, cities, coins, good tokens) and the HUD's prefab fields.</summary>
    public static class PiecePrefabs
    {
        public static void Register()
        {
        }
    }
}
