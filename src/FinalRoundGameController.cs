/*
 * Runs the final round: the wheel scene is torn down, a random car is shown spinning, a random
 * phrase is placed on the board and the fixed given letters are revealed. The nested board
 * listener chains the steps through message callbacks. After the given letters the player picks
 * three consonants and a vowel, and after those a timed spelling countdown starts. The result
 * either wins the car with fireworks or drops it and reveals the phrase. The nested keyboard
 * listener handles both picking and spelling, switching on hasSelectedFinalRoundLetters, and
 * FinalRoundFinishStep ends spelling once, whether triggered by the OK key or by the countdown
 * running out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalRoundGameController : MonoBehaviour {

    /// <summary>
    /// Letters revealed to the player for free; StartFinalRound removes each from the keyboard's
    /// remaining letters, and ShowGivenLettersMessage lists them in the message.
    /// </summary>
    public static readonly string GAME_GIVEN_LETTERS = "ΛΠΣΤΑ";

    public Light directionalLight;
    public GameObject wheelParent;
    public GameObject spikeParent;
    public GameObject board;
    public GameObject keyboard;
    public GameObject finalRoundUI;
    public GameObject[] gameObjectsToDisable;
    public GameObject[] sportsCars;
    public float sportsCarZ;
    public float sportsCarScale;
    public GameObject fireworkPrefab;
    public float fireworkLifetime;
    public Vector3 fireworksArea;
    public int timeoutSeconds;
    public Color vowelSelectedColor;
    public Color consonantSelectedColor;

    public string finalRoundText;
    public string lettersGivenText;
    public string lettersNotFoundText;
    public string selectLettersText;
    public string carWonText;
    public string carLostText;
    public string hasWonTheCarText;

    /// <summary>
    /// Car instance spun in FixedUpdate and dropped by CarFallCoroutine; null until SetupFinalRound
    /// runs.
    /// </summary>
    private GameObject sportsCar;

    private GameController gameController;
    private SecondaryGameController secondaryGameController;

    private Text playerName;
    private Text timerText;

    private AudioSource tickTockAudioSource;

    /// <summary>
    /// Guards FinalRoundFinishStep so the OK key and the end of the countdown can't both finish the
    /// round.
    /// </summary>
    private bool finalRoundHasFinished;
    private bool hasPlayerWon;

    /// <summary>
    /// Expects finalRoundUI's first child to hold the player name Text and its second the timer
    /// Text.
    /// </summary>
    private void Awake() {
        gameController = GetComponent<GameController>();
        secondaryGameController = GetComponent<SecondaryGameController>();

        playerName = finalRoundUI.transform.GetChild(0).GetComponent<Text>();
        timerText = finalRoundUI.transform.GetChild(1).GetComponent<Text>();
    }

    /// <summary>
    /// Turns the car 2 degrees about Y each physics step, so the spin speed follows the fixed
    /// timestep.
    /// </summary>
    public void FixedUpdate() {
        if (sportsCar != null) {
            sportsCar.transform.Rotate(new Vector3(0f, 2.0f, 0f));
        }
    }

    /// <summary>
    /// Prepares the scene for the final round; the listeners are installed here, before
    /// StartFinalRound reveals letters, so board and keyboard callbacks reach the final-round
    /// handlers.
    /// </summary>
    public void SetupFinalRound() {
        // Remove wheel
        Destroy(wheelParent);
        Destroy(spikeParent);

        // Disable everything else
        foreach (GameObject gameObjectToDisable in gameObjectsToDisable) {
            gameObjectToDisable.SetActive(false);
        }
        
        // Enable final round ui (in front of camera)
        finalRoundUI.SetActive(true);

        // Listen for board and keyboard actions
        board.GetComponent<BoardController>().SetBoardActionFinishedListener(new FinalRoundBoardActionFinishedListener(this));
        keyboard.GetComponent<KeyboardController>().SetKeyListener(new FinalRoundKeyboardListener(this));

        // Spawn car
        sportsCar = Instantiate(sportsCars[Random.Range(0, sportsCars.Length)]);
        sportsCar.transform.localPosition = new Vector3(0, 0, sportsCarZ);
        sportsCar.transform.localScale = new Vector3(sportsCarScale, sportsCarScale, sportsCarScale);

        // Enable directional light
        directionalLight.gameObject.SetActive(true);

        // Let's goo!
        playerName.text = gameController.GetPlayerNameRichText(gameController.GetCurrentPlayerIndex());
        // Shows the full time before the countdown starts.
        timerText.text = timeoutSeconds.ToString();

        StartCoroutine(secondaryGameController.FadeOutAndMoveImage(
            gameController.GetAnimatedLightsFrame(),
            gameController.playerScores.transform.GetChild(0).GetChild(1).localPosition,
            false));
    }

    /// <summary>
    /// Loads a random phrase onto the board, resets the keyboard and removes the given letters from
    /// it. It then runs a message chain: category message (3.5 s), then the given letters message
    /// (3 s), then the board reveal, whose completion lands in LettersRevealed.
    /// </summary>
    public void StartFinalRound() {
        Phrase phrase = GetComponent<WheelDatabaseHandler>().GetRandomPhrase();
        gameController.categoryUiText.text = phrase.category;
        board.GetComponent<BoardController>().SetPhrase(phrase.GetPhraseSplit());

        // Setup keyboard
        KeyboardController keyboardController = keyboard.GetComponent<KeyboardController>();
        keyboardController.StartNewRound();
        for (int i = GAME_GIVEN_LETTERS.Length - 1; i >= 0; i--) {
            keyboardController.RemoveLetterFromRemaining(GAME_GIVEN_LETTERS[i].ToString());
        }

        // Show previous dialog
        secondaryGameController.ShowMessage(finalRoundText + "\n" + phrase.category, 3.5f, ShowGivenLettersMessage);
    }

    public bool HasFinalRoundFinished() {
        return finalRoundHasFinished;
    }

    /// <summary>
    /// Runs only once per round. Stops and destroys the tick-tock source, so the countdown must
    /// already have started and stored it; then gathers the shown text and lets the board judge it.
    /// </summary>
    public void FinalRoundFinishStep() {
        if (!finalRoundHasFinished) {
            finalRoundHasFinished = true;

            tickTockAudioSource.Stop();
            Destroy(tickTockAudioSource.gameObject);
            gameController.SetGameState(GameController.GameState.IDLE);

            // Check if phrase has been found
            BoardController board = gameController.boardController;
            string typedPhrase = string.Empty;
            // Concatenates the text of every shown letter square in board order, given and picked
            // letters included, so it equals the board's gap-free phrase only when every square is
            // filled correctly; a square left empty shortens the string and fails the match.
            foreach (GameObject letterObject in board.GetPhraseLetters()) {
                if (letterObject.transform.GetChild(0).gameObject.activeSelf) {
                    typedPhrase += letterObject.transform.GetChild(0).GetComponent<TextMesh>().text;
                }
            }
            board.PhraseFound(typedPhrase);
        }
    }

    public void SetTickTockAudioSource(AudioSource audioSource) {
        tickTockAudioSource = audioSource;
    }

    public void SetPlayerHasWon() {
        hasPlayerWon = true;
    }

    public bool HasPlayerWon() {
        return hasPlayerWon;
    }

    /// <summary>
    /// Spawns a firework every 1 to 4 s at a random point within fireworksArea centred on the
    /// camera's x and y, at the fixed depth fireworksArea.z; the loop has no exit condition.
    /// </summary>
    public IEnumerator StartFireworksCoroutine() {
        while (true) {
            yield return new WaitForSeconds(Random.Range(1f, 4f));
            Vector3 cameraPosition = Camera.main.gameObject.transform.position;
            GameObject firework = Instantiate(fireworkPrefab, new Vector3(
                cameraPosition.x + Random.Range(-fireworksArea.x / 2, fireworksArea.x / 2),
                cameraPosition.y + Random.Range(-fireworksArea.y / 2, fireworksArea.y / 2),
                fireworksArea.z),
                Quaternion.identity);
            StartCoroutine(PlaySoundsAndDestroyFireworkCoroutine(firework));
        }
    }

    /// <summary>
    /// Spreads three sounds over the firework's lifetime and destroys it at the end; with
    /// fireworkLifetime 3, interval is 1, so sounds play at 0.5, 1.5 and 2.5 s and destruction
    /// comes at 3 s.
    /// </summary>
    private IEnumerator PlaySoundsAndDestroyFireworkCoroutine(GameObject fireworkObject) {
        AudioClip[] fireworks = SoundBase.Instance.fireworks;
        float interval = fireworkLifetime / 3;

        yield return new WaitForSeconds(interval / 2);
        SoundBase.PlaySound(fireworks[Random.Range(0, fireworks.Length)]);

        yield return new WaitForSeconds(interval);
        SoundBase.PlaySound(fireworks[Random.Range(0, fireworks.Length)]);

        yield return new WaitForSeconds(interval);
        SoundBase.PlaySound(fireworks[Random.Range(0, fireworks.Length)]);

        yield return new WaitForSeconds(interval / 2);
        Destroy(fireworkObject);
    }

    /// <summary>
    /// Joins the given letters with ", " for the message, so letters A, B and C read as A, B, C.
    /// </summary>
    private void ShowGivenLettersMessage() {
        string letters = GAME_GIVEN_LETTERS[0].ToString();
        for (int i = 1; i < GAME_GIVEN_LETTERS.Length; i++) {
            letters += ", " + GAME_GIVEN_LETTERS[i];
        }
        // Inspector text stores a line break as the two characters backslash and n, so Replace
        // turns them into real newlines before display.
        secondaryGameController.ShowMessage(lettersGivenText.Replace("\\n", "\n") + "\n" + letters, 3f, ShowGivenLetters);
    }

    private void ShowGivenLetters() {
        board.GetComponent<BoardController>().RevealLetters(GAME_GIVEN_LETTERS);
    }

    /// <summary>
    /// Reacts to board coroutines finishing and moves the round to its next step.
    /// </summary>
    public class FinalRoundBoardActionFinishedListener : BoardController.BoardActionFinishedListener {

        private FinalRoundGameController finalRoundGameController;
        private SecondaryGameController secondaryGameController;

        public FinalRoundBoardActionFinishedListener(FinalRoundGameController finalRoundGameController) {
            this.finalRoundGameController = finalRoundGameController;
            this.secondaryGameController = finalRoundGameController.GetComponent<SecondaryGameController>();
        }

        /// <summary>
        /// Chooses the next step by the last non-idle game state: START_OF_FINAL_ROUND leads to
        /// letter picking, and any other state leads to the spelling countdown. When nothing was
        /// found, a sound and message come first and the same step runs as the message's callback.
        /// </summary>
        public override void LettersRevealed(string letters, int lettersFoundCount) {
            GameController.GameState lastNonIdleState = finalRoundGameController.GetComponent<GameController>().GetLastNonIdleState();

            if (lettersFoundCount == 0) {
                SoundBase.PlaySound(SoundBase.Instance.letterOrPhraseNotFound);

                if (lastNonIdleState == GameController.GameState.START_OF_FINAL_ROUND) {
                    secondaryGameController.ShowMessage(finalRoundGameController.lettersNotFoundText, PromptForUserLetters);
                } else {
                    secondaryGameController.ShowMessage(finalRoundGameController.lettersNotFoundText, StartSpellPhraseCountdown);
                }
            } else {
                if (lastNonIdleState == GameController.GameState.START_OF_FINAL_ROUND) {
                    PromptForUserLetters();
                } else {
                    StartSpellPhraseCountdown();
                }
            }
        }

        /// <summary>
        /// Decides the round: a match sets the won flag and starts the celebration; a miss drops
        /// the car and chains messages that end in the phrase being revealed.
        /// </summary>
        public override void PhraseFound(bool value) {
            if (value) {
                // Player won the car!
                finalRoundGameController.SetPlayerHasWon();

                SoundBase.PlaySound(SoundBase.Instance.carWon);
                secondaryGameController.ShowMessage(finalRoundGameController.carWonText.Replace("\\n", "\n"), 7f, null);
                finalRoundGameController.StartCoroutine(finalRoundGameController.StartFireworksCoroutine());
            } else {
                // Player lost the car :(
                finalRoundGameController.board.GetComponent<BoardController>().SetGameState(GameController.GameState.SPELL_PHRASE);

                SoundBase.PlaySound(SoundBase.Instance.carLost);
                secondaryGameController.ShowMessage(finalRoundGameController.carLostText.Replace("\\n", "\n"), 3.7f, RevealPhraseShowFinishDialog);
                finalRoundGameController.StartCoroutine(CarFallCoroutine());
            }
        }

        public override void PhraseRevealed() {
            finalRoundGameController.StartCoroutine(PhraseRevealedCoroutine());
        }

        private void PromptForUserLetters() {
            secondaryGameController.ShowMessage(finalRoundGameController.selectLettersText.Replace("\\n", "\n"), 2.5f, null);
            WaitForFinalRoundLetters();
        }

        /// <summary>
        /// Sets the state KeyPressed checks for, so from here on key presses are handled as letter
        /// picks.
        /// </summary>
        private void WaitForFinalRoundLetters() {
            secondaryGameController.GetComponent<GameController>().SetGameState(GameController.GameState.WAIT_FOR_FINAL_ROUND_LETTERS);
        }
        
        /// <summary>
        /// Puts keyboard and board into spelling mode, which fills the board's hiddenLetters, then
        /// shows the prompt and starts the countdown as a coroutine of the SecondaryGameController.
        /// </summary>
        private void StartSpellPhraseCountdown() {
            finalRoundGameController.keyboard.GetComponent<KeyboardController>().SetGameState(GameController.GameState.SPELL_PHRASE);
            finalRoundGameController.board.GetComponent<BoardController>().SetGameState(GameController.GameState.SPELL_PHRASE);
            secondaryGameController.ShowMessage(secondaryGameController.GetComponent<GameController>().spellPhraseText.Replace("\\n", "\n"), null);
            secondaryGameController.StartCoroutine(CountdownCoroutine(finalRoundGameController.timeoutSeconds));
        }

        /// <summary>
        /// Lets the car fall under gravity for 3 s, then freezes it by turning gravity off and
        /// zeroing its velocity.
        /// </summary>
        private IEnumerator CarFallCoroutine() {
            Rigidbody sportsCarRigidBody = finalRoundGameController.sportsCar.GetComponent<Rigidbody>();
            sportsCarRigidBody.useGravity = true;
            yield return new WaitForSeconds(3);
            sportsCarRigidBody.useGravity = false;
            sportsCarRigidBody.velocity = new Vector3();
        }

        /// <summary>
        /// Counts down one second per step and starts the looping tick-tock, handing its source to
        /// FinalRoundFinishStep, which stops it. With 30 s the display reaches 10 after 20 steps,
        /// turns red and blips on that and each later step including 0; at 0 the round is finished.
        /// </summary>
        private IEnumerator CountdownCoroutine(int timeoutSeconds) {
            Text timerText = finalRoundGameController.timerText;
            timerText.text = timeoutSeconds.ToString();

            AudioSource tickTockAudioSource = SoundBase.CreateNewAudioSource();
            tickTockAudioSource.loop = true;
            tickTockAudioSource.clip = SoundBase.Instance.tickTock;
            tickTockAudioSource.Play();
            finalRoundGameController.SetTickTockAudioSource(tickTockAudioSource);

            while (timeoutSeconds > 0) {
                timeoutSeconds--;
                yield return new WaitForSeconds(1f);

                // Stops quietly when the player already finished with the OK key.
                if (finalRoundGameController.HasFinalRoundFinished()) {
                    yield break;
                }

                if (timeoutSeconds <= 10) {
                    SoundBase.PlaySound(SoundBase.Instance.tenSecondsBlip);

                    // Change the color of the timer
                    if (timeoutSeconds == 10) {
                        timerText.color = Color.red;
                    }
                }

                timerText.text = timeoutSeconds.ToString();
            }

            finalRoundGameController.FinalRoundFinishStep();
        }

        private void RevealPhraseShowFinishDialog() {
            secondaryGameController.ShowMessage(finalRoundGameController.GetComponent<GameController>().revealPhraseText, RevealPhrase);
        }

        private void RevealPhrase() {
            finalRoundGameController.board.GetComponent<BoardController>().RevealPhrase();
        }

        /// <summary>
        /// After a 1.5 s pause, sets up the finish dialog as not won and opens the scores dialog
        /// with a click sound.
        /// </summary>
        private IEnumerator PhraseRevealedCoroutine() {
            yield return new WaitForSeconds(1.5f);
            secondaryGameController.SetFinalRoundFinishedDialog(false);
            SoundBase.PlaySound(SoundBase.Instance.buttonClick);
            secondaryGameController.scoresDialog.SetActive(true);
        }
    }

    /// <summary>
    /// Handles key presses for the final round in two phases, picking letters and then spelling the
    /// phrase, switched by hasSelectedFinalRoundLetters.
    /// </summary>
    public class FinalRoundKeyboardListener : KeyboardController.KeyListener {

        private FinalRoundGameController finalRoundGameController;

        /// <summary>
        /// Picked letters in selection order; selectedConsonants holds the consonants among them in
        /// the same relative order, and selectedVowel holds the one vowel or null.
        /// </summary>
        private List<string> selectedLetters;
        private List<string> selectedConsonants;
        private string selectedVowel;
        /// <summary>
        /// Set when OK confirms the picks; from then on letter keys spell into the board.
        /// </summary>
        private bool hasSelectedFinalRoundLetters;

        public FinalRoundKeyboardListener(FinalRoundGameController finalRoundGameController) {
            this.finalRoundGameController = finalRoundGameController;

            selectedLetters = new List<string>();
            selectedConsonants = new List<string>();
        }

        /// <summary>
        /// Ignored unless the last non-idle state is WAIT_FOR_FINAL_ROUND_LETTERS. In both phases
        /// extra key 0 acts as undo and extra key 1 as OK; any other key is a letter.
        /// </summary>
        public override void KeyPressed(string value) {
            BoardController board = finalRoundGameController.board.GetComponent<BoardController>();
            GameController gameController = finalRoundGameController.GetComponent<GameController>();
            KeyboardController keyboardController = gameController.keyboard.GetComponent<KeyboardController>();
            GameController.GameState lastNonIdleState = gameController.GetLastNonIdleState();

            if (lastNonIdleState == GameController.GameState.WAIT_FOR_FINAL_ROUND_LETTERS) { // can't check for final round because state is IDLE right now
                if (!hasSelectedFinalRoundLetters) {
                    // Undoes the most recent pick. Because both lists keep the same order, a
                    // consonant removed from the end of selectedLetters is also the last entry of
                    // selectedConsonants. OK is disabled since fewer than four picks remain.
                    if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[0].ToString()) {
                        if (selectedLetters.Count != 0) {
                            string toBeRemoved = selectedLetters[selectedLetters.Count - 1];
                            selectedLetters.RemoveAt(selectedLetters.Count - 1);

                            if (toBeRemoved == selectedVowel) {
                                selectedVowel = null;
                            } else {
                                selectedConsonants.RemoveAt(selectedConsonants.Count - 1);
                            }

                            SetKeySelected(toBeRemoved, false);

                            KeyboardButton okButton = keyboardController.FindKeyboardButton(KeyboardController.SPELL_WORD_EXTRA_KEYS[1].ToString());
                            okButton.SetEnabled(false);
                        }
                    } else if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[1].ToString()) {
                        // Confirms the picks: the game state goes idle and later keys take the
                        // spelling branch. The picks leave the keyboard's remaining letters and
                        // the board reveals them, which ends in LettersRevealed starting the
                        // countdown.
                        gameController.SetGameState(GameController.GameState.IDLE);
                        hasSelectedFinalRoundLetters = true;

                        string givenLetters = string.Empty;
                        foreach (string letter in selectedLetters) {
                            keyboardController.RemoveLetterFromRemaining(letter);
                            givenLetters += letter;
                        }
                        board.RevealLetters(givenLetters);
                    } else {
                        KeyboardButton okButton = keyboardController.FindKeyboardButton(KeyboardController.SPELL_WORD_EXTRA_KEYS[1].ToString());
                        KeyboardButton pressedButton = keyboardController.FindKeyboardButton(value);
                        // Pressing an already picked letter deselects it; otherwise the letter is
                        // added.
                        if (selectedLetters.Remove(value)) {
                            // Deselect button
                            SetKeySelected(pressedButton, false);

                            if (pressedButton.IsConsonant()) {
                                selectedConsonants.Remove(value);
                            } else {
                                selectedVowel = null;
                            }

                            if (okButton.IsEnabled()) {
                                okButton.SetEnabled(false);
                            }
                        } else {
                            selectedLetters.Add(value);
                            SetKeySelected(pressedButton, true);

                            if (pressedButton.IsConsonant()) {
                                selectedConsonants.Add(value);

                                // At most three consonants are kept: picking B, C, D, F drops B,
                                // leaving C, D, F.
                                if (selectedConsonants.Count == 4) { // drop the first selected consonant
                                    string first = selectedConsonants[0];
                                    selectedLetters.Remove(first);
                                    selectedConsonants.RemoveAt(0);
                                    SetKeySelected(first, false);
                                }
                            } else {
                                // Only one vowel is kept: a new vowel replaces the previous one.
                                if (selectedVowel != null) {
                                    selectedLetters.Remove(selectedVowel);
                                    SetKeySelected(selectedVowel, false);
                                }
                                selectedVowel = value;
                            }

                            // With at most three consonants and one vowel, four picks means
                            // exactly three consonants and a vowel, the only case that enables OK.
                            okButton.SetEnabled(selectedLetters.Count == 4);
                        }
                    }
                } else {
                    // Spelling phase: hiddenLetters was filled when the countdown started, and the
                    // board's next index marks where the next typed letter goes.
                    List<GameObject> hiddenLetters = board.GetHiddenLetters();

                    // Undo clears the last filled square back to hidden and steps the index back;
                    // at index 0 nothing happens.
                    if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[0].ToString()) {
                        int nextHiddenLetterIndex = board.GetNextHiddenLetterIndex();
                        if (nextHiddenLetterIndex != 0) {
                            GameObject hiddenLetter = hiddenLetters[nextHiddenLetterIndex - 1];
                            Transform hiddenLetterTransform = hiddenLetter.transform.GetChild(0);

                            hiddenLetterTransform.GetComponent<TextMesh>().text = hiddenLetter.GetComponent<LetterSquare>().GetValue();
                            hiddenLetterTransform.gameObject.SetActive(false);
                            hiddenLetter.GetComponent<SpriteRenderer>().color = board.hiddenLetterColor;

                            board.SetNextHiddenLetterIndex(nextHiddenLetterIndex - 1);
                        }
                    } else if (value == KeyboardController.SPELL_WORD_EXTRA_KEYS[1].ToString()) {
                        // OK ends the round early; the flag in FinalRoundFinishStep keeps the
                        // countdown from ending it again.
                        finalRoundGameController.FinalRoundFinishStep();
                    } else {
                        int nextHiddenLetterIndex = board.GetNextHiddenLetterIndex();
                        GameObject hiddenLetter;
                        // With room left, the letter fills the next square and the index advances.
                        // Once all squares are filled it overwrites the last one, so with three
                        // hidden squares a fourth letter replaces the third; with no hidden
                        // squares the key is ignored.
                        if (nextHiddenLetterIndex < hiddenLetters.Count) {
                            hiddenLetter = hiddenLetters[nextHiddenLetterIndex];
                            hiddenLetter.GetComponent<SpriteRenderer>().color = board.typedLetterColor;
                            board.SetNextHiddenLetterIndex(nextHiddenLetterIndex + 1);
                        } else if (nextHiddenLetterIndex != 0) {
                            hiddenLetter = hiddenLetters[nextHiddenLetterIndex - 1];
                        } else {
                            hiddenLetter = null;
                        }

                        if (hiddenLetter != null) {
                            Transform hiddenLetterTransform = hiddenLetter.transform.GetChild(0);
                            hiddenLetterTransform.GetComponent<TextMesh>().text = value;
                            hiddenLetterTransform.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        private void SetKeySelected(string key, bool value) {
            KeyboardController keyboardController = finalRoundGameController.keyboard.GetComponent<KeyboardController>();
            KeyboardButton keyboardButton = keyboardController.FindKeyboardButton(key);
            SetKeySelected(keyboardButton, value);
        }

        /// <summary>
        /// Colors the key's first child by letter kind when selected, and on deselect copies the
        /// color from the button prefab's first child.
        /// </summary>
        private void SetKeySelected(KeyboardButton keyboardButton, bool value) {
            KeyboardController keyboardController = finalRoundGameController.keyboard.GetComponent<KeyboardController>();

            if (value) {
                if (keyboardButton.IsConsonant()) {
                    keyboardButton.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = finalRoundGameController.consonantSelectedColor;
                } else {
                    keyboardButton.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = finalRoundGameController.vowelSelectedColor;
                }
            } else {
                keyboardButton.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = keyboardController.buttonPrefab.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color;
            }
        }
    }
}
