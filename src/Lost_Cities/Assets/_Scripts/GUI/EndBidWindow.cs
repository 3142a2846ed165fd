/*
 * Shows the bid results at the end of bidding as one column per player in turn order. The window
 * is shown and hidden by toggling a CanvasGroup's alpha and raycast blocking, and closing raises
 * an event for listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndBidWindow : MonoBehaviour
{
	public delegate void OnCloseEndBidWindowHandler(EndBidWindow sender);
	public event OnCloseEndBidWindowHandler OnCloseEndBidWindow;

	[SerializeField]
	private CanvasGroup EndBidWindowCanvasGroup;

	[SerializeField]
	private LayoutGroup playersBidResultsContainer;

	[SerializeField]
	private GameObject PlayerBidResultColumnViewPrefab;

	public bool IsWindowVisbile {
		get { 
			return EndBidWindowCanvasGroup.alpha > 0;
		}
	}

	private List<PlayerBidResultColumnView> playersBidResultsColumns;

	public void PresentBidResults()
	{
		GameState gameState = GameState.GameStateInstance;
		PlayerInfo[] playersInOrder = gameState.GetPlayersInOrder ();

		// Columns are built once, sized to the player count at the first call, and reused
		// afterwards.
		if (playersBidResultsColumns == null) {
			playersBidResultsColumns = new List<PlayerBidResultColumnView> (playersInOrder.Length);
			for (int i = 0; i < playersInOrder.Length; i++) {
				GameObject bidResultColumnViewObject = Instantiate (PlayerBidResultColumnViewPrefab, playersBidResultsContainer.transform, false);
				playersBidResultsColumns.Add (bidResultColumnViewObject.GetComponent<PlayerBidResultColumnView>());
			}
		}

		for (int i = 0; i < playersInOrder.Length; i++) {
			int playerBidLevel = gameState.GetBidLevelOfPlayer (playersInOrder [i].ID);
			int cost = 0;
			// A level of -1 is shown as 0. Only the first player in order pays, with a cost equal
			// to their bid; e.g. levels 3 and -1 give costs 3 and 0, and the rank passed is
			// 1-based.
			if (playerBidLevel == -1) {
				playerBidLevel = 0;
			}
			if (i == 0) {
				cost = playerBidLevel;
			}
			playersBidResultsColumns [i].Setup (playersInOrder [i], (i + 1), playerBidLevel, cost);
		}

		FxSingleton.Instance.PlayFx (SoundType.EndBid);
		ShowWindow ();
	}

	public void ShowWindow() {
		EndBidWindowCanvasGroup.alpha = 1;
		EndBidWindowCanvasGroup.blocksRaycasts = true;
	}

	public void CloseWindow() {
		EndBidWindowCanvasGroup.alpha = 0;
		EndBidWindowCanvasGroup.blocksRaycasts = false;

		// The event fires after the window is already hidden.
		if (OnCloseEndBidWindow != null) {
			OnCloseEndBidWindow (this);
		}
	}
}
