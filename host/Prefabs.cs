namespace Host
{
    /// <summary>The prefab assets that Resources.Load paths and prefab fields name.</summary>
    public static class Prefabs
    {
        public static void RegisterAll()
        {
            BoardPrefabs.Register();
            PiecePrefabs.Register();
            MenuPrefabs.Register();
            ChatPanelBuilder.Register();
        }
    }
}
