/*
 * Runs the presentation side of the game scene: timed fade-in and fade-out messages, the scores
 * dialog and its buttons, and three listener classes that turn wheel results, key presses and
 * board results into GameController calls. Messages are shown by coroutines that all write one
 * shared Text object and, when they finish, invoke a callback. That callback is how play moves on:
 * a revealed-letter result shows messages and then calls NewPreSpinState,
 * LoseTurnOrShowFreeSpinDialog or a round-finished action. A counter of started messages lets a
 * newer message cut short a single cancellable one. The scores dialog's children are reached by
 * fixed indexes, so its hierarchy order must match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/** Controls game elements that don't affect the game logic.
  * These elements include: the message text, various buttons,
  * and generally any element that handles input from sources
  * other than the game's state.
  */
public class SecondaryGameController : MonoBehaviour {
    /// <summary>
    /// Every message coroutine writes this one object. Its Text alpha is animated, and the object
    /// is deactivated between messages.
    /// </summary>
    public GameObject messageText = null; // Text object, game message.
    public GameObject scoresDialog = null; // Dialog that shows the players' scores.

    /// <summary>
    /// The hold time between fade-in and fade-out. Overloads that take no explicit duration use it.
    /// </summary>
    public float defaultMessageDuration; // How long a message is shown by default, in seconds.

    /// <summary>
    /// Set to the last entry of each list when its coroutine starts. It reflects the final text of
    /// the most recently started sequence, not necessarily what is on screen.
    /// </summary>
    private string lastShownMessage = null;
    /// <summary>
    /// Counts the messages started; once any later ShowMessage has started, an earlier message
    /// that may be cut short stops at its next check.
    /// </summary>
    private int messagesStarted = 0;

    /// <summary>
    /// Turns the wheel's stopping value into game effects. Bankrupt and lose turn both end the turn
    /// after their message, unless a free spin is used; every other value, free spin included,
    /// leads to choosing a consonant.
    /// </summary>
    public class WheelSpinValueListener : Wheel.SpinValueListener {
        private GameController gameController;

        public WheelSpinValueListener(GameController gameController) {
            this.gameController = gameController;
        }

        public override void SpinValueReceived(int value) {
            // Stored first, so that LettersRevealed can later multiply it by the number of letters
            // found.
            gameController.SetCurrentWheelValue(value);

            if (value == Wheel.BANKRUPT_VALUE) {
                // Bankrupt clears the current score held by GameController before the message
                // plays.
                gameController.SetCurrentPlayerScore(0);

                SoundBase.PlaySound(SoundBase.Instance.bankrupt);

                // IDLE is set before the message so no input is accepted while it is showing;
                // LoseTurnOrShowFreeSpinDialog runs after it finishes.
                gameController.SetGameState(GameController.GameState.IDLE);
                gameController.ShowMessage(gameController.bankruptText, gameController.LoseTurnOrShowFreeSpinDialog);
            } else if (value == Wheel.LOSE_TURN_VALUE) {
                SoundBase.PlaySound(SoundBase.Instance.loseTurn);

                gameController.SetGameState(GameController.GameState.IDLE);
                gameController.ShowMessage(gameController.loseTurnText, gameController.LoseTurnOrShowFreeSpinDialog);
            } else {
                if (value == Wheel.FREE_SPIN_VALUE) {
                    SoundBase.PlaySound(SoundBase.Instance.freeSpinAvailable);

                    // A null action makes this single message cancellable, so the next message
                    // shown can cut it short.
                    gameController.ShowMessage(gameController.freeSpinSelectedText, null);
                } else {
                    // A cash slice such as 200 shows as "200", the currency symbol and "!".
                    gameController.ShowMessage(value + " " + gameController.currencySymbol + "!", null);
                }
                // Set right after the message coroutine starts, so a consonant can be chosen while
                // the message is still on screen.
                gameController.SetGameState(GameController.GameState.WAIT_FOR_CONSONANT);
            }
        }
    }

    public class KeyboardListener : KeyboardController.KeyListener {
        private GameController gameController;

        public KeyboardListener(GameController gameController) {
            this.gameController = gameController;
        }

        /// <summary>
        /// A key is a letter guess when the last non-idle state was waiting for a consonant or
        /// vowel. Otherwise it is a key for spelling out the whole phrase.
        /// </summary>
        public override void KeyPressed(string value) {
            BoardController boardController = gameController.boardController;
            GameController.GameState lastNonIdleState = gameController.GetLastNonIdleState();
            if (lastNonIdleState == GameController.GameState.WAIT_FOR_CONSONANT || lastNonIdleState == GameController.GameState.WAIT_FOR_VOWEL) {
                // IDLE blocks further keys until the board reports back through LettersRevealed.
                gameController.SetGameState(GameController.GameState.IDLE);
                gameController.keyboard.GetComponent<KeyboardController>().RemoveLetterFromRemaining(value);
                boardController.RevealLetters(value);
            } else {
                List<GameObject> phraseLetters = boardController.GetHiddenLetters();
                // This extra key steps the typing position back one square. It restores that
                // square's own letter, hides it and repaints it with the hidden color; at position
                // 0 nothing happens.
                if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[0] + "") {
                    int nextHiddenLetterPosition = boardController.GetNextHiddenLetterIndex();
                    if (nextHiddenLetterPosition != 0) {
                        GameObject letter = phraseLetters[nextHiddenLetterPosition - 1];
                        letter.transform.GetChild(0).GetComponent<TextMesh>().text = letter.GetComponent<LetterSquare>().GetValue();
                        letter.transform.GetChild(0).gameObject.SetActive(false);
                        letter.GetComponent<SpriteRenderer>().color = boardController.hiddenLetterColor;
                        boardController.SetNextHiddenLetterIndex(nextHiddenLetterPosition - 1);
                    }
                } else if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[1] + "") {
                    // The other extra key submits the phrase. Every square whose text child is
                    // active, whether revealed or typed, adds its text in board order.
                    gameController.SetGameState(GameController.GameState.IDLE);
                    string fullWord = "";
                    foreach (GameObject letterObject in boardController.GetPhraseLetters()) {
                        if (letterObject.transform.GetChild(0).gameObject.activeSelf) { // Letter is revealed.
                            fullWord += letterObject.transform.GetChild(0).GetComponent<TextMesh>().text;
                        }
                    }
                    // The board answers through GameBoardActionFinishedListener.PhraseFound.
                    boardController.PhraseFound(fullWord);
                } else {
                    int nextHiddenLetterPosition = boardController.GetNextHiddenLetterIndex();
                    GameObject letter;
                    // A normal key fills the square at the typing position and advances it, for
                    // example from 2 to 3.
                    if (nextHiddenLetterPosition < phraseLetters.Count) {
                        letter = phraseLetters[nextHiddenLetterPosition];
                        letter.GetComponent<SpriteRenderer>().color = boardController.typedLetterColor;
                        boardController.SetNextHiddenLetterIndex(nextHiddenLetterPosition + 1);
                    } else { // The user became suddenly too fast.
                        // Change color of last letter.
                        letter = phraseLetters[nextHiddenLetterPosition - 1];
                    }
                    // Once every hidden square is filled, the last one is overwritten instead of
                    // advancing.
                    letter.transform.GetChild(0).GetComponent<TextMesh>().text = value;
                    letter.transform.GetChild(0).gameObject.SetActive(true);
                }
            }
        }
    }

    private void Awake() {
        // Starts empty rather than null, so GetLastShownMessage returns a string before any
        // message is shown.
        lastShownMessage = string.Empty;
    }

    /// <summary>
    /// Invoked by the message coroutine after its messages, or as soon as the last one is fully
    /// shown when earlyActionCall is set.
    /// </summary>
    public delegate void OnMessagesFinishedAction();

    public class GameBoardActionFinishedListener : BoardController.BoardActionFinishedListener {
        private GameController gameController;

        public GameBoardActionFinishedListener(GameController gameController) {
            this.gameController = gameController;
        }

        /// <summary>
        /// A count of 0 is a miss: after the message, the turn passes or the free-spin dialog is
        /// offered.
        /// </summary>
        public override void LettersRevealed(string letters, int lettersFoundCount) {
            if (lettersFoundCount == 0) {
                SoundBase.PlaySound(SoundBase.Instance.letterOrPhraseNotFound);
                gameController.ShowMessage(gameController.theText + " '" + letters + "' " + gameController.letterNotFoundText, gameController.LoseTurnOrShowFreeSpinDialog);
            } else {
                // Player found one or several letters.
                GameController.GameState lastNonIdleState = gameController.GetLastNonIdleState();

                List<string> messages = new List<string>();
                BoardController boardController = gameController.boardController;

                // Only consonant guesses score. A vowel guess just reports how many times the
                // letter appears.
                if (lastNonIdleState == GameController.GameState.WAIT_FOR_CONSONANT) {
                    int wheelValue = gameController.GetCurrentWheelValue();
                    int playerScore;
                    if (wheelValue == Wheel.FREE_SPIN_VALUE) {
                        SoundBase.PlaySound(SoundBase.Instance.freeSpinWon);

                        // Free Spin pays FREE_SPIN_SCORE per letter and adds one free spin; for
                        // example, 3 letters give 150 points.
                        playerScore = Wheel.FREE_SPIN_SCORE * lettersFoundCount;
                        messages.Add(gameController.thePlayerText + " " +
                                     gameController.GetPlayerNameRichText(gameController.GetCurrentPlayerIndex()) + "\n" +
                                     gameController.wonFreeSpinText);
                        gameController.SetCurrentPlayerFreeSpins(gameController.GetCurrentPlayerFreeSpins() + 1);
                    } else {
                        // For example, a 200 slice with 3 letters found adds 600 to the current
                        // score.
                        playerScore = wheelValue * lettersFoundCount;
                    }
                    messages.Add(gameController.wonPointsMessage + " " + playerScore + " " + gameController.pointsText + "!");
                    gameController.SetCurrentPlayerScore(gameController.GetCurrentPlayerScore() + playerScore);

                    // When only vowels remain hidden, the remaining consonant keys are removed
                    // from the keyboard.
                    if (!boardController.HasConsonants() && boardController.HasVowels()) {
                        // Player found all consonants, but vowels remain.
                        messages.Add(gameController.noMoreConsonantsText);
                        gameController.keyboard.GetComponent<KeyboardController>().RemoveRemainingConsonants();
                    }
                } else {
                    messages.Add(gameController.theText + " '" + letters + "' " + gameController.wasFoundText + " " +
                                 lettersFoundCount + " " + (lettersFoundCount == 1 ? gameController.timeText : gameController.timesText) + "!");
                }

                // If every letter is revealed, the round ends after the messages; otherwise play
                // returns to the pre-spin state.
                if (!boardController.HasHiddenLetters()) {
                    gameController.ShowMessages(messages, RoundFinished);
                } else {
                    gameController.ShowMessages(messages, gameController.NewPreSpinState);
                }
            }
        }

        /// <summary>
        /// value is the board's verdict on the spelled phrase. A wrong phrase passes the turn, or
        /// offers the free-spin dialog, after the message.
        /// </summary>
        public override void PhraseFound(bool value) {
            if (value) {
                SoundBase.PlaySound(SoundBase.Instance.phraseFound);
                gameController.ShowMessage(gameController.congratulationsText, gameController.RoundFinished);
            } else {
                SoundBase.PlaySound(SoundBase.Instance.letterOrPhraseNotFound);
                gameController.ShowMessage(gameController.phraseNotFoundText, gameController.LoseTurnOrShowFreeSpinDialog);
            }
        }

        public override void PhraseRevealed() {
            // The phrase was revealed without being guessed, so the round is abandoned.
            gameController.RoundAbandoned();
        }

        /// <summary>
        /// Used when letter guesses reveal the last hidden letter. It plays the phrase sound and
        /// shows congratulations before calling GameController.RoundFinished.
        /// </summary>
        private void RoundFinished() {
            SoundBase.PlaySound(SoundBase.Instance.phraseFound);

            gameController.ShowMessage(gameController.congratulationsText, gameController.RoundFinished);
        }
    }

    public void OnGUI() {
        // Forwards Unity's per-GUI-event callback to UtilsFB.
        UtilsFB.OnGUI();
    }

    public void SetRoundScoresDialog() {
        GameController gameController = GetComponent<GameController>();
        int round = gameController.GetGameRound();
        // Child 2 of the dialog is the grid. Row 0 holds player names, rows 1 to GAME_ROUNDS hold
        // one round each, and row GAME_ROUNDS+1 holds the totals.
        Transform scoresGrid = scoresDialog.transform.GetChild(2);

        // Set player names.
        Transform tableHead = scoresGrid.GetChild(0);
        // In the head row, player i is child i with no offset.
        for (int i = 0; i < GameController.PLAYERS; i++) {
            tableHead.GetChild(i).GetComponent<Text>().text =
                gameController.GetPlayerNameRichText(i);
        }

        // Set scores per round.
        for (int r = 0; r <= round; r++) {
            // In the rows below the head, column 0 is skipped and player i is column i+1. Only
            // rounds up to the current one are written: in round 1, rows 1 and 2 are filled and
            // later rows keep their previous text.
            Transform row = scoresGrid.GetChild(r + 1);
            for (int playerIndex = 0; playerIndex < GameController.PLAYERS; playerIndex++) {
                row.GetChild(playerIndex + 1).GetComponent<Text>().text =
                    gameController.GetPlayerScore(playerIndex, r) + "";
            }
        }

        // Set total scores.
        int[] totalScores = gameController.GetTotalScores();
        // The totals come from GameController.GetTotalScores rather than from the cells just
        // written.
        Transform totalsRow = scoresGrid.GetChild(GameController.GAME_ROUNDS + 1);
        for (int playerIndex = 0; playerIndex < GameController.PLAYERS; playerIndex++) {
            totalsRow.GetChild(playerIndex + 1).GetComponent<Text>().text =
                totalScores[playerIndex] + "";
        }
    }

    public void SetGameFinishedDialog(int winnerPlayerIndex) {
        SetRoundScoresDialog();

        // Child 3 holds the action buttons by index. Child 0 is hidden in both end-of-game
        // dialogs, and child 4 is the share button.
        Transform actionButtons = scoresDialog.transform.GetChild(3);
        // Set correct messages depending on which player(s) won.
        actionButtons.GetChild(0).gameObject.SetActive(false);

        GameObject shareFbButton = actionButtons.GetChild(4).gameObject;
        // A winner index of -1 and a non-human winner both take the else branch.
        if (winnerPlayerIndex != -1 && GetComponent<GameController>().GetPlayer(winnerPlayerIndex).IsHuman()) {
            // Human player won.
            actionButtons.GetChild(2).gameObject.SetActive(true);
            shareFbButton.SetActive(true);
        } else { // Game was won by a computer.
            // The saved game state is deleted only in this branch.
            GameStateIO.DeleteGameState();
            actionButtons.GetChild(1).gameObject.SetActive(true);
            actionButtons.GetChild(2).gameObject.SetActive(false);
            actionButtons.GetChild(3).gameObject.SetActive(true);
            shareFbButton.SetActive(false);
        }
    }

    public void SetFinalRoundFinishedDialog(bool wonRound) {
        // The saved state is deleted before the dialog is filled, and the share button shows only
        // if the final round was won.
        GameStateIO.DeleteGameState();
        SetRoundScoresDialog();

        Transform actionButtons = scoresDialog.transform.GetChild(3);
        actionButtons.GetChild(0).gameObject.SetActive(false);
        actionButtons.GetChild(1).gameObject.SetActive(true);
        actionButtons.GetChild(2).gameObject.SetActive(false);
        actionButtons.GetChild(3).gameObject.SetActive(true);
        actionButtons.GetChild(4).gameObject.SetActive(wonRound);
    }

    // NextRoundButtonPressed -> StartNewRound in GameController -> ... ->
    // ... -> Wheel.Spin -> ... -> SpinValueReceived -> ... -> NewPreSpinState.
    public void NextRoundButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        // The dialog is hidden before the round starts, following the chain above.
        scoresDialog.SetActive(false);
        StartNewRound(null, null);
    }

    public void FinalRoundButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        scoresDialog.SetActive(false);
        // The winner becomes the current player, and the state moves to the start of the final
        // round.
        int winnerPlayerIndex = GetComponent<GameController>().GetWinnerPlayerIndex();
        GetComponent<GameController>().SetCurrentPlayerIndex(winnerPlayerIndex);
        GetComponent<GameController>().SetGameState(GameController.GameState.START_OF_FINAL_ROUND);
    }

    public void ScoresDialogHomeButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        // An interstitial is requested with no completion callback, and the home scene is loaded
        // right after.
        AdMobHandler.ShowInterstitialAd(null);
        GoHome(null, null);
    }

    public void PlayAgainButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        AdMobHandler.ShowInterstitialAd(null);
        PlayAgain(null, null);
    }

    public void ShareButtonPressed() {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        // GameController.ShareScores is handed to UtilsFB for the share.
        UtilsFB.ShareFeedToFB(this.GetComponent<GameController>().ShareScores);
    }

    private void StartNewRound(object sender, System.EventArgs e) {
        // IDLE is set before GameController.StartNewRound runs.
        GetComponent<GameController>().SetGameState(GameController.GameState.IDLE);
        GetComponent<GameController>().StartNewRound();
    }

    private void GoHome(object sender, System.EventArgs e) {
        // The scene is loaded by name, so it must be in the build settings.
        SceneManager.LoadScene("HomeScreen");
    }

    private void PlayAgain(object sender, System.EventArgs e) {
        // Reloading the active scene restarts the game from scratch.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Sums GetPlayerScore over rounds 0 through the current round for each player; for example,
    /// 100 and 250 give 350.
    /// </summary>
    public int[] CalculateTotalScores() {
        GameController gameController = GetComponent<GameController>();
        int round = gameController.GetGameRound();
        int[] totalScores = new int[GameController.PLAYERS];
        for (int r = 0; r <= round; r++) {
            for (int playerIndex = 0; playerIndex < GameController.PLAYERS; playerIndex++) {
                totalScores[playerIndex] += gameController.GetPlayerScore(playerIndex, r);
            }
        }
        return totalScores;
    }

    public void ShowMessage(string message, OnMessagesFinishedAction action) {
        ShowMessage(message, action, false);
    }
    // earlyActionCall: Whether action should be called as soon as message begins to show. Only works if only one message is required to be shown.
    public void ShowMessage(string message, OnMessagesFinishedAction action, bool earlyActionCall) {
        List<string> messages = new List<string>();
        messages.Add(message);
        // Wraps one message in a list, so every overload shares the same coroutine.
        StartCoroutine(ShowMessagesCoroutine(messages, defaultMessageDuration, action, earlyActionCall));
    }

    // Each message's duration is defaultMessageDuration seconds.
    public void ShowMessages(List<string> messages, OnMessagesFinishedAction action) {
        // The messages show in order, and the action runs once after the last one.
        StartCoroutine(ShowMessagesCoroutine(messages, defaultMessageDuration, action, false));
    }

    public void ShowMessage(string message, float messageDurationSeconds, OnMessagesFinishedAction action) {
        List<string> messages = new List<string>();
        messages.Add(message);
        StartCoroutine(ShowMessagesCoroutine(messages, messageDurationSeconds, action, false));
    }

    public string GetLastShownMessage() {
        return lastShownMessage;
    }

    private System.Collections.IEnumerator ShowMessagesCoroutine(List<string> messages,
        float messageDurationSeconds, OnMessagesFinishedAction action, bool earlyActionCall) {
        // Recorded at start, before any animation.
        lastShownMessage = messages[messages.Count - 1];

        // Only a single message may be cut short, and only if it has no end action or its action
        // runs early. A callback that drives the game is therefore never skipped.
        bool canMessageBeCancelled = messages.Count == 1 &&
            (earlyActionCall || action == null);

        // Any newer message, cancellable or not, cuts short a cancellable message already showing.
        int messageNumber = ++messagesStarted;

        int i = 0;
        foreach (string message in messages) {
            // Show message and animate its appearance.
            messageText.SetActive(true);

            Text text = messageText.GetComponent<Text>();
            text.text = message;

            float r = text.color.r;
            float g = text.color.g;
            float b = text.color.b;

            float step = 0.2f;
            float alpha = step;
            // Alpha rises by 0.2 every 0.02 s (0.2, 0.4, 0.6, 0.8), about a tenth of a second. It
            // is then set to exactly 1, so accumulated float error cannot leave the text slightly
            // transparent.
            while (alpha < 1.0f) {
                text.color = new Color(r, g, b, alpha);
                alpha += step;
                yield return new WaitForSeconds(0.02f);
            }
            text.color = new Color(r, g, b, 1.0f);

            // With earlyActionCall, the action fires once the last message is fully visible, while
            // it is still on screen.
            if (earlyActionCall && i == messages.Count - 1 && action != null) {
                action();
            }

            // Wait.
            yield return new WaitForSeconds(messageDurationSeconds);

            // If a newer message started during the hold, a cancellable message quits here and
            // leaves the Text visible for the newer one.
            if (canMessageBeCancelled && messageNumber != messagesStarted) {
                yield break;
            }

            // Make message disappear.
            alpha = 1.0f - step;
            // The fade-out mirrors the fade-in. The object is then hidden, with a 0.3 s pause
            // before the next message.
            while (alpha > 0.0f) {
                text.color = new Color(r, g, b, alpha);
                alpha -= step;
                yield return new WaitForSeconds(0.02f);
            }
            text.color = new Color(r, g, b, 0.0f);
            messageText.SetActive(false);
            yield return new WaitForSeconds(0.3f);

            // A newer message may have started during the fade-out. Because it shares this Text,
            // alpha and active state are restored so the newer text is not left invisible.
            if (canMessageBeCancelled && messageNumber != messagesStarted) {
                text.color = new Color(r, g, b, 1.0f);
                messageText.SetActive(true);
                yield break;
            }
        }

        // In the normal case, the action runs after everything, including the last 0.3 s pause.
        if (!earlyActionCall && action != null) {
            action();
        }
    }

    /// <summary>
    /// A step of 0.0666667 is about 1/15, so each fade takes about 15 steps of 0.02 s, roughly 0.3
    /// s. The image is moved while fully transparent; without animate it is simply moved.
    /// </summary>
    public System.Collections.IEnumerator FadeOutAndMoveImage(GameObject imageObject, Vector3 newPosition, bool animate) {
        if (animate) {
            Image image = imageObject.GetComponent<Image>();

            float r = image.color.r;
            float g = image.color.g;
            float b = image.color.b;

            float step = 0.06666667f;
            float alpha = 1.0f - step;
            while (alpha > 0.0f) {
                image.color = new Color(r, g, b, alpha);
                alpha -= step;
                yield return new WaitForSeconds(0.02f);
            }
            image.color = new Color(r, g, b, 0.0f);

            imageObject.transform.localPosition = newPosition;

            alpha = step;
            while (alpha < 1.0f) {
                image.color = new Color(r, g, b, alpha);
                alpha += step;
                yield return new WaitForSeconds(0.02f);
            }
            image.color = new Color(r, g, b, 1.0f);
        } else {
            imageObject.transform.localPosition = newPosition;
        }
    }
}
