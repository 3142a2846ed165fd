using UnityEngine;

/// <summary>
/// The controller of the GamePlay scene, on its main camera.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public bool IsAnyPopUpActive { get; private set; }

    public MainCanvasManager MainCanvasManager { get; private set; }
}
