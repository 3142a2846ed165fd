/*
 * Shows the current player's name, colour icons and city, troop and money counts in a panel. The
 * panel slides in from its pinned edge during the action phase and slides out otherwise. Refresh
 * updates the views and starts a show or hide slide when visibility no longer matches.
 * SwitchToPlayer runs a two-step coroutine that slides the panel out, swaps the content while
 * hidden, then slides it back. The switch state field blocks overlapping switches and makes
 * Refresh wait while the panel is hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CurrentPlayerPanel : EdgePinedPanel {
	private enum SwitichAnimaitonState { None, Hiding, Showing };

	public delegate void OnPlayerIconClickedHandler(object sender);
	public event OnPlayerIconClickedHandler OnPlayerIconClicked;

	[SerializeField]
	private Text playerNameText;

	[SerializeField]
	private Image playerIconImage;

	[SerializeField]
	private Button playerIconButton;

	[SerializeField]
	private GoodsPanel goodsPanel;

	[SerializeField]
	private Image currentPlayerCrestIcon;

	[SerializeField]
	private PlayerAvatar playerAvatar;

	[SerializeField]
	private Image citiesRedGlowImage;

	[SerializeField]
	private Image troopsRedGlowImage;

	[SerializeField]
	private Image moneyRedGlowImage;

	[SerializeField]
	private Text citiesNumberLabel;

	[SerializeField]
	private Text troopsNumberLabel;

	[SerializeField]
	private Text moneyNumberLabel;

	/// <summary>
	/// -1 means no player is shown, so a switch to any real player ID counts as a change.
	/// </summary>
	private int currentPlayerID = -1;
	private SwitichAnimaitonState currentSwitchinganimationState;

	protected override void Start ()
	{
		// Base Start must run first: it fetches the RectTransform and computes the positions that
		// setPanelPosition uses. It also sets IsVisbile to true, which the hide below overrides.
		base.Start ();
		if (playerIconButton != null) {
			playerIconButton.onClick.AddListener (() => {
				OnPlayerIconButtonClicked();
			});
		}
		setPanelPosition (visible: false);
	}

	public void Refresh() {
		// While the panel slides out for a switch, the content is left for the coroutine to fill
		// once the panel is hidden.
		if (currentSwitchinganimationState == SwitichAnimaitonState.Hiding)	{
			return;
		}

		GameState gameState = GameState.GameStateInstance;
		PlayerInfo playerInfo = null;
		if (gameState.GamePhase == GamePhase.Action) {
			playerInfo = gameState.CurrentPlayer;
		}

		setupViews (playerInfo);

		// True when visibility disagrees with having a player, e.g. visible with a null player;
		// the slide starts only if no switch is running.
		if (IsVisbile == (playerInfo == null) && currentSwitchinganimationState == SwitichAnimaitonState.None) {
			startPanelVisibleAnimation (show: playerInfo != null);
		}
	}

	protected void setupViews(PlayerInfo playerInfo) {
		if (playerInfo != null) {
			playerNameText.text = playerInfo.Name;
			playerIconImage.sprite = GlobalConsts.GetActivePlayerSptiteFromPlayerColor (playerInfo.PlayerColor);
			currentPlayerCrestIcon.sprite = GlobalConsts.GetCrestIconSptiteFromPlayerColor (playerInfo.PlayerColor);
			playerAvatar.SetPlayerColor (playerInfo.PlayerColor);
			// The plain icon is shown only when the avatar ends up with NoColor, as a fallback.
			bool noColorPlayerSelected = playerAvatar.PlayerColor == PlayerColor.NoColor;
			playerIconImage.enabled = noColorPlayerSelected;

			// 3 cities and 18 troops are the shown limits; the red glows below light exactly when
			// a limit is reached or money is 0.
			citiesNumberLabel.text = string.Format ("{0}/{1}", playerInfo.CitiesOnBoardNumber, 3);
			troopsNumberLabel.text = string.Format ("{0}/{1}", playerInfo.TroopsOnBoardNumber, 18);
			moneyNumberLabel.text = playerInfo.Money.ToString ();

			citiesRedGlowImage.enabled = playerInfo.CitiesOnBoardNumber == 3;
			troopsRedGlowImage.enabled = playerInfo.TroopsOnBoardNumber == 18;
			moneyRedGlowImage.enabled = playerInfo.Money == 0;

			currentPlayerID = playerInfo.ID;
		}
	}

	public void SwitchToPlayer(PlayerInfo playerInfo) {
		if (playerInfo == null) {
			if (currentSwitchinganimationState == SwitichAnimaitonState.None) {
				StartCoroutine(makeSwitchToPlayerAnimation(playerInfo));
				// Reset so that the next switch to any player animates.
				currentPlayerID = -1;
			}

		// if trying to switch to the other player
		} else if (playerInfo.ID != currentPlayerID && currentSwitchinganimationState == SwitichAnimaitonState.None) {
			StartCoroutine(makeSwitchToPlayerAnimation(playerInfo));
		}
	}

	protected IEnumerator makeSwitchToPlayerAnimation(PlayerInfo playerInfo)
	{
		currentSwitchinganimationState = SwitichAnimaitonState.Hiding;
		// Visibility is set to the end state at the start, before any slide finishes.
		IsVisbile = playerInfo != null;
		yield return StartCoroutine (makePanelVisibleAnimationToAnchoredPosition (hiddenPosition, 0.49f));
		if (playerInfo != null) {
			// Views are refilled while the panel is off screen, so the content swap is not seen.
			setupViews (playerInfo);
			currentSwitchinganimationState = SwitichAnimaitonState.Showing;
			yield return StartCoroutine (makePanelVisibleAnimationToAnchoredPosition (visiblePosition, 0.49f));
		}
		currentSwitchinganimationState = SwitichAnimaitonState.None;
	}

	private void OnPlayerIconButtonClicked() {
		if (OnPlayerIconClicked != null) {
			OnPlayerIconClicked (this);
		}
	}
}
