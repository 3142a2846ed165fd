/*
 * Shows seven maps in a horizontal picker, lets the player choose a map they own and start buying
 * a locked one. Awake builds the list once and moves the picker to the preferred map. The picker's
 * change event updates currentlyFocusedListElement, and the confirm button is enabled only when
 * that map is bought. Confirming, or clicking the centred map again, passes the map to
 * OnMapSelected. That method stores the map in NewGameData and opens the single- or multiplayer
 * setup window, or starts a purchase.
 */
using System.Collections.Generic;

using UnityEngine;

public class MapsWindow : MainMenuWindowTemplate {
    [SerializeField]
    private GameObject mapListElementPrefab;
    [SerializeField]
    private GameSettingsPanel gameSettingsPanel;
    [SerializeField]
    private MainMenuWindowTemplate playersWindow;
    [SerializeField]
    private MainMenuWindowTemplate multiplayerNewRoomSettings;
    [SerializeField]
    private RectTransform mapsListContainerTransform;
    [SerializeField]
    private HorizontalPicker mapsPicker;

    /// <summary>
    /// Index i here matches element i in mapsPicker, because fillMapList adds both in the same
    /// order; Awake and OnConfirmButtonClicked rely on that.
    /// </summary>
    private List<MapListElement> maps = new List<MapListElement>();
    /// <summary>
    /// Picker index of the focused map, -1 until the picker reports a change; refreshConfirmButton
    /// indexes maps with it.
    /// </summary>
    private int currentlyFocusedListElement = -1;

    protected void Awake() {
        base.Awake();
        if(mapsPicker != null) {
            mapsPicker.OnCurrentElementChanged += OnCurrentElementChanged;
            gameSettingsPanel.OnLockedMountainsExpansionButtonClickedEvent += OnBuyMountainsExpansionButtonClicked;
            gameSettingsPanel.OnBuyMountainsExpansionButtonClickedEvent += OnBuyMountainsExpansionButtonClicked;
            if(maps.Count == 0) {
                fillMapList();
            }
            int mapPreferredNumber = GlobalPrefs.MapPreferred;
            // Finds the element whose MapNumber equals the saved preference. With numbers 1 to 7
            // from fillMapList, a preference of 3 selects index 2; if none matches, the picker is
            // left as it is.
            for(int i = 0; i < maps.Count; i++) {
                if(maps[i].MapNumber == mapPreferredNumber) {
                    mapsPicker.SwitchPickerToElement(i, false);
                    break;
                }
            }
        }
    }

    private void OnCurrentElementChanged(int newCurrentElement) {
        currentlyFocusedListElement = newCurrentElement;
        refreshConfirmButton();
    }


    protected void Start() {
        base.Start();
    }

    protected void OnEnable() {
        base.OnEnable();
        // Resets the list container's vertical position to 0 on every enable and keeps x
        // unchanged.
        Vector2 offset = mapsListContainerTransform.anchoredPosition;
        offset.y = 0;
        mapsListContainerTransform.anchoredPosition = offset;
        refreshMapListElements();
        // Added here and removed in OnDisable, so purchases refresh the window only while it is
        // enabled.
        Purchaser.Instance.OnAnyPurchaseSucces += OnAnyPurchaseSucces;
    }

    protected void OnDisable() {
        base.OnDisable();
        Purchaser.Instance.OnAnyPurchaseSucces -= OnAnyPurchaseSucces;
    }

    protected void OnDestroy() {
        base.OnDestroy();
    }

    private void fillMapList() {
        // Creates seven elements numbered 1 to 7 through Setup(i + 1), hooks their click and buy
        // events, and adds each RectTransform to the picker in the same order.
        for(int i = 0; i < 7; i++) {
            GameObject mapListElementGO = Instantiate(mapListElementPrefab, mapsListContainerTransform, false);
            maps.Add(mapListElementGO.GetComponent<MapListElement>());
            maps[i].Setup(i + 1);
            //Add event handlers for all map list elements
            maps[i].OnMapClicked += OnMapClicked;
            maps[i].OnBuyMapClicked += OnBuyMapClicekd;
            mapsPicker.AddElement(maps[i].GetComponent<RectTransform>());
        }
    }

    private void refreshMapListElements() {
        for(int i = 0; i < maps.Count; i++) {
            maps[i].Refresh();
        }
    }

    /// <summary>
    /// Moves bought maps to the front and unbought ones after them, then puts one random unbought
    /// map first. With maps 1 and 2 bought, 1..7 becomes for example 5,1,2,3,4,6,7; only sibling
    /// order changes, and the maps list keeps its order.
    /// </summary>
    private void rearrangeDisplayOrderMapList() {
        List<MapListElement> toBuy = new List<MapListElement>();
        List<MapListElement> alreadyBought = new List<MapListElement>();
        for(int i = 0; i < maps.Count; i++) {
            if(GlobalConsts.IsMapBought(maps[i].MapNumber)) {
                alreadyBought.Add(maps[i]);
            } else {
                toBuy.Add(maps[i]);
            }
        }

        for(int i = 0; i < alreadyBought.Count; i++) {
            alreadyBought[i].transform.SetAsLastSibling();
        }

        for(int i = 0; i < toBuy.Count; i++) {
            toBuy[i].transform.SetAsLastSibling();
        }
        //Jeżeli gracz ma do odblokowania jakąś mapę, to losuj która jest wyświetlana jako pierwsza na liście
        if(toBuy.Count > 0) {
            toBuy[Random.Range(0, toBuy.Count)].transform.SetAsFirstSibling();
        }
    }

    protected override void OnConfirmButtonClicked() {
        base.OnConfirmButtonClicked();
        OnMapSelected(maps[mapsPicker.CurrentElement]);
    }

    ///<summary>Wywoływane przez mapListElement w momencie kliknięcia w mapę</summary>
    private void OnMapClicked(MapListElement mapListElement) {
        //Obie metody poniżej wywołają OnMapSelected(), ale do tej pory mapsPicker.CurrentElement może nie wskazywać na kliknięty element (widok mógł się dopiero teraz
        //przesuwać) dlatego jeżeli klikno
        if(object.ReferenceEquals(maps[mapsPicker.CurrentElement], mapListElement)) {
            forceToClickOnButton(confirmButton);
        } else {
            mapsPicker.SwitchPickerToElement(mapListElement.GetComponent<RectTransform>(), true);
        }
    }

    ///<summary>Wywoływane w kilku miejscach, np. tuż po kliknięciu w mapę w mapsPicker lub tuż po kliknięciu przycisku ConfirmButton, w obu przypadkach odpowiednie argumenty zdążą
    ///zmienić w tym czasie swoje wartości, dlatego parametr tej metody jest wykorzystywany zamiast obiektów takich jak np. chosenMapListElement.</summary>
    private void OnMapSelected(MapListElement mapListElement) {
        // An owned map is stored in NewGameData, and MultiplayerGame decides the next window; a
        // locked map starts a purchase instead.
        if(GlobalConsts.IsMapBought(mapListElement.MapNumber)) {
            Debug.Log("Użytkownik wybrał mapę: " + mapListElement.MapNumber);
            NewGameData.Instance.MapNumber = mapListElement.MapNumber;
            if(NewGameData.Instance.MultiplayerGame) {
                switchToWindow(multiplayerNewRoomSettings);
            } else {
                switchToWindow(playersWindow);
            }
        } else {
            BuyMap(mapListElement.MapNumber);
        }
    }

    ///<summary>Wywoływane przez mapListElement w momencie kiknięcia przycisku "Kup"</summary>
    private void OnBuyMapClicekd(MapListElement mapListElement) {
        if(!GlobalConsts.IsMapBought(mapListElement.MapNumber)) {
            BuyMap(mapListElement.MapNumber);
        }
    }

    private void OnBuyMountainsExpansionButtonClicked() {
        // Both the locked and the buy button of the settings panel lead here; once the expansion
        // is owned, only the panel's controls are refreshed.
        if(!GlobalConsts.IsBought(GlobalConsts.GetMountainsExpansionInAppID())) {
            BuyMountainsExpansion();
        } else {
            gameSettingsPanel.RefreshMountainsControls();
        }
    }

    private void OnAnyPurchaseSucces(Purchaser sender) {
        // A purchase may have unlocked a map, so element states and the confirm button are
        // recomputed.
        refreshMapListElements();
        refreshConfirmButton();
    }

    private void refreshConfirmButton() {
        // Enabled only for a bought map; expects currentlyFocusedListElement to be a valid index
        // into maps.
        confirmButton.interactable = GlobalConsts.IsMapBought(maps[currentlyFocusedListElement].MapNumber);
    }
}
