using UnityEngine;

namespace Host
{
    /// <summary>The scenes and prefab assets of the game, registered with the engine as Unity's build holds them.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            Driver.RegisterScene("MainMenu", MainMenuScene.Build);
            Driver.RegisterScene("GamePlay", GamePlayScene.Build);
            Prefabs.RegisterAll();
        }
    }
}
