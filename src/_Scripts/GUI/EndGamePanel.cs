/*
 * Pop-up shown after a game that lists players' results, with one tab per game of a set plus a
 * last tab for the whole set. Game and set results use two separate lists of row views, built once
 * under the same container and hidden in turn so only one list is active. Rows are filled in win
 * order and marked where players tie on victory points, showing which of money, troops or regions
 * decided the order. Button clicks and the finished closing animation are raised as events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class EndGamePanel : PopUpWindow {
	public delegate void OnEndGamePanelButtonClickedHandler(EndGamePanel sender);
	public event OnEndGamePanelButtonClickedHandler OnRestartGameClicked;
	public event OnEndGamePanelButtonClickedHandler OnNextGameClicked;
	public event OnEndGamePanelButtonClickedHandler OnBackToMenuClicked;

	public delegate void OnEndGamePanelClosedHandler(EndGamePanel sender);
	public event OnEndGamePanelClosedHandler OnEndGamePanelClosed;

	[SerializeField]
	private CanvasGroup endGamePanelCanvasGroup;

	[SerializeField]
	private LayoutElement TabsContainer;

	[SerializeField]
	private GameObject WindowTitleObject;

	[SerializeField]
	private GameObject NoResultYetObject;

	[SerializeField]
	private List<Button> tabsButtons;

	[SerializeField]
	private LayoutGroup PlayersResultsContainer;

	[SerializeField]
	private Button nextGameButton;

	[SerializeField]
	private Button startAgainButton;

	[SerializeField]
	private GameObject PlayerGameResultDataViewPrefab;

	[SerializeField]
	private GameObject PlayerSetResultDataViewPrefab;

	private List<PlayerResultDataView> playersGameResultDataViewList;
	private List<PlayerResultDataView> playersSetResultDataViewList;

	private void Start() {
		base.Start ();
	}

	public void PresentEndGamePanel(int gameId) {
		showWindow ();
		GameState gameState = GameState.GameStateInstance;
		// Tabs appear only for sets of more than one game. The title replaces them, judged by
		// activeInHierarchy, so it also depends on the tabs' parents being active.
		TabsContainer.gameObject.SetActive(gameState.GamesAmountInSet > 1);
		WindowTitleObject.SetActive(!TabsContainer.gameObject.activeInHierarchy);
		// Restart is offered only in single-player once the set has ended; next game is offered
		// only when the current game has ended but the set has not.
		startAgainButton.gameObject.SetActive(!gameState.MultiplayerGame && gameState.IsSetOfGamesEnded);
		nextGameButton.gameObject.SetActive(!gameState.IsSetOfGamesEnded && gameState.IsCurrentGameEnded);
		ShowGameResult (gameId);
	}

	public void HideEndPanelGame() {
		Close();
	}

	public override void Close()
	{
		// Ignored when already hidden; the closed event fires only after the close animation
		// completes.
		if (IsVisbile) {
			StartCoroutine (closeWindowAnimationWithCloseEvent ());
		}
	}

	protected IEnumerator closeWindowAnimationWithCloseEvent() {
		yield return StartCoroutine (closeWindowAnimation ());

		if (OnEndGamePanelClosed != null) {
			OnEndGamePanelClosed (this);
		}
	}

	public void OnTabClicked(int tabId) {
		// The last tab is the set summary; any other tab index is used directly as the game id.
		if (tabId == tabsButtons.Count - 1) {
			ShowSetResult ();
		} else {
			ShowGameResult (tabId); 
		}
	}

	protected override void OnBackgroundClicked (GameObject clickedGameObject)
	{
		// A click outside the window closes it, just like the show-map button.
		OnShowMapButtonClicked ();
	}

	public void OnShowMapButtonClicked() {
		HideEndPanelGame ();
	}

	public void OnBackToMenuButtonClicked() {
		if (OnBackToMenuClicked != null) {
			OnBackToMenuClicked (this);
		}
	}

	public void OnStartAgainButtonClicked() {
		if (OnRestartGameClicked != null) {
			OnRestartGameClicked (this);
		}
	}

	public void OnNextGameButtonClicked() {
		if (OnNextGameClicked != null) {
			OnNextGameClicked (this);
		}
	}

	public void ShowSetResult() {
		GameState gameState = GameState.GameStateInstance;
		createPlayersSetResultDataViewListIfNeeded (gameState.Players.Length);

		hidePlayersResultsDataViewsCollection (playersGameResultDataViewList);
		PlayerGameResult[] playersResults;
		PlayerInfo[] playersInOrder = gameState.GetPlayerInWinOrderInSet (out playersResults);
		showPlayersResultsInViews (playersSetResultDataViewList, playersInOrder, playersResults);

		highlightTab (tabsButtons.Count - 1);
	}

	public void ShowGameResult(int gameId) {
		GameState gameState = GameState.GameStateInstance;
		createPlayersGameResultDataViewListIfNeeded (gameState.Players.Length);

		hidePlayersResultsDataViewsCollection (playersSetResultDataViewList);
		PlayerGameResult[] playersResults;
		PlayerInfo[] playersInOrder = gameState.GetPlayersInWinOrder (gameId, out playersResults);
		showPlayersResultsInViews (playersGameResultDataViewList, playersInOrder, playersResults);

		highlightTab (gameId);
	}

	private void highlightTab(int tabId) {
		for (int i = 0; i < tabsButtons.Count; i++) {
			// The selected tab is made non-interactable so it looks pressed; OnDeselect before and
			// after clears any selection highlight left on the buttons.
			tabsButtons [i].OnDeselect (null);
			tabsButtons[i].interactable = i != tabId;
			tabsButtons [i].OnDeselect (null);
		}
	}

	private void resetScrollPosition() {
		var rectTrans = PlayersResultsContainer.GetComponent<RectTransform>();
		// Scrolls the results back to the start by zeroing x and keeping y; this runs after both
		// the empty and the filled branch.
		var xPos = new Vector2(0, rectTrans.anchoredPosition.y);
		rectTrans.anchoredPosition = xPos;
	}

	private void createPlayersSetResultDataViewListIfNeeded(int playersNumber) {
		// Built once with the player count of the first call; later calls reuse the list whatever
		// the count.
		if (playersSetResultDataViewList == null) {
			playersSetResultDataViewList = new List<PlayerResultDataView> ();
			for (int i = 0; i < playersNumber; i++) {
				GameObject playerSetResultViewObject = Instantiate (PlayerSetResultDataViewPrefab, PlayersResultsContainer.transform, false);
				playersSetResultDataViewList.Add (playerSetResultViewObject.GetComponent<PlayerSetResultDataView>());
			}
		}	
	}

	private void createPlayersGameResultDataViewListIfNeeded(int playersNumber) {
		if (playersGameResultDataViewList == null) {
			playersGameResultDataViewList = new List<PlayerResultDataView> ();
			for (int i = 0; i < playersNumber; i++) {
				GameObject playerGameResultViewObject = Instantiate (PlayerGameResultDataViewPrefab, PlayersResultsContainer.transform, false);
				playersGameResultDataViewList.Add (playerGameResultViewObject.GetComponent<PlayerGameResultDataView>());
			}
		}
	}

	private void showPlayersResultsInViews(List<PlayerResultDataView> playersResultsDataViewsCollection, PlayerInfo[] playersInOrder, PlayerGameResult[] playersGamesResults) {
		// A null array or a null first entry means no results yet: all rows are hidden and the
		// placeholder is shown.
		if (playersGamesResults == null || playersGamesResults [0] == null) {
			for (int i = 0; i < playersResultsDataViewsCollection.Count; i++) {
				playersResultsDataViewsCollection [i].gameObject.SetActive (false);
			}
			NoResultYetObject.SetActive (true);

		} else {
			NoResultYetObject.SetActive (false);
			for (int i = 0; i < playersResultsDataViewsCollection.Count; i++) {
				playersResultsDataViewsCollection [i].gameObject.SetActive (true);
				// Rows follow rank order, while results are indexed by player ID.
				playersResultsDataViewsCollection [i].SetupLabels (playersInOrder [i], playersGamesResults [playersInOrder [i].ID]);

				bool drawObject = false;
				bool drawMoney = false;
				bool drawTroops = false;
				bool drawMoneyHighlight = false;
				bool drawTroopsHighlight = false;
				bool drawRegionsHighlight = false;
				// Tie with the player ranked above, unless that player surrendered. Equal money
				// shows money, then equal troops shows troops and highlights regions if they
				// differ; unequal money or troops highlights the one that broke the tie. E.g. two
				// players on 10 VP with money 5 and 3 get drawObject and a money highlight.
				if (i > 0 && playersGamesResults [playersInOrder [i].ID].TotalVPs == playersGamesResults [playersInOrder [i - 1].ID].TotalVPs &&
				    !playersInOrder[i-1].Surrendered) {
					drawObject = true;
					if (playersGamesResults [playersInOrder [i].ID].Money == playersGamesResults [playersInOrder [i - 1].ID].Money) {
						drawMoney = true;
						if (playersGamesResults [playersInOrder [i].ID].TroopsOnBoard == playersGamesResults [playersInOrder [i - 1].ID].TroopsOnBoard) {
							drawTroops = true;
							drawRegionsHighlight = (playersGamesResults [playersInOrder [i].ID].OwnedRegions != playersGamesResults [playersInOrder [i - 1].ID].OwnedRegions);
						} else {
							drawTroopsHighlight = true;
						}
					} else {
						drawMoneyHighlight = true;
					}
				}

				// Same checks against the player ranked below; flags from both neighbours add up.
				if (i < playersInOrder.Length-1 && playersGamesResults [playersInOrder [i].ID].TotalVPs == playersGamesResults [playersInOrder [i + 1].ID].TotalVPs
					&& !playersInOrder [i + 1].Surrendered) {
					drawObject = true;
					if (playersGamesResults [playersInOrder [i].ID].Money == playersGamesResults [playersInOrder [i + 1].ID].Money) {
						drawMoney = true;
						if (playersGamesResults [playersInOrder [i].ID].TroopsOnBoard == playersGamesResults [playersInOrder [i + 1].ID].TroopsOnBoard) {
							drawTroops = true;
							drawRegionsHighlight = (playersGamesResults [playersInOrder [i].ID].OwnedRegions != playersGamesResults [playersInOrder [i + 1].ID].OwnedRegions);
						} else {
							drawTroopsHighlight = true;
						}
					} else {
						drawMoneyHighlight = true;
					}
				}

				// A surrendered player gets no tie markers, though any highlight flags set above
				// still apply.
				if (playersInOrder [i].Surrendered) {
					drawObject = false;
					drawMoney = false;
					drawTroops = false;
				}

				playersResultsDataViewsCollection [i].SetDrawObjectsVisible (drawObject, drawMoney, drawTroops);
				playersResultsDataViewsCollection [i].SetDrawObjectsHighlight (drawMoneyHighlight, drawTroopsHighlight, drawRegionsHighlight);
			}
		}

		resetScrollPosition ();
	}

	private static void hidePlayersResultsDataViewsCollection(List<PlayerResultDataView> playersResultsDataViewsCollection) {
		// Null is allowed because the other list may not have been built yet.
		if (playersResultsDataViewsCollection != null) {
			for (int i = 0; i < playersResultsDataViewsCollection.Count; i++) {
				playersResultsDataViewsCollection [i].gameObject.SetActive (false);
			}
		}
	}
}
