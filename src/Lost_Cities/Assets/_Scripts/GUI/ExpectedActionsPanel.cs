/*
 * Top-pinned panel that lists the card actions a player may take and offers settlers, add-ship and
 * skip buttons, each raising an event. ShowAndSetupWindow slides the panel in if it is hidden,
 * then calls SetupWindow. SetupWindow fills the rightmost action views with the card actions and
 * creates views when too few exist. Unused views are then slid up out of sight by
 * refreshActionViewsPositionsForActionsAmount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ExpectedActionsPanel : EdgePinedPanel {
	public delegate void OnSettlersSelectedHandler();
	public event OnSettlersSelectedHandler OnSettlersSelected;

	public delegate void OnAddShipOptionSelectedHandler();
	public event OnAddShipOptionSelectedHandler OnAddShipOptionSelected;

	public delegate void OnSkipActionSelectedHandler();
	public event OnSkipActionSelectedHandler OnSkipActionSelected;

	[SerializeField]
	private Image currentPlayerCrestIcon;

	[SerializeField]
	private Button addSettlersButton;

	[SerializeField]
	private Button addShipButton;

	[SerializeField]
	private GameObject expectedActionsContainer;

	[SerializeField]
	private List<ActionView> actionViews;

	[SerializeField]
	private RectTransform extraCardsContainerRectTransform;

	[SerializeField]
	private GameObject expectedActionPrefab;

	public bool SettlersButtonInteractable {
		get { return addSettlersButton.interactable; }
		set { addSettlersButton.interactable = value; }
	}

	public bool AddShipButtonAvailable {
		get { return addShipButton.interactable; }
		set { addShipButton.interactable = value; }
	}

	private void Start() {
		// The edge is forced to Up before base.Start computes positions, and canvases are updated
		// first so rect sizes are current.
		pinedEdge = PinedEdge.Up;
		Canvas.ForceUpdateCanvases ();
		base.Start ();
		setPanelPosition (visible: false);
	}

	public void ShowAndSetupWindow(List<ActionInfo> actionsInfo, PlayerColor currentPlayerColor, bool buttonsInteractable) {
		if (!IsVisbile) {
			// Positions are recomputed because the extra cards container may have changed width.
			// Views snap into place here, so only SetupWindow's later move is animated.
			recalculatePinedPositions ();
			startPanelVisibleAnimation (show: true);
			refreshActionViewsPositionsForActionsAmount(ActionInfo.GetAmountOfCardActionTypesOnActionInfoList(actionsInfo), animated: false);
		}
		SetupWindow (actionsInfo, currentPlayerColor, buttonsInteractable);
	}

	public void SetupWindow(List<ActionInfo> actionsInfo, PlayerColor currentPlayerColor, bool buttonsInteractable) {
		int cardActionsNumber = ActionInfo.GetAmountOfCardActionTypesOnActionInfoList (actionsInfo); 
		// Card actions fill the last views in the list: with 3 views and 2 card actions the start
		// index is 1, so views 1 and 2 are used.
		int cardActionViewStartIndex = Mathf.Max(0, actionViews.Count - cardActionsNumber);
		for (int i = 0; i < actionsInfo.Count; i++) {
			if (ActionInfo.IsActionTypeCardActionType(actionsInfo[i].ActionType)) {
				// Reached only when card actions outnumber views; the new view is appended and
				// placed at its slot, e.g. with 2 views and 3 actions the third is placed at x 0.
				if (cardActionViewStartIndex == actionViews.Count) {
					GameObject expectedActionObject = Instantiate (expectedActionPrefab);
					expectedActionObject.transform.SetParent (expectedActionsContainer.transform, false);
					actionViews.Add (expectedActionObject.GetComponent<ActionView> ());

					//refresh position of new action object
					RectTransform newActionRectTransform = actionViews [cardActionViewStartIndex].GetComponent<RectTransform>();
					Vector2 position = Vector2.zero;
					position.x = -newActionRectTransform.rect.width * (cardActionsNumber - cardActionViewStartIndex - 1);
					newActionRectTransform.anchoredPosition = position;
				}

				// Army and city actions are marked too expensive when the current player has no
				// troops or cities left.
				bool tooExpensive = false;
				if (actionsInfo[i].ActionType == ActionType.PlaceNewArmies) {
					GameState gameState = GameState.GameStateInstance;
					tooExpensive = (gameState.CurrentPlayer.AvailableTroops == 0);
				}
				if (actionsInfo[i].ActionType == ActionType.BuildCity) {
					GameState gameState = GameState.GameStateInstance;
					tooExpensive = (gameState.CurrentPlayer.AvailableCities == 0);
				}

				actionViews [cardActionViewStartIndex].Setup (actionsInfo[i], tooExpensive);
				cardActionViewStartIndex++;
			}
		}

		refreshActionViewsPositionsForActionsAmount (cardActionsNumber, true);
	}

	protected void refreshActionViewsPositionsForActionsAmount (int actionsAmount, bool animated) {
		// Views are laid right to left from x 0, each stepped by its own width, and the leading
		// surplus views move to the hidden y. E.g. 3 views and 2 actions put view 0 at -2w and
		// hidden, view 1 at -w and view 2 at 0.
		int notVisibleActionsNumber = Mathf.Max(0, actionViews.Count - actionsAmount); // takes only cards actions into account
		int actionsCountToBase = Mathf.Max (actionViews.Count, actionsAmount);
		for (int i = 0; i < actionViews.Count; i++) {
			RectTransform newActionRectTransform = actionViews [i].GetComponent<RectTransform>();
			Vector2 position = Vector2.zero;
			position.x = -newActionRectTransform.rect.width * Mathf.Max(0, actionsCountToBase - i - 1);
			if (i < notVisibleActionsNumber) {
				position.y = hiddenPosition.y;
			}
			if (animated) {
				StartCoroutine (iTweenUI.MoveRectTransformToAnchoredPosition (newActionRectTransform, position, 0.7f, this, iTween.EaseType.easeInOutCubic));
			} else {
				newActionRectTransform.anchoredPosition = position;
			}
		}
	}

	public void OnSettlersClicked() {
		if (OnSettlersSelected != null) {
			OnSettlersSelected ();
		}
	}

	public void OnAddShipClicked() {
		if (OnAddShipOptionSelected != null) {
			OnAddShipOptionSelected ();
		}
	}

	public void OnSkipActionClicked() {
		if (OnSkipActionSelected != null) {
			OnSkipActionSelected ();
		}
	}

	public void CloseWindow()
	{
		if (IsVisbile) {
			startPanelVisibleAnimation (show: false);
		}
	}

	protected override void recalculatePinedPositions()
	{
		// Shifts the panel left by the extra cards container's width when it is active, else by
		// 10, before the base keeps that x in both positions.
		float extraWidth = -10;
		if (extraCardsContainerRectTransform != null && extraCardsContainerRectTransform.gameObject.activeInHierarchy) {
			extraWidth = -extraCardsContainerRectTransform.rect.width;
		}

		// Logs an error because this layout assumes the top edge.
		if (pinedEdge != PinedEdge.Up) {
			Debug.LogError ("Jak ta funkcja była pisana panel akcji był przyczepiony do górnej krawędzi. Jeżeli to się zmieniło trzeba ją przepisać!");
		}
		Vector2 pos = panelRectTransform.anchoredPosition;
		pos.x = extraWidth;
		panelRectTransform.anchoredPosition = pos;

		base.recalculatePinedPositions ();
	}
}
