/*
 * Binds three toggles to NewGameData.Instance and forwards clicks on the lock and buy buttons as
 * events. Awake registers listeners that write each toggle's new value into the shared game data.
 * OnEnable copies the data back into the toggles and refreshes the mountains controls, which
 * depend on whether the expansion is bought.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rules of a new game (good tokens, set of three games, mountains expansion); the mountains rules stay locked until bought.
/// </summary>
public class GameSettingsPanel : MonoBehaviour
{
    public delegate void OnMountainsExpansionButtonClickedHandler();

    public event OnMountainsExpansionButtonClickedHandler OnLockedMountainsExpansionButtonClickedEvent;

    public event OnMountainsExpansionButtonClickedHandler OnBuyMountainsExpansionButtonClickedEvent;

    [SerializeField]
    private Toggle goodTokensToggle;

    [SerializeField]
    private Toggle threeGamesSetToggle;

    [SerializeField]
    private Toggle mountainsExpansionToggle;

    [SerializeField]
    private Button mountainsExpansionLockButton;

    [SerializeField]
    private Button buyMountainsExpansionButton;

    private void Awake()
    {
        goodTokensToggle.onValueChanged.AddListener(value => NewGameData.Instance.GoodTokens = value);
        threeGamesSetToggle.onValueChanged.AddListener(value => NewGameData.Instance.ThreeGamesSet = value);
        mountainsExpansionToggle.onValueChanged.AddListener(value => NewGameData.Instance.MountainsExpansionRules = value);
        mountainsExpansionLockButton.onClick.AddListener(delegate
        {
            if (OnLockedMountainsExpansionButtonClickedEvent != null)
            {
                OnLockedMountainsExpansionButtonClickedEvent();
            }
        });
        buyMountainsExpansionButton.onClick.AddListener(delegate
        {
            if (OnBuyMountainsExpansionButtonClickedEvent != null)
            {
                OnBuyMountainsExpansionButtonClickedEvent();
            }
        });
    }

    private void OnEnable()
    {
        // Setting isOn raises onValueChanged when the value differs, and that listener writes the
        // same value back to NewGameData.
        goodTokensToggle.isOn = NewGameData.Instance.GoodTokens;
        threeGamesSetToggle.isOn = NewGameData.Instance.ThreeGamesSet;
        RefreshMountainsControls();
    }

    public void RefreshMountainsControls()
    {
        // Checks the purchase again on every refresh. The method is public, so it can be called
        // after the purchase state changes.
        bool bought = GlobalConsts.IsBought(GlobalConsts.GetMountainsExpansionInAppID());
        mountainsExpansionToggle.interactable = bought;
        // An unbought expansion forces the toggle off even if the data says on. A bought one keeps
        // the stored choice.
        mountainsExpansionToggle.isOn = bought && NewGameData.Instance.MountainsExpansionRules;
        // Writes the result back so the game data never keeps the mountains rules on without the
        // purchase. The toggle's listener may already have written it when isOn changed.
        NewGameData.Instance.MountainsExpansionRules = mountainsExpansionToggle.isOn;
        // The lock and buy buttons are shown only while the expansion is unbought.
        mountainsExpansionLockButton.gameObject.SetActive(!bought);
        buyMountainsExpansionButton.gameObject.SetActive(!bought);
    }
}
