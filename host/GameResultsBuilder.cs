using UnityEngine;

namespace Host
{
    /// <summary>The results panel, the tutorial and the achievements of the GamePlay scene.</summary>
    public static class GameResultsBuilder
    {
        public static void Build(GameObject canvas, GameObject sceneRoot)
        {
        }
    }
}
