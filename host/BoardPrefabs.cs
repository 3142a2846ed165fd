using UnityEngine;

namespace Host
{
    /// <summary>The board's prefab assets (maps, continents, regions) and the scene loader.</summary>
    public static class BoardPrefabs
    {
        public static void Register()
        {
        }
    }
}
