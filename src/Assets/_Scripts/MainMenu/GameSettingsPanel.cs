using UnityEngine;

/// <summary>
/// The rules of a new game (good tokens, set of three games, mountains expansion).
/// </summary>
public class GameSettingsPanel : MonoBehaviour
{
    public delegate void OnMountainsExpansionButtonClickedHandler();

    public event OnMountainsExpansionButtonClickedHandler OnLockedMountainsExpansionButtonClickedEvent;

    public event OnMountainsExpansionButtonClickedHandler OnBuyMountainsExpansionButtonClickedEvent;

    public void RefreshMountainsControls()
    {
        throw new System.NotImplementedException("issue 3");
    }
}
