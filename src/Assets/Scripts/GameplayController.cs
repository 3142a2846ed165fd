using UnityEngine;

/// <summary>
/// The controller of the GamePlay scene, on its main camera.
/// </summary>
public class GameplayController : MonoBehaviour
{
    [SerializeField]
    private MainCanvasManager mainCanvasManager;

    public bool IsAnyPopUpActive
    {
        get
        {
            return System.Array.Exists(mainCanvasManager.GetComponentsInChildren<PopUpWindow>(), popUp => popUp.IsVisbile);
        }
    }

    public MainCanvasManager MainCanvasManager
    {
        get
        {
            return mainCanvasManager;
        }
    }
}
