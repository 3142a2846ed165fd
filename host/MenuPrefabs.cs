using UnityEngine;

namespace Host
{
    /// <summary>The main menu's prefab assets.</summary>
    public static class MenuPrefabs
    {
        public static void Register()
        {
        }
    }
}
