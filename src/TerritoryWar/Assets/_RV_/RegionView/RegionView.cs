/*
 * Draws one map region's state: the start city, each player's city and troop tokens, goods,
 * mountain and coin tokens, plus glow, selection, arrows and troop movement. RefreshRegionView
 * rebuilds the tokens from the Region model, but first waits for running troop animations, because
 * moving or fading tokens are tracked in the troops array and the upcomingTroops list. A move is
 * started on the source region's view. That view spawns or reuses a token, may carry it by ship,
 * and hands it to the target region's view. A token that joins an existing stack is queued in
 * upcomingTroops and destroyed when its tween or ship ends. Each player's city and troops share
 * one position marker, which is claimed lazily and released only when both are gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RegionView : MonoBehaviour
{
    #region Consts

    #region Public

    /// <summary>
    /// Offsets from a player's shared marker: troops sit to its left and the city to its right, so
    /// both fit on one marker.
    /// </summary>
    private static Vector3 troopsRealitiveToMarkerPosition = new Vector3(-0.390f, 0f, 0f);
    private static Vector3 cityRealitiveToMarkerPosition = new Vector3(0.308f, 0.069f, 0f);

    #endregion Public

    #region Protected

    /// <summary>
    /// Duration in seconds of the land-move tween in moveTroopsAnimationOnPosition.
    /// </summary>
    protected const float moveingTroopsTime = 1f;

    /// <summary>
    /// Paths under a Resources folder, loaded with Resources.Load each time a new token is
    /// instantiated.
    /// </summary>
    protected const string troopsPrefabPath = "Troops/Troops";
    protected const string moveArrowIconPrefabPath = "Troops/Move Arrow";
    protected const string shipPrefabPath = "Troops/Ship";
    protected const string cityPrefabPath = "Cities/City";
    protected const string coinsChestPrefabPath = "Animation Prefabs/Coins Chest";

    #endregion Protected

    #region Local

    /// <summary>
    /// Marks a player with no marker claimed; getFirstUntakenPositionMarkerIndex returns the same
    /// value when no marker is free.
    /// </summary>
    private const int unmarkedPoisitionIndex = -1;

    #endregion Local

    #endregion Consts

    #region Fields

    /// <summary>
    /// Troop and city marker slots in child order, as filled by OnValidate; index 0 holds the start
    /// city and is skipped for players while a start city exists.
    /// </summary>
    [SerializeField]
    List<GameObject> markerPositionObjects = new List<GameObject>();


    [SerializeField]
    private GameObject mountainTokenPositionMarker = null;
    [SerializeField]
    private GameObject goodTokenPositionMarker = null;
    [SerializeField]
    private GameObject coinTokenPositionMarker = null;

    [SerializeField]
    Region regionModel;
    [SerializeField]
    SpriteRenderer glow = null;
    [SerializeField]
    SpriteRenderer selection = null;
    [SerializeField]
    SpriteMask selectionMask = null;

    CityView startCityView = null;
    SpriteRenderer goodToken = null;
    SpriteRenderer mountainToken = null;

    /// <summary>
    /// Indexed by player id, as refreshTroops and moveNewTroopToRegion store them; a slot with a
    /// null View means no stack.
    /// </summary>
    Troops[] troops = new Troops[GlobalConsts.maxNoPlayers];
    /// <summary>
    /// Tokens travelling into this region for a player who already has a stack here; each is
    /// destroyed when its animation ends, and while any remain a refresh is postponed.
    /// </summary>
    List<Troops> upcomingTroops = new List<Troops>();

    /// <summary>
    /// City token per player id, null when that player has no city here.
    /// </summary>
    CityView[] citiesViews = new CityView[GlobalConsts.maxNoPlayers];

    /// <summary>
    /// Marker index that each player's city and troops share, or unmarkedPoisitionIndex; reset in
    /// Awake and claimed by getMarkerPositionForPlayerId.
    /// </summary>
    int[] markerPositionIndexes = new int[GlobalConsts.maxNoPlayers];

    /// <summary>
    /// Pool of coin chests; refreshCoins hides surplus chests instead of destroying them.
    /// </summary>
    List<CoinsChest> coinsChests = new List<CoinsChest>();

    [SerializeField]
    List<WaterConnectionInfo> waterConnectionsInfo = new List<WaterConnectionInfo>();

    /// <summary>
    /// Arrows currently animating, or null when none are shown.
    /// </summary>
    List<MoveArrow> moveArrows = null;

    #endregion Fields

    #region Fields protected

    /// <summary>
    /// A value type, so each assignment or list read copies it; a change to a copy, such as setting
    /// animating, only counts once it is stored back into troops or upcomingTroops.
    /// </summary>
    protected struct Troops
    {
        public TroopsView View;
        public ShipView ShipView;
        public int PlayerId;
        public bool animating;

        /// <summary>
        /// Destroys both GameObjects and clears the fields; called on an array element it changes
        /// the slot itself, but called on a List indexer result it clears only a copy.
        /// </summary>
        public void Destroy()
        {
            if (View != null)
            {
                GameObject.Destroy(View.gameObject);
                View = null;
            }
            if (ShipView != null)
            {
                GameObject.Destroy(ShipView.gameObject);
                ShipView = null;
            }
            animating = false;
        }
    }

    protected struct City
    {
        public CityView view;
        public int PlayerId;
    }

    /// <summary>
    /// Serializable so the routes can be set in the Inspector.
    /// </summary>
    [Serializable]
    protected struct WaterConnectionInfo
    {
        public Region targetRegion;
        public Vector2 startCords;
        public Vector2 endCords;
    }

    #endregion Fields protected

    #region Properties

    public Region RegionModel { get { return regionModel; } }

    #endregion Properties

    #region Methods public

    //metoda do okreslania, czy ktoras z animacji w regionie jest wciąż odgrywana
    private bool isAnimationRunningInRegion()
    {
        // Any queued incoming token counts as running; otherwise the stacks are checked for the
        // animating flag, which is set while a stack fades, is destroyed or moves in.
        bool result = (upcomingTroops.Count > 0);
        if (!result)
        {
            for (int i = 0; i < troops.Length; i++)
            {
                if (troops[i].animating)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    #endregion Methods public

    #region Methods protected

    #region Event

    void Awake()
    {
        // int arrays start at zero, which would read as every player holding marker 0, so every
        // slot is set to unmarked first.
        for (int i = 0; i < markerPositionIndexes.Length; i++)
        {
            markerPositionIndexes[i] = unmarkedPoisitionIndex;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Marker objects only mark positions in the scene and are hidden before the first refresh
        // places tokens on them.
        for (int i = 0; i < markerPositionObjects.Count; i++)
        {
            markerPositionObjects[i].SetActive(false);
        }

        if (mountainTokenPositionMarker != null)
        {
            mountainTokenPositionMarker.SetActive(false);
        }

        if (goodTokenPositionMarker != null)
        {
            goodTokenPositionMarker.SetActive(false);
        }

        if (coinTokenPositionMarker != null)
        {
            coinTokenPositionMarker.SetActive(false);
        }
        RefreshRegionView();
    }    

    #endregion Event

    /// <summary>
    /// Ustaw swiecenie danego regionu na ustawiony kolor
    /// </summary>
    /// <param name="visible"> true jesli swieci, false jesli ma zniknac </param>
    public void SetGlow(bool visible, Color color)
    {
        // Glow.FadeSpriteToColor runs as a coroutine on this view and fades the glow sprite in or
        // out towards the given color.
        if (glow != null)
        {
            StartCoroutine(Glow.FadeSpriteToColor(glow, visible, color, this));
        }
        else
        {
            Debug.LogError("Brak przypisanego obiektu Glow.");
        }
    }

    public void SetSelectionState(bool visible)
    {
        if (selection != null)
        {
            // The selection always fades to white at 60% alpha, while the mask is switched at once
            // rather than faded.
            var selectionColor = Color.white;
            selectionColor.a = 0.6f;

            StartCoroutine(Glow.FadeSpriteToColor(selection, visible, selectionColor, this));
            if (selectionMask != null)
            {
                selectionMask.enabled = visible;
            }
        }
        else
        {
            Debug.LogError("Brak przypisanego obiektu Selection.");
        }
    }

    public void RefreshRegionView()
    {
        // Nothing is drawn until a GameState instance exists.
        GameState gameState = GameState.GameStateInstance;
        if (gameState != null)
        {
            // While a token is moving or queued, the refresh is handed to a coroutine that retries
            // after the animations end; each postponed call starts its own coroutine.
            if (!isAnimationRunningInRegion())
            {
                refreshCities();
                refreshGoodToken();
                refreshMountainToken();
                refreshTroops();
                refreshCoins();
            }
            else
            {
                StartCoroutine(refreshAfterAnimation());
            }
        }
    }

    public void ShowMoveAnimation(int playerID, MoveInfo moveToProceed)
    {
        // Must be called on the source region's view; the target region's view is reached through
        // the move's TargetRegion.
        if (object.ReferenceEquals(moveToProceed.ActionData.SourceRegion.gameObject, gameObject))
        {
            bool success = false;
            if (troops[playerID].View != null)
            {
                success = true;
                GameState gameState = GameState.GameStateInstance;
                bool morOverWaterMove = false;
                WaterConnectionInfo waterConnectionInfoToUse = new WaterConnectionInfo();
                // A listed water route to the target means the token travels by ship along that
                // route.
                for (int i = 0; i < waterConnectionsInfo.Count; i++)
                {
                    if (object.ReferenceEquals(moveToProceed.ActionData.TargetRegion, waterConnectionsInfo[i].targetRegion))
                    {
                        waterConnectionInfoToUse = waterConnectionsInfo[i];
                        morOverWaterMove = true;
                        break;
                    }
                }

                // A token still arriving here for this player is reused instead of spawning a
                // second one, so an onward move carries it on from where it is.
                int upcomingTroopsIdForPlayerId = getUpcomingTroopsIdForPlayerId(playerID);

                Troops newTroops;
                if (upcomingTroopsIdForPlayerId != -1)
                {
                    newTroops = upcomingTroops[upcomingTroopsIdForPlayerId];
                    // When the amounts match, the entry leaves upcomingTroops, so this region
                    // stops waiting for it and will not destroy it when its tween here ends.
                    if (upcomingTroops[upcomingTroopsIdForPlayerId].View.Amount == moveToProceed.ActionInfo.Amount)
                    {
                        upcomingTroops.RemoveAt(upcomingTroopsIdForPlayerId);
                    }
                    else
                    {
                        Debug.LogError("Prilaren: jak to pisałem zakładałem, że to zawsze jest prawda bo przesuwany jednostki tylko po 1.");
                    }
                }
                else
                {
                    // Otherwise a new token is spawned on top of the player's stack here and shows
                    // only the moved amount.
                    newTroops = createNewTroopsObject(playerID, gameState.Players[playerID].PlayerColor, moveToProceed.ActionInfo.Amount, troops[playerID].View.transform.position);
                }

                if (morOverWaterMove)
                {
                    showMoveOverWaterAnimation(playerID, moveToProceed, waterConnectionInfoToUse, newTroops);
                }
                else
                {
                    // Land move: the stack here is redrawn with its remaining count, then the
                    // target view tweens the token in.
                    refreshTroops();
                    moveToProceed.ActionData.TargetRegion.RegionView.moveNewTroopToRegion(newTroops);

                    // The sound depends on whether the two regions are water neighbours, which the
                    // model can report even without a route in waterConnectionsInfo.
                    if (moveToProceed.ActionData.TargetRegion.IsRegionWaterNeighbourOfRegion(moveToProceed.ActionData.SourceRegion))
                    {
                        FxSingleton.Instance.PlayFx(SoundType.SailArmies);
                    }
                    else
                    {
                        FxSingleton.Instance.PlayFx(SoundType.MoveArmies);
                    }
                }
            }

            if (!success)
            {
                Debug.LogError("Nie znaleziono odpowiedniego obiektu jednostki do przesunięcia.");
            }
        }
        else
        {
            Debug.LogError("Wywołaj tę metodę na widoku regionu, z którego ma być przemieszczona jednostka.");
        }
    }

    /// <summary>
    /// Starts the ship for a move along a listed water route and hands the token to the target
    /// region's view.
    /// </summary>
    private void showMoveOverWaterAnimation(int playerID, MoveInfo moveToProceed, WaterConnectionInfo waterConnectionInfo, Troops troopsToMove)
    {
        if (object.ReferenceEquals(moveToProceed.ActionData.SourceRegion.gameObject, gameObject))
        {
            bool success = false;
            if (troops[playerID].View != null)
            {
                success = true;
                GameState gameState = GameState.GameStateInstance;
                // Route points are local to this region, so they are converted to world space.
                Vector3 shipStartPosition = transform.TransformPoint(waterConnectionInfo.startCords);
                Vector3 shipEndPosition = transform.TransformPoint(waterConnectionInfo.endCords);

                if (object.ReferenceEquals(troopsToMove.ShipView, null))
                {
                    // A ship still held by this stack whose start equals this route's end came in
                    // along the reverse route, so it turns back from where it is instead of a new
                    // ship spawning.
                    if (troops[playerID].ShipView != null && troops[playerID].ShipView.StartPosition == shipEndPosition)
                    {
                        troopsToMove.ShipView = troops[playerID].ShipView;
                        float fullDistance = (shipEndPosition - shipStartPosition).magnitude;
                        shipStartPosition = troopsToMove.ShipView.transform.position;
                        float remainingDistance = (shipEndPosition - shipStartPosition).magnitude;
                        // Duration scales with the distance left and is capped at 1.2: on a
                        // 10-unit route with 5 units left it is 5 / 10 * 1.2 = 0.6.
                        troopsToMove.ShipView.MakeAnimationBetweenPosition(shipStartPosition, shipEndPosition, Mathf.Min(remainingDistance / fullDistance * 1.2f, 1.2f));
                    }
                    else
                    {
                        // Any other ship still held by the stack is destroyed before a new one
                        // sails the full route.
                        if (troops[playerID].ShipView != null)
                        {
                            Destroy(troops[playerID].ShipView.gameObject);
                            troops[playerID].ShipView = null;
                        }
                        troopsToMove.ShipView = ShipView.AnimateShipBetweenPositions(gameState.Players[playerID].PlayerColor, playerID, shipStartPosition, shipEndPosition, null);
                    }
                }

                FxSingleton.Instance.PlayFx(SoundType.SailArmies);
                // The moving token fades out while the ship carries it.
                troopsToMove.View.FadeOut(false, null, 0f);

                // A stack showing one unit is the token that leaves, so it fades out and stays
                // flagged as animating until OnTroopsAnimationEnded clears the flag; larger stacks
                // only redraw their count.
                if (troops[playerID].View.Amount == 1)
                {
                    troops[playerID].View.FadeOut(true, OnTroopsAnimationEnded, 0f);
                    troops[playerID].animating = true;
                }
                else
                {
                    refreshTroops();
                }

                moveToProceed.ActionData.TargetRegion.RegionView.moveNewTroopToRegionByWaterMove(troopsToMove);
            }

            if (!success)
            {
                Debug.LogError("Nie znaleziono odpowiedniego obiektu jednostki do przesunięcia.");
            }
        }
        else
        {
            Debug.LogError("Wywołaj tę metodę na widoku regionu, z którego ma być przemieszczona jednostka.");
        }
    }

    public void ShowBuildCityAnimation(int playerId)
    {
        // Cities are refreshed without being forced visible, so the new city is revealed by its
        // build animation.
        refreshCities(false);

        if (playerId != -1)
        {
            // Relies on refreshCities having created a view for the player, which it does when the
            // model counts at least one city for them.
            CityView target = getCityViewForPlayer(playerId);
            target.ShowBuildCityAnimation();
            target.MountainCityIconIsVisible = (regionModel.MountainCityPlayerIndex == playerId);
        }

        FxSingleton.Instance.PlayFx(SoundType.BuildCity);
    }

    public void ShowDestroyCityAnimation(int playerId)
    {
        if (playerId != -1)
        {
            refreshCities();
        }
    }

    public void ShowPlaceNewArmiesAnimation(int playerId, MoveInfo moveToProceed, int settlersTargetPlayerId)
    {
        if (playerId != -1 && moveToProceed != null)
        {
            GameState gameState = GameState.GameStateInstance;
            // Later checks override earlier ones, so the token spawns at the player's own city,
            // else at the settlers target's city, else at the start city, else at the region's
            // centre.
            Vector3 targetPosition = transform.position;
            if (startCityView != null)
            {
                targetPosition = startCityView.transform.position;
            }

            if (settlersTargetPlayerId != -1)
            {
                CityView targetCityView = getCityViewForPlayer(settlersTargetPlayerId);
                if (targetCityView != null)
                {
                    targetPosition = getCityViewForPlayer(settlersTargetPlayerId).transform.position;
                }
            }
            CityView cityView = getCityViewForPlayer(playerId);
            if (cityView != null)
            {
                targetPosition = cityView.transform.position;
            }
            Troops newTroops = createNewTroopsObject(playerId, gameState.Players[playerId].PlayerColor, moveToProceed.ActionInfo.Amount, targetPosition);
            // moveNewTroopToRegion tweens the token to the player's troop position and merges it
            // into an existing stack if there is one.
            moveNewTroopToRegion(newTroops);
            FxSingleton.Instance.PlayFx(SoundType.PlaceNewArmies);
        }
    }

    public void ShowDestroyArmiesAnimation(int playerId)
    {
        if (playerId != -1)
        {
            // Flagged so refreshes wait until the destroy animation's callback clears it.
            troops[playerId].animating = true;
            troops[playerId].View.ShowDestroyTroopAnimation(OnTroopsAnimationEnded);
            FxSingleton.Instance.PlayFx(SoundType.DestroyArmies);
        }
    }

    public void ShowArrowsAnimationToRegions(int playerID, PlayerColor playerColor, List<Region> targetRegions)
    {
        // Clears any previous arrows, so each region shows only one set at a time.
        StopArrowsAnimation();
        moveArrows = new List<MoveArrow>();

        for (int i = 0; i < targetRegions.Count; i++)
        {
            // Requires the player to hold a marker here; the arrow starts at their troop position
            // pushed 0.6 units towards the target, e.g. from (0,0,0) towards (3,4,0) it starts at
            // (0.36,0.48,0).
            Vector3 animationPoint = markerPositionObjects[markerPositionIndexes[playerID]].transform.position + troopsRealitiveToMarkerPosition;
            Vector3 lookDirection = targetRegions[i].transform.position - animationPoint;
            animationPoint += lookDirection.normalized * 0.6f;

            moveArrows.AddRange(MoveArrow.CreateMoveArrows(animationPoint, targetRegions[i].transform.position, 1.2f, playerColor));
        }
    }

    public void StopArrowsAnimation()
    {
        if (moveArrows != null)
        {
            MoveArrow.StopAnimations(moveArrows);
            moveArrows = null;
        }
    }

    /// <summary>
    /// Odpal animowany wybuch monet
    /// </summary>
    public void ShowCoinsExplosionAnimation()
    {
        for(int i = 0; i < coinsChests.Count; i++)
        {
            coinsChests[i].ShowCoinsExplosionAnimation();
        }
    }

    #endregion Methods protected

    #region Methods private

    /// <summary>
    /// Zaczekaj az akcja zakonczy animacje i podmien widoki danego miasta
    /// </summary>
    private IEnumerator refreshAfterAnimation()
    {
        // WaitWhile checks the condition every frame; RefreshRegionView then checks again, in case
        // a new animation started in the meantime.
        yield return new WaitWhile(() => { return isAnimationRunningInRegion(); } );
        RefreshRegionView();
    }

    private void refreshCities(bool forceVisible = true)
    {
        GameState gameState = GameState.GameStateInstance;

        //wyświetl startCity, jeśli jest dostępny, na odpowiedniej pozycji
        if (regionModel.IsStartCity)
        {
            // The start city instance is reused across refreshes and always placed on marker 0.
            if (startCityView == null)
            {
                var startCityObject = Instantiate<GameObject>(Resources.Load("Cities/StartCity") as GameObject);
                startCityView = startCityObject.GetComponent<CityView>();
            }

            startCityView.transform.parent = transform;
            startCityView.transform.position = markerPositionObjects[0].transform.position;
            // In the shown code, forceVisible is false only when called from
            // ShowBuildCityAnimation.
            if (forceVisible)
            {
                startCityView.SetAsVsible();
            }
        }
        else if (startCityView != null)
        {
            Destroy(startCityView.gameObject);
            startCityView = null;
        }

        //wyświetl CityViews odpowiedniego obiektu CityView tych, których posiadamy więcej niż..
        for (int i = 0; i < gameState.Players.Length; i++)
        {
            // Loops over the players in the game but indexes arrays sized maxNoPlayers, so
            // Players.Length must not exceed that.
            int amount = regionModel.GetNumberOfCitiesOfPlayerInRegion(i);

            if (amount > 0)
            {
                if (citiesViews[i] == null)
                {
                    var cityObject = Instantiate<GameObject>(Resources.Load(cityPrefabPath) as GameObject);
                    citiesViews[i] = cityObject.GetComponent<CityView>();
                }

                citiesViews[i].SetAmount(amount);
                citiesViews[i].SetOwnerPlayerColor(gameState.Players[i].PlayerColor);
                citiesViews[i].MountainCityIconIsVisible = (regionModel.MountainCityPlayerIndex == i);

                citiesViews[i].transform.parent = transform;
                citiesViews[i].transform.position = getTargetCityViewPositionForPlayerId(i);
                if (forceVisible)
                {
                    citiesViews[i].SetAsVsible();
                }
            }
            else if (citiesViews[i] != null)
            {
                // The marker is released only if the player has no troops here either, since city
                // and troops share it.
                Destroy(citiesViews[i].gameObject);
                citiesViews[i] = null;
                if (troops[i].View == null)
                {
                    markerPositionIndexes[i] = unmarkedPoisitionIndex;
                }
            }
        }
    }

    private void refreshGoodToken()
    {
        GameState gameState = GameState.GameStateInstance;
        // The token shows only when the region has a good and the goods mode is on; otherwise an
        // existing token is destroyed.
        if (regionModel.HasGoodToken && gameState.GoodsTokenGame)
        {
            //wyświetl GoodToken jeśli jest dostępny
            if (goodToken == null)
            {
                var goodTokenObject = Instantiate<GameObject>(Resources.Load("Goods/GoodToken") as GameObject);
                goodToken = goodTokenObject.GetComponent<SpriteRenderer>();
            }

            goodToken.transform.parent = transform;
            goodToken.transform.position = goodTokenPositionMarker.transform.position;
            goodToken.sprite = GlobalConsts.GetGraphicsSpriteOfGoodOnMap(regionModel.GoodToken);
        }
        else if (goodToken != null)
        {
            Destroy(goodToken.gameObject);
            goodToken = null;
        }
    }

    private void refreshMountainToken()
    {
        GameState gameState = GameState.GameStateInstance;
        if (regionModel.MountainToken && gameState.MountainsBuildersSettlersGame)
        {
        }
        else if (mountainToken != null)
        {
        }
        // The mountain marker object is shown or hidden by the same condition.
        mountainTokenPositionMarker.SetActive(regionModel.MountainToken && gameState.MountainsBuildersSettlersGame);
    }

    /// <summary>
    /// Syncs troop tokens with the model's per-player troop counts in passes: update existing
    /// stacks, create missing ones, remove empty ones, then place the new ones.
    /// </summary>
    private void refreshTroops()
    {
        GameState gameState = GameState.GameStateInstance;
        // destoryedTroopTokens is indexed by troops slot, while updatedTroopTokens is indexed by
        // player id.
        bool[] destoryedTroopTokens = new bool[troops.Length];
        bool[] updatedTroopTokens = new bool[gameState.Players.Length];
        for (int i = 0; i < troops.Length; i++)
        {
            //updatowanie jednostek
            if (troops[i].View != null)
            {
                // Existing stacks are updated in place and claim their positions first, so they
                // keep their markers.
                int amount = regionModel.GetNumberOfTroopsOfPlayerInRegion(troops[i].PlayerId);
                updatedTroopTokens[troops[i].PlayerId] = true;
                if (amount > 0)
                {
                    troops[i].View.SetAmount(amount);
                    troops[i].View.transform.position = getTargetTroopsViewPositionForPlayerId(troops[i].PlayerId);
                    troops[i].View.UnitLockedIconIsVisible = regionModel.MountainToken;
                    troops[i].View.FadeIn();
                }
                else
                {
                    destoryedTroopTokens[i] = true;
                }
            }
        }

        // New stacks are placed and stored only after removals, so they can take markers that
        // removed stacks freed.
        List<Troops> createdTroops = new List<Troops>();
        //wyświetl odpowiednią liczbę obiektów Troops tych, których posiadamy więcej niż 0
        for (int i = 0; i < gameState.Players.Length; i++)
        {
            // A player without an existing view gets a new token if the model gives them troops
            // here.
            if (!updatedTroopTokens[i])
            {
                int amount = regionModel.GetNumberOfTroopsOfPlayerInRegion(i);

                if (amount > 0)
                {
                    var troopsObject = Instantiate<GameObject>(Resources.Load(troopsPrefabPath) as GameObject);
                    Troops newTroops;
                    newTroops.View = troopsObject.GetComponent<TroopsView>();
                    // Parented with its local coordinates kept; its world position is set in the
                    // last loop.
                    newTroops.View.transform.SetParent(transform, false);
                    newTroops.PlayerId = i;
                    newTroops.animating = false;
                    newTroops.ShipView = null;
                    createdTroops.Add(newTroops);

                    newTroops.View.SetAmount(amount);
                    newTroops.View.SetOwnerPlayerColor(gameState.Players[i].PlayerColor);
                    newTroops.View.UnitLockedIconIsVisible = regionModel.MountainToken;
                }
            }
        }

        //usun obiekty Troops tych których nie posiadamy
        for(int i = troops.Length - 1; i >= 0; i--)
        {
            if (destoryedTroopTokens[i])
            {
                troops[i].Destroy();
                // The marker is released only when the player has no city here either.
                if (citiesViews[troops[i].PlayerId] == null)
                {
                    markerPositionIndexes[troops[i].PlayerId] = unmarkedPoisitionIndex;
                }
            }
        }

        for (int i = 0; i < createdTroops.Count; i++)
        {
            createdTroops[i].View.transform.position = getTargetTroopsViewPositionForPlayerId(createdTroops[i].PlayerId);
            troops[createdTroops[i].PlayerId] = createdTroops[i];
        }
    }

    private void refreshCoins()
    {
        if (coinTokenPositionMarker != null)
        {
            // Chests are laid out in a row from the coin marker, each offset by (0.91, -0.07):
            // three coins at local p sit at p, p+(0.91,-0.07) and p+(1.82,-0.14).
            Vector3 coinRealitivePosition = new Vector3(0.91f, -0.07f, 0f);
            Vector3 chestLocalPosition = coinTokenPositionMarker.transform.localPosition;

            for (int i = 0; i < regionModel.NumberOfCoinsInRegion; i++)
            {
                // The pool is filled in order, so it is exactly i long when slot i is missing.
                if (coinsChests.Count == i)
                {
                    var coinsObject = Instantiate<GameObject>(Resources.Load(coinsChestPrefabPath) as GameObject, transform, false);
                    coinsChests.Add(coinsObject.GetComponent<CoinsChest>());
                }
                coinsChests[i].transform.localPosition = chestLocalPosition;
                chestLocalPosition += coinRealitivePosition;
                coinsChests[i].SetVisible(true);
            }

            // Surplus chests are hidden rather than destroyed, so they can be reused when coins
            // return.
            for (int i = regionModel.NumberOfCoinsInRegion; i < coinsChests.Count; i++)
            {
                coinsChests[i].SetVisible(false);
            }
        }
    }

    private Vector3 getMarkerPositionForPlayerId(int playerId)
    {
        Vector3 position = Vector3.zero;
        // A player keeps a marker once claimed; an unmarked player takes the first free one, and
        // if none is free gets Vector3.zero and stays unmarked.
        int markerIndex = markerPositionIndexes[playerId];
        if (markerIndex == unmarkedPoisitionIndex)
        {
            markerIndex = getFirstUntakenPositionMarkerIndex();
        }

        if (markerIndex != -1)
        {
            position = markerPositionObjects[markerIndex].transform.position;
            markerPositionIndexes[playerId] = markerIndex;
        }
        return position;
    }

    private Vector3 getTargetTroopsViewPositionForPlayerId(int playerId)
    {
        Vector3 position = getMarkerPositionForPlayerId(playerId) + troopsRealitiveToMarkerPosition;

        return position;
    }

    private Vector3 getTargetCityViewPositionForPlayerId(int playerId)
    {
        Vector3 position = getMarkerPositionForPlayerId(playerId) + cityRealitiveToMarkerPosition;

        return position;
    }

    private int getFirstUntakenPositionMarkerIndex()
    {
        int result = -1;
        int startPossibleTokensIndex = 0;
        // Marker 0 holds the start city while it exists, so the search for players starts at index
        // 1.
        if (startCityView != null)
        {
            startPossibleTokensIndex++;
        }

        // Returns the first index that no player holds; if every index is held, the last check
        // leaves the result at -1.
        for (int i = startPossibleTokensIndex; i < markerPositionObjects.Count; i++)
        {
            result = i;
            for (int j = 0; j < markerPositionIndexes.Length; j++)
            {
                if (markerPositionIndexes[j] == i)
                {
                    result = -1;
                    break;
                }
            }
            if (result == i)
            {
                break;
            }    
        }

        return result;
    }

    private CityView getCityViewForPlayer(int playerId)
    {
        CityView result = null;

        // Returns null when the player has no city here.
        if (citiesViews[playerId] != null)
        {
            result = citiesViews[playerId];
        }

        return result;
    }

    private int getUpcomingTroopsIdForPlayerId(int playerId)
    {
        int result = -1;

        // Returns the index of the first queued token for the player, or -1.
        for (int i = 0; i < upcomingTroops.Count; i++)
        {
            if (upcomingTroops[i].PlayerId == playerId)
            {
                result = i;
                break;
            }
        }

        return result;
    }

    private Troops createNewTroopsObject(int playerID, PlayerColor playerColor, int amount, Vector3 position)
    {
        Troops newTroops;
        newTroops.PlayerId = playerID;
        newTroops.animating = false;
        // Spawned unparented at a world position; moveNewTroopToRegion later parents it and keeps
        // that position.
        var newTroopsObject = Instantiate(Resources.Load(troopsPrefabPath) as GameObject, position, Quaternion.identity);
        newTroops.View = newTroopsObject.GetComponent<TroopsView>();
        newTroops.View.SetAmount(amount);
        newTroops.View.SetOwnerPlayerColor(playerColor);
        newTroops.ShipView = null;
        return newTroops;
    }

    private void moveNewTroopToRegion(Troops newTroops)
    {
        bool alredyMarked = false;
        // worldPositionStays is true, so the token starts its tween from where it was spawned.
        newTroops.View.transform.SetParent(transform, true);
        newTroops.animating = true;

        // If the player already has a stack, the token tweens onto it and is queued, and the
        // tween's completion destroys it; otherwise the token becomes the player's stack.
        if (troops[newTroops.PlayerId].View != null)
        {
            moveTroopsAnimationOnPosition(newTroops.View, getTargetTroopsViewPositionForPlayerId(newTroops.PlayerId), true);
                upcomingTroops.Add(newTroops);
                alredyMarked = true;
        }
        if (!alredyMarked)
        {
            troops[newTroops.PlayerId] = newTroops;
            moveTroopsAnimationOnPosition(newTroops.View, getTargetTroopsViewPositionForPlayerId(newTroops.PlayerId), false);
        }
    }

    private void moveNewTroopToRegionByWaterMove(Troops newTroops)
    {
        bool alredyMarked = false;
        newTroops.View.transform.SetParent(transform, true);
        newTroops.animating = true;
        // By water, the token is placed straight on its target position and the ship shows the
        // motion.
        newTroops.View.transform.position = getTargetTroopsViewPositionForPlayerId(newTroops.PlayerId);

        float bonusTime = 0.8000001f;

        if (troops[newTroops.PlayerId].View != null)
        {
            // When joining an existing stack, the ship's end event finds this queued token and
            // destroys it.
            newTroops.ShipView.OnShipAnimationEnded += OnShipAnimationEnded;
            upcomingTroops.Add(newTroops);
            alredyMarked = true;
        }

        if (!alredyMarked)
        {
            troops[newTroops.PlayerId] = newTroops;
            // A new stack fades in with bonusTime passed to FadeIn, and its callback clears the
            // animating flag.
            troops[newTroops.PlayerId].View.FadeIn(true, OnTroopsAnimationEnded, bonusTime);
        }
    }

    private void OnShipAnimationEnded(ShipView shipView)
    {
        if (shipView != null)
        {
            // The ship is matched to this region's first queued token of the same player.
            if (shipView.PlayerId != -1)
            {
                int indexInUpcomingTroops = getUpcomingTroopsIdForPlayerId(shipView.PlayerId);
                if (indexInUpcomingTroops != -1)
                {
                    OnTroopsAnimationEnded(upcomingTroops[indexInUpcomingTroops].View);
                }
            }
        }
    }
    /// <summary>
    /// Porusza jednostki na podaną pozycję.
    /// </summary>
    /// <param name="troopsViewToMove">Widok jednostki do poruszania.</param>
    /// <param name="newPosition">Nowa pozycja jednostki.</param>
    private void moveTroopsAnimationOnPosition(TroopsView troopsViewToMove, Vector3 newPosition, bool destoryOnComplete = false)
    {
        // iTween calls OnTroopsAnimationEnded by name on this GameObject and passes the hashtable,
        // which is why the object overload unpacks it.
        Hashtable hash = new Hashtable();
        hash.Add("troopsAnimated", troopsViewToMove);

        Hashtable iTweenParam = iTween.Hash("position", newPosition, "time", moveingTroopsTime, "oncomplete", "OnTroopsAnimationEnded", "oncompleteparams", hash, "oncompletetarget", gameObject);

        iTween.MoveTo(troopsViewToMove.gameObject, iTweenParam);
    }



    private MoveArrow createArrowObject(PlayerColor playerColor, Vector3 position)
    {
        // Instantiates the arrow prefab at the position and tints it with the player's color.
        var arrowObject = Instantiate(Resources.Load(moveArrowIconPrefabPath) as GameObject, position,
                                      Quaternion.identity);
        var newArrow = arrowObject.GetComponent<MoveArrow>();
        newArrow.PlayerColor = playerColor;

        return newArrow;
    }

    private void moveArrowAnimationOnPostion(GameObject arrow, Vector3 targetPostion)
    {
        Vector3[] pathToTired = new Vector3[2];
        pathToTired[pathToTired.Length - 1] = targetPostion;

        // The control point lies off the midpoint, perpendicular to the line, at a fifth of its
        // length: from (0,0) to (5,0) the offset is (0,1) and the point is (2.5,1).
        Vector3 bezierPointOffset = new Vector3(arrow.transform.position.y - targetPostion.y, targetPostion.x - arrow.transform.position.x, 0f);
        bezierPointOffset /= 5f;
        pathToTired[pathToTired.Length - 2] = (arrow.gameObject.transform.position + targetPostion) / 2f + bezierPointOffset;

        // The path is the bent point and then the target, run at constant speed, facing along the
        // path and looping.
        var iTweenParams = iTween.Hash("path", pathToTired
            , "speed", 2f
            , "easetype", iTween.EaseType.linear
            , "orienttopath", true
            , "looktime", 0f
            , "looptype", iTween.LoopType.loop);

        iTween.MoveTo(arrow, iTweenParams);
    }

    private void OnTroopsAnimationEnded(object vals)
    {
        Hashtable hash = (Hashtable)vals;

        TroopsView troopsView = (TroopsView)hash["troopsAnimated"];
        OnTroopsAnimationEnded(troopsView);
    }

    /// <summary>
    /// Shared end handler for tweens, fades, destroy animations and ships; it finds the token by
    /// reference, first among queued tokens and then among the stacks.
    /// </summary>
    private void OnTroopsAnimationEnded(TroopsView troopsAnimated)
    {
        bool success = false;
        for (int i = 0; i < upcomingTroops.Count; i++)
        {
            // Queued tokens are destroyed and dropped when they land; the List indexer returns a
            // copy, so what matters before RemoveAt is the GameObject destruction.
            if (object.ReferenceEquals(troopsAnimated, upcomingTroops[i].View))
            {
                upcomingTroops[i].Destroy();
                upcomingTroops.RemoveAt(i);
                success = true;
                break;
            }
        }

        if (!success)
        {
            // Otherwise it is a stack: its flag is cleared and its ship reference dropped, so a
            // later reverse sail spawns a new ship instead of reusing this one.
            for (int i = 0; i < troops.Length; i++)
            {
                if (object.ReferenceEquals(troopsAnimated, troops[i].View))
                {
                    troops[i].animating = false;
                    troops[i].ShipView = null;
                    break;
                }
            }
        }
    }
    #endregion Methods private
        
	void OnValidate()
	{
        // Editor callback that wires references from this GameObject and from the names of its
        // children.
        regionModel = gameObject.GetComponent<Region>();

        // Markers are collected only while the list is empty: children named PositionMarker that
        // also contain Token fill the token fields, and the rest become troop and city markers in
        // child order.
        if (markerPositionObjects.Count == 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                if (child.name.Contains("PositionMarker"))
                {
                    if (child.name.Contains("Token"))
                    {
                        if (child.name.Contains("Good"))
                        {
                            goodTokenPositionMarker = child;

                        }
                        else if (child.name.Contains("Mountain"))
                        {
                            mountainTokenPositionMarker = child;
                        }
                        else if (child.name.Contains("Coin"))
                        {
                            coinTokenPositionMarker = child;
                        }
                    }
                    else
                    {
                        markerPositionObjects.Add(child);
                    }
                }
            }
        }

        // Glow is looked up on a child named Glow, and only when no glow is assigned.
        if (glow == null)
        {
            Transform glowTransform = transform.Find("Glow");
            if (glowTransform != null)
            {
                glow = glowTransform.GetComponent<SpriteRenderer>();
            }
        }

        // Selection and mask are looked up on a child named Selection; the mask takes the
        // selection sprite and starts disabled until SetSelectionState enables it.
        Transform selectionTransform = transform.Find("Selection");
        if (selection == null && selectionTransform != null)
        {
            selection = selectionTransform.GetComponent<SpriteRenderer>();
            
        }

        if (selectionMask == null && selectionTransform != null)
        {
            selectionMask = selectionTransform.GetComponent<SpriteMask>();

            if (selectionMask != null && selection != null)
            {
                selectionMask.sprite = selection.sprite;
                selectionMask.enabled = false;
            }
        }
    }
}
