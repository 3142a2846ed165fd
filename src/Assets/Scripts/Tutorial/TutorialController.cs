/*
 * Shows one-time tutorial pop-ups during a game, picking the next unseen message allowed by the
 * current game phase. Start fills five message definitions, then waits for GameState to exist;
 * until then no message is ever offered. CheckIfThereIsAnyMessageToShow shows the first unseen id
 * allowed for the phase and records it as seen in GlobalPrefs. Dismissing the pop-up triggers
 * another check, so messages can follow one another, and OnCloseTutorialMessagePopUpWindow fires
 * once nothing more is shown. showingMessageId keeps at most one message visible at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private TutorialMessageView tutorialMessageView = null;

    private GameState gameState = null;

    /// <summary>
    /// Ids 0 to 2 belong to the bid phase, 3 to the start of a local player's action turn and 4 to
    /// its end; ranges built from these limits are inclusive.
    /// </summary>
    private const int maxMessageIdInBid = 2;
    private const int maxMessageIdInTurnBegining = 3;
    private const int maxMessageIdInTurnEnd = 4;

    public const int TutorialMessagesCount = 5;
    private const int AmountOfTutorialMessages = 5;

    //Indexs in this array are identical with it in array in GlobalPrefs which genrallly indicate which tutorial message was shown for local player
    private TutorialMessageData[] tutorialMessages = new TutorialMessageData[AmountOfTutorialMessages];

    /// <summary>
    /// -1 means no message is visible; any other value is an index into tutorialMessages.
    /// </summary>
    private int showingMessageId = -1;

    public delegate void OnCloseTutorialMessagePopUpWindowHandler();
    public event OnCloseTutorialMessagePopUpWindowHandler OnCloseTutorialMessagePopUpWindow;

    public bool IsAnyTutorialMessageVisible {
        get {
            return showingMessageId != -1;
        }
    }

    private IEnumerator Start () {
        // The array holds structs, so assigning fields through the indexer changes the stored
        // elements in place.
        tutorialMessages[0].TitleLocalizationKey = "HelpContentTitle_1";
        tutorialMessages[0].Paragrafs = new List<SpriteLocalizationDefinitionsPair>();
        tutorialMessages[0].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(null, "Tutorial_P0_0_Message"));
        tutorialMessages[0].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_user_region"), "Tutorial_P0_1_Message"));
        tutorialMessages[0].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_user_continent"), "Tutorial_P0_2_Message"));
        tutorialMessages[0].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_user_goods"), "Tutorial_P0_3_Message"));

        tutorialMessages[1].TitleLocalizationKey = "HelpContentTitle_2";
        tutorialMessages[1].Paragrafs = new List<SpriteLocalizationDefinitionsPair>();
        tutorialMessages[1].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_user_region"), "Tutorial_P1_0_Message"));
        tutorialMessages[1].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("ic_user_continent"), "Tutorial_P1_1_Message"));

        tutorialMessages[2].TitleLocalizationKey = "Tutorial_P2_Title";
        tutorialMessages[2].Paragrafs = new List<SpriteLocalizationDefinitionsPair>();
        tutorialMessages[2].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(null, "Tutorial_P2_0_Message1"));
        tutorialMessages[2].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(null, "Tutorial_P2_0_Message2"));

        tutorialMessages[3].TitleLocalizationKey = "Tutorial_P3_Title";
        tutorialMessages[3].Paragrafs = new List<SpriteLocalizationDefinitionsPair>();
        Sprite listElementSprite = QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("listPointer");
        List<string> firstP3MessageKeys = new List<string>();
        firstP3MessageKeys.Add("Tutorial_P3_0_Message0");
        firstP3MessageKeys.Add("Tutorial_P3_0_Message1");
        // A paragraph can take a list of localization keys instead of a single key.
        tutorialMessages[3].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(null, firstP3MessageKeys));
        tutorialMessages[3].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(listElementSprite, "Tutorial_P3_0_Message2"));
        tutorialMessages[3].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(listElementSprite, "Tutorial_P3_0_Message3"));
        tutorialMessages[3].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(listElementSprite, "Tutorial_P3_0_Message4"));

        tutorialMessages[4].TitleLocalizationKey = "Tutorial_P4_Title";
        tutorialMessages[4].Paragrafs = new List<SpriteLocalizationDefinitionsPair>();
        tutorialMessages[4].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("btn_confirm"), "Tutorial_P4_0_Message"));
        tutorialMessages[4].Paragrafs.Add(new SpriteLocalizationDefinitionsPair(QuanovoAtlasesCollector.Instance.UIAtlas.GetSpriteByName("btn_undo"), "Tutorial_P4_1_Message"));

        // gameState stays null until a GameState instance exists, and
        // CheckIfThereIsAnyMessageToShow returns false meanwhile.
        yield return new WaitWhile(() => GameState.GameStateInstance == null);

        gameState = GameState.GameStateInstance;
    }


    #region Public methods

    public bool CheckIfThereIsAnyMessageToShow () {
        bool thereIsMessageToShow = false;

        // Example: on a local player's action turn, if message 3 is unseen it is shown and message
        // 4 waits. If 3 was seen and no action or card selection is still expected, message 4 is
        // shown instead.
        if (gameState != null && showingMessageId == -1) {
            if (gameState.GamePhase == GamePhase.Bid) {
                thereIsMessageToShow = checkIfThereIsMessageToShowInRange(0, maxMessageIdInBid);
            } else if (gameState.GamePhase == GamePhase.Action && gameState.CurrentPlayer.PlayerType == PlayerType.Local) {
                thereIsMessageToShow = checkIfThereIsMessageToShowInRange(maxMessageIdInTurnBegining, maxMessageIdInTurnBegining);

                if (!thereIsMessageToShow && !gameState.IsAnyActionExpected && !gameState.IsCardSelectionOperationExpected) {
                    thereIsMessageToShow = checkIfThereIsMessageToShowInRange(maxMessageIdInTurnEnd, maxMessageIdInTurnEnd);
                }
            }
        }

        return thereIsMessageToShow;
    }

    public bool AreAllTutorialMessagesShowed () {
        // Only the last message's flag is read, so this is true once message 4 was shown, whatever
        // the state of the earlier ones.
        bool arealShowed = GlobalPrefs.WasTutorialMessageShowed(maxMessageIdInTurnEnd);

        return arealShowed;
    }

    public void HideCurrentMessage () {
        // showingMessageId is not reset here; that happens only in OnTutorialMessageDismissed.
        if (IsAnyTutorialMessageVisible) {
            tutorialMessageView.Hide();
        }
    }

    #endregion


    #region Private methods

    private bool checkIfThereIsMessageToShowInRange (int startNumber, int endNumber) {
        bool thereIsMessageToShow = false;

        // Example: for the range 0 to 2 with only message 0 seen, message 1 is shown and the loop
        // stops, leaving 2 for a later check.
        for (int currMessageId = startNumber; currMessageId <= endNumber; currMessageId++) {
            if (!GlobalPrefs.WasTutorialMessageShowed(currMessageId)) {
                showMessage(currMessageId);
                thereIsMessageToShow = true;

                break;
            }
        }

        return thereIsMessageToShow;
    }

    private void showMessage(int messageId) {
        showingMessageId = messageId;
        string tutorialTitle = Localization.Get(tutorialMessages[showingMessageId].TitleLocalizationKey);
        tutorialMessageView.Show(tutorialMessages[showingMessageId].Paragrafs, tutorialTitle, OnTutorialMessageDismissed);
        // The message is recorded as seen when it is displayed, not when it is dismissed.
        GlobalPrefs.SetTutorialMessageAsShowed(messageId);
    }

    private void OnTutorialMessageDismissed () {
        showingMessageId = -1;

        // The re-check runs after the reset, so the next message for the same phase can open
        // straight away. The close event fires only when that check shows nothing.
        if (!CheckIfThereIsAnyMessageToShow() && OnCloseTutorialMessagePopUpWindow != null) {
            OnCloseTutorialMessagePopUpWindow();
        }
    }

    #endregion


    /// <summary>
    /// Title key and paragraphs of one tutorial message; its index in tutorialMessages is the id
    /// used with GlobalPrefs.
    /// </summary>
    private struct TutorialMessageData
    {
        public string TitleLocalizationKey;
        public List<SpriteLocalizationDefinitionsPair> Paragrafs;
    }
}
