using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// This class is used for controlling the flow and state of the game.
/// 
/// ****************
/// GAME FLOW NOTES
/// ****************
/// * When a new round is started, a new phrase is initialized on the 
///   board (via BoardController). The keyboard is then also initialized 
///   for the new round. A random player is then selected and gets the 
///   first turn of the round.
///   
/// * If the player loses his turn and has free spins, the AI decides whether 
///   to use one of them OR a dialog is shown for the human in which to select 
///   whether to use a free spin. Otherwise the game switches to the next player.
///   
/// * Before each spin the player either spins the wheel (if the board has 
///   consonants left), buys a vowel or spells the phrase (if he can afford a 
///   vowel), or spells the phrase. The price of a vowel is set by VOWEL_PRICE.
///   
/// *****************
/// ROUND FINISH FLOW
/// *****************
/// 
/// When the round is won, all other players get their round score reset and the 
/// winner gets the round bonus. After the last round the game winner is calculated, 
/// the human players' statistics are saved and the scores dialog is shown.
/// </summary>
public class GameController : MonoBehaviour
{
    // Constant values that are used in the game flow - do not change them!
    public static readonly int GAME_ROUNDS = 4;
    public static readonly int PLAYERS = 3;
    public static readonly int VOWEL_PRICE = 80;
    public static readonly int[] ROUND_BONUSES = { 50, 100, 150, 200 };

    // Game modes for controlling the game logic
    public enum GameState
    {
        IDLE, WAIT_FOR_SPIN, WAIT_FOR_CONSONANT, WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE, 
        WAIT_FOR_VOWEL, SPELL_PHRASE, ROUND_FINISHED, START_OF_FINAL_ROUND, WAIT_FOR_FINAL_ROUND_LETTERS
    };

    public GameObject abandonGameDialog;
    public GameObject playerScores;
    public Sprite[] playerFrameSprites;

    public Text categoryUiText;
    public BoardController boardController;
    public GameObject wheel;
    public GameObject keyboard;
    public Text freeSpinsText;
    public GameObject buyVowelButton;
    public GameObject spellPhraseButton;
    public GameObject abandonRoundButton;
    public GameObject useFreeSpinDialog;
    public GameObject abandonRoundDialog;

    private SecondaryGameController secondaryGameController;

	// Messages to show on various occasions that are defined inside Inspector view field
    public string androidStoreUrl;
    public string iosStoreUrl;
    public string shareImageUrl;
    public string appTitleText;
    public string playAppText;
    public string hasWonThePlayersText;
    public string andText;
    public string roundText;
    public string roundStartsWithPlayerText;
    public string itsPlayersTurnText;
    public string spinWheelMessage;
    public string bankruptText;
    public string loseTurnText;
    public string freeSpinSelectedText;
    public string thePlayerText;
    public string wonFreeSpinText;
    public string freeSpinUsedText;
    public string currencySymbol;
    public string wonPointsMessage;
    public string pointsText;
    public string theText;
    public string wasFoundText;
    public string timeText;
    public string timesText;
    public string letterNotFoundText;
    public string noMoreConsonantsText;
    public string buyVowelOrSpellPhraseText;
    public string buyVowelText;
    public string spellPhraseText;
    public string willSpellPhraseText;
    public string congratulationsText;
    public string phraseNotFoundText;
    public string roundWinnerOfText;
    public string round2Text;
    public string revealPhraseText;
    public string noRoundWinnerText;
    public string roundBonusText;
    public string gameWinnerText;
    public string noPlayerWonText;

    private Transform playerFrameTransform;

    private Player[] players;
    private int gameRound;
    private int currentPlayerIndex;
    
    private GameState gameState;

    private int currentWheelValue;
    private int[] freeSpins;
    private int[,] roundsScores;
    
    private GameState preIdleState;
    private int[] totalScores;
    public static readonly int NULL_WINNER_PLAYER_INDEX = -2;
    private int winnerPlayerIndex = NULL_WINNER_PLAYER_INDEX;
    
    private void Awake()
    {
		// Set various game elements listeners to be the new reference of SecondaryGameController script 
        wheel.GetComponent<Wheel>().SetSpinValueListener(new SecondaryGameController.WheelSpinValueListener(this));
        keyboard.GetComponent<KeyboardController>().SetKeyListener(new SecondaryGameController.KeyboardListener(this));
        boardController.SetBoardActionFinishedListener(new SecondaryGameController.GameBoardActionFinishedListener(this));
    }

    // Use this for initialization
    void Start()
    {
        UtilsFB.Init();
		
		// Show ad banner at the bottom of the screen
        AdMobHandler.SetBannerAdVisible(true);

        secondaryGameController = GetComponent<SecondaryGameController>();

		// Player frame in the upper left corner
        playerFrameTransform = playerScores.transform.GetChild(0).GetChild(3);

        players = PlayersIO.LoadCurrentPlayers();
		
		// Set players names in the score textboxes
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            playerScores.transform.GetChild(i + 1).GetChild(0).GetComponent<Text>().text = GetPlayerNameRichText(i);
        }
        
        StartCoroutine(StartPlayerFrameAnimationCoroutine());
        
        GameStateIO gameStateIO = GetComponent<GameStateIO>();
		// If no game state was found, start a new round
        if (!gameStateIO.LoadGameState())
		{
            // gameRound starts at -1 because StartNewRound increments it before use, so the first
            // round is index 0.
            this.gameRound = -1;
            this.roundsScores = new int[PLAYERS, GAME_ROUNDS];
            this.freeSpins = new int[PLAYERS];
            SetGameState(GameState.IDLE);
            StartNewRound();
        }
    }

	// Hide ad banner in the bottom of the screen
    private void OnDestroy()
    {
        AdMobHandler.SetBannerAdVisible(false);
    }

	// If home button is pressed and the player won the final round, show the scores dialog.
	// Otherwise show the player a choice to leave the game or stay in the game
    public void HomeButtonPressed()
    {
		// Check if player won the game in the final round
        if (GetComponent<FinalRoundGameController>().HasPlayerWon())
        {
            secondaryGameController.SetFinalRoundFinishedDialog(true);
            SoundBase.PlaySound(SoundBase.Instance.buttonClick);
            secondaryGameController.scoresDialog.SetActive(true);
        }
        else
        {
			// Shot player a modal dialog with the choice
            abandonGameDialog.GetComponent<AbandonGameDialogController>().OpenDialog();
        }
    }

    public void StartNewRound()
    {
        // The increment must happen before anything reads roundsScores[..., gameRound], including
        // UpdatePlayerScore below, or the previous round's scores would be shown.
        gameRound++;
		// Get random new phrase for the game throuth WheelDatabaseHandler
        Phrase newPhrase = GetComponent<WheelDatabaseHandler>().GetRandomPhrase();

		// Show phrase category
        categoryUiText.text = newPhrase.category;

        boardController.SetPhrase(newPhrase.GetPhraseSplit());
		
		// Select random player index the first turn
        currentPlayerIndex = UnityEngine.Random.Range(0, PLAYERS);
        // Update player scores
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            UpdatePlayerScore(i);
        }
        SelectCurrentPlayer(false);
		
		// Reset keyboard state for another round
        keyboard.GetComponent<KeyboardController>().StartNewRound();
			
        // Show the message with actual round number and message with the player that starts the turn.
		// At the last event the pre-spin state will be called
        List<string> messages = new List<string>();
        // The round is stored from 0 but shown from 1.
        messages.Add(roundText + " " + (gameRound + 1) + "\n" + newPhrase.category);
        messages.Add(roundStartsWithPlayerText + ": " + GetPlayerNameRichText(currentPlayerIndex));
        ShowMessages(messages, new SecondaryGameController.OnMessagesFinishedAction(NewPreSpinState));
    }
    
    public void Set(int gameRound, string phraseCategory, int currentPlayerIndex, 
        GameState gameState, int currentWheelValue, int[] freeSpins, int[,] roundsScores, string lastShownMessage)
	{
        this.gameRound = gameRound;
        categoryUiText.text = phraseCategory;
        this.currentPlayerIndex = currentPlayerIndex;
        this.currentWheelValue = currentWheelValue;
        this.freeSpins = freeSpins;
        this.roundsScores = roundsScores;
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            UpdatePlayerScore(i);
        }
        SelectCurrentPlayer(false);

        if (gameState != GameState.ROUND_FINISHED)
        {
            ShowMessage(lastShownMessage, null);
        }

        // The saved state is applied without saving it again. For ROUND_FINISHED the message is
        // skipped, since that branch opens the scores dialog itself.
        SetGameState(gameState, false);
	}
	
	// Set the last spinned wheel value by the player
    public void SetCurrentWheelValue(int value)
    {
        currentWheelValue = value;
    }
    
	// Get the last spinned wheel value by the player
    public int GetCurrentWheelValue()
    {
        return currentWheelValue;
    }

    public void SetGameState(GameState gameState)
    {
        SetGameState(gameState, true);
    }

	// Set the new state of the game. It also changes the state of Wheel spin button, "Buy Vowel", 
	// "Spell Phrase" and "Abandon Round" buttons. Also keybord and board are notified with the 
	// new state
    public void SetGameState(GameState gameState, bool saveGameState)
    {
		// If the game state is defined as ROUND_FINISHED, show the game finished dialog after
		// the last round or the round scores dialog otherwise
        if (gameState == GameState.ROUND_FINISHED)
        {
            // Disable all control button options
            wheel.GetComponent<Wheel>().SetWheelEnabled(false);
            buyVowelButton.GetComponent<Button>().interactable = false;
            spellPhraseButton.GetComponent<Button>().interactable = false;
            abandonRoundButton.SetActive(false);

            boardController.SetGameState(gameState);
            keyboard.GetComponent<KeyboardController>().SetGameState(GameState.IDLE);

            this.gameState = gameState;
            // ROUND_FINISHED is stored as the last non-idle state too, so a game restored from
            // this save resumes on the scores dialog and not in the middle of a turn.
            preIdleState = gameState;

            // Save the new game state if requested
            if (saveGameState)
            {
                GetComponent<GameStateIO>().SaveGameState();
            }

            // If the game round was the latest, then calculate the winner and show the final game winner dialog
            if (gameRound == GAME_ROUNDS - 1)
            {
                // On the last round the winner is computed here because a restored save can reach
                // this branch without RoundOrGameFinishedDelegate having run;
                // CalculateWinnerPlayerIndex only recomputes while winnerPlayerIndex still holds
                // NULL_WINNER_PLAYER_INDEX, so a result already found is kept.
                totalScores = GetTotalScores();
                CalculateWinnerPlayerIndex();
                secondaryGameController.SetGameFinishedDialog(winnerPlayerIndex);
            }
            // Otherwise show the current round winner dialog
            else
            {
                secondaryGameController.SetRoundScoresDialog();
            }

            SoundBase.PlaySound(SoundBase.Instance.buttonClick);
            secondaryGameController.scoresDialog.SetActive(true);
        }
        else if (!players[currentPlayerIndex].IsHuman())
        {
            // Disable all control button options
            wheel.GetComponent<Wheel>().SetWheelEnabled(false);
            buyVowelButton.GetComponent<Button>().interactable = false;
            spellPhraseButton.GetComponent<Button>().interactable = false;
            abandonRoundButton.SetActive(false);

            boardController.SetGameState(gameState);
            keyboard.GetComponent<KeyboardController>().SetGameState(GameState.IDLE);

            PlayerAI playerAI = GetComponent<PlayerAI>();

			// If the state is IDLE, only store it
            if (gameState == GameState.IDLE)
            {
                this.gameState = gameState;
            }
            else
            {
                this.gameState = gameState;
                preIdleState = gameState;

                // Save the game state if requested
                if (saveGameState)
                {
                    GetComponent<GameStateIO>().SaveGameState();
                }

                // Delegate the input control for the game flow to the artificial player
                if (gameState == GameState.WAIT_FOR_SPIN)
                {
                    playerAI.SpinWheelOrBuyVowelOrSpellPhrase(players[currentPlayerIndex].GetPlayerStrength());
                }
                else if (gameState == GameState.WAIT_FOR_CONSONANT)
                {
                    playerAI.ChooseConsonant(players[currentPlayerIndex].GetPlayerStrength());
                }
                else if (gameState == GameState.WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE)
                {
                    playerAI.BuyVowelOrSpellPhrase(players[currentPlayerIndex].GetPlayerStrength());
                }
                else if (gameState == GameState.WAIT_FOR_VOWEL)
                {
                    playerAI.ChooseVowel(players[currentPlayerIndex].GetPlayerStrength());
                }
                else if (gameState == GameState.SPELL_PHRASE)
                {
                    playerAI.SpellPhrase(players[currentPlayerIndex].GetPlayerStrength());
                }
            }
        }
        // Else if the player is human
        else
        {
			// If the state is IDLE, disable the control of game flow
            if (gameState == GameState.IDLE)
            {
                // Disable all control button options 
                if (wheel != null)
                {
                    wheel.GetComponent<Wheel>().SetWheelEnabled(false);
                }
                buyVowelButton.GetComponent<Button>().interactable = false;
                spellPhraseButton.GetComponent<Button>().interactable = false;
                abandonRoundButton.SetActive(false);

                this.gameState = gameState;
            }
			// If not IDLE state is set, initialize respective control delegation settings
            else
            {
                this.gameState = gameState;
                preIdleState = gameState;

                if (gameState == GameState.WAIT_FOR_SPIN)
                {
                    // Enable wheel spin button
                    wheel.GetComponent<Wheel>().SetWheelEnabled(true);

                    // Enable "Buy Vowel" and "Spell Phrase" buttons
                    buyVowelButton.GetComponent<Button>().interactable = boardController.HasVowels() && !(roundsScores[currentPlayerIndex, gameRound] < VOWEL_PRICE);
                    spellPhraseButton.GetComponent<Button>().interactable = true;

                    abandonRoundButton.SetActive(false);
                }
                else if (gameState == GameState.WAIT_FOR_CONSONANT)
                {
                    // Disable wheel spin button
                    wheel.GetComponent<Wheel>().SetWheelEnabled(false);

                    // Disable "Buy Vowel" and "Spell Phrase" buttons
                    buyVowelButton.GetComponent<Button>().interactable = false;
                    spellPhraseButton.GetComponent<Button>().interactable = false;

                    abandonRoundButton.SetActive(false);
                }
                else if (gameState == GameState.WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE)
                {
                    // Disable wheel spin button
                    wheel.GetComponent<Wheel>().SetWheelEnabled(false);

                    // Enable "Buy Vowel" and "Spell Phrase" buttons
                    buyVowelButton.GetComponent<Button>().interactable = true;
                    spellPhraseButton.GetComponent<Button>().interactable = true;

                    abandonRoundButton.SetActive(false);
                }
                else if (gameState == GameState.WAIT_FOR_VOWEL)
                {
                    // Disable wheel spin button
                    wheel.GetComponent<Wheel>().SetWheelEnabled(false);

                    // Disable "Buy Vowel" and "Spell Phrase" buttons
                    buyVowelButton.GetComponent<Button>().interactable = false;
                    spellPhraseButton.GetComponent<Button>().interactable = false;

                    abandonRoundButton.SetActive(false);
                }
                else if (gameState == GameState.SPELL_PHRASE)
                {
                    // Disable wheel spin button
                    wheel.GetComponent<Wheel>().SetWheelEnabled(false);

                    // Disable "Buy Vowel" and "Spell Phrase" buttons
                    buyVowelButton.GetComponent<Button>().interactable = false;
                    spellPhraseButton.GetComponent<Button>().interactable = false;

                    // If no consonants are left and no player can afford a vowel, show the "Abandon Round" button
                    bool show = (!boardController.HasConsonants());
                    if (show)
                    {
                        for (int i = PLAYERS - 1; i >= 0; i--)
                        {
                            if (roundsScores[i, gameRound] >= VOWEL_PRICE)
                            {
                                show = false;
                                break;
                            }
                        }
                    }
                    abandonRoundButton.SetActive(show);
                }
                else if (gameState == GameState.START_OF_FINAL_ROUND)
                {
                    FinalRoundGameController finalRoundGameController = GetComponent<FinalRoundGameController>();
                    finalRoundGameController.SetupFinalRound();
                    finalRoundGameController.StartFinalRound();
                }
                else if (gameState == GameState.WAIT_FOR_FINAL_ROUND_LETTERS)
                {
                    FinalRoundGameController finalRoundGameController = GetComponent<FinalRoundGameController>();
                    // When a final round is restored, SetupFinalRound runs only if the final-round
                    // wheel object still exists.
                    if (finalRoundGameController.wheelParent != null)
                    {
                        finalRoundGameController.SetupFinalRound();
                    }
                }
            }
            // The board and keyboard get the real state for human players, including IDLE, so they
            // can lock or unlock input to match.
            boardController.SetGameState(gameState);
            keyboard.GetComponent<KeyboardController>().SetGameState(gameState);

            // Save the new game state if it is not IDLE and saving was requested
            if (gameState != GameState.IDLE && saveGameState)
            {
                GetComponent<GameStateIO>().SaveGameState();
            }
        }
    }
    
    public GameState GetLastNonIdleState()
    {
        return preIdleState;
    }

    public bool CanBuyVowel()
    {
        return GetCurrentPlayerScore() >= VOWEL_PRICE;
    }

    public void BuyVowelButtonPressed()
    {
		// Set the idle state for the control of game flow
        SetGameState(GameState.IDLE);

        // The price is subtracted only after the message ends, in BuyVowelButtonPressedDelegate.
        // Setting IDLE first stops further input while the message shows.
        ShowMessage(buyVowelText + ": -" + VOWEL_PRICE + " " + currencySymbol, new SecondaryGameController.OnMessagesFinishedAction(BuyVowelButtonPressedDelegate));
    }

    public void SpellPhraseButtonPressed()
    {
        // Inspector strings hold a literal backslash-n, which is turned into a real line break
        // here.
        ShowMessage(spellPhraseText.Replace("\\n", "\n"), null);
        SetGameState(GameState.SPELL_PHRASE);
    }

    public void RoundFinished()
    {
        // Only the current player keeps the round score. The current player is taken to be the
        // winner, so the current index must not change before this call.
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            if (currentPlayerIndex != i)
            {
                roundsScores[i, gameRound] = 0;
                UpdatePlayerScore(i);
            }
        }

        SoundBase.PlaySound(SoundBase.Instance.winRound);
        ShowMessage(roundWinnerOfText + " " + (GetGameRound() + 1) + round2Text + ": " + GetPlayerNameRichText(currentPlayerIndex), new SecondaryGameController.OnMessagesFinishedAction(RoundFinishedDelegate));
    }

    public void AbandonRoundSelectedFromDialog()
    {
        SetGameState(GameState.IDLE);
        ShowMessage(revealPhraseText, new SecondaryGameController.OnMessagesFinishedAction(boardController.RevealPhrase));
    }

    public void RoundAbandoned()
    {
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            // An abandoned round wipes every player's score for that round and gives no bonus.
            roundsScores[i, gameRound] = 0;
            UpdatePlayerScore(i);
        }

        SoundBase.PlaySound(SoundBase.Instance.loseTurn);
        ShowMessage(noRoundWinnerText, new SecondaryGameController.OnMessagesFinishedAction(RoundOrGameFinishedDelegate));
    }
    
	// Show a single speech bubble message and invoke an action - helper function
    public void ShowMessage(string message, SecondaryGameController.OnMessagesFinishedAction action)
    {
        secondaryGameController.ShowMessage(message, action);
    }

	// Show a single speech bubble message and invoke an action - helper function
    public void ShowMessage(string message, SecondaryGameController.OnMessagesFinishedAction action, bool earlyActionCall)
    {
        secondaryGameController.ShowMessage(message, action, earlyActionCall);
    }

	// Show sequence of speech messages and invoke an action - helper function
    public void ShowMessages(List<string> messages, SecondaryGameController.OnMessagesFinishedAction action)
    {
        secondaryGameController.ShowMessages(messages, action);
    }

	// Get game round getter
    public int GetGameRound()
    {
        return gameRound;
    }

    // Get game phrase category
    public string GetPhraseCategory()
    {
        return categoryUiText.text;
    }

    public void SetCurrentPlayerIndex(int currentPlayerIndex){
        this.currentPlayerIndex = currentPlayerIndex;
    }

	// Get player index for UI action
    public int GetCurrentPlayerIndex()
    {
        return currentPlayerIndex;
    }

    // Get player index for which the game is won
    public int GetWinnerPlayerIndex()
    {
        return winnerPlayerIndex;
    }

    // Get player object by given player's index
    public Player GetPlayer(int playerIndex)
    {
        return players[playerIndex];
    }

    // Get any player's score at specified game round
    public int GetPlayerScore(int playerIndex, int round)
    {
        return roundsScores[playerIndex, round];
    }

    public void SetCurrentPlayerScore(int score)
    {
        roundsScores[currentPlayerIndex, gameRound] = score;
        UpdatePlayerScore(currentPlayerIndex);
    }
    
	// Get current player score at the current game round
    public int GetCurrentPlayerScore()
    {
        return roundsScores[currentPlayerIndex, gameRound];
    }

	// Get the total score
    public int[] GetTotalScores() 
	{
        // Totals are cached after the first calculation. RoundOrGameFinishedDelegate overwrites the
        // cache at the end of every round, so callers in between see the totals as of the last
        // finished round.
        if (totalScores == null)
        {
            // Defined in SecondaryGameController
            totalScores = secondaryGameController.CalculateTotalScores();
        }
        return totalScores;
    }

    // Get player name from players array
    public string GetPlayerNameRichText(int playerIndex)
    {
        return Player.GetPlayerNameRichText(players[playerIndex]);
    }

    // Set free spins number for the current player and show
    // on the game UI screen
    public void SetCurrentPlayerFreeSpins(int spins)
    {
        freeSpins[currentPlayerIndex] = spins;
        freeSpinsText.text = spins.ToString();
    }

    public GameObject GetAnimatedLightsFrame()
    {
        return playerFrameTransform.gameObject;
    }

    public int GetCurrentPlayerFreeSpins()
    {
        return freeSpins[currentPlayerIndex];
    }

    public int[] GetFreeSpins()
    {
        return freeSpins;
    }

    // Lose a turn after the player spins bankrupt or lose turn cell
    // If free spins number is more than 0, a player can decide himself
    // or let artificial player to decide whether to use the extra free
    // spin or not
    public void LoseTurnOrShowFreeSpinDialog()
    {
        // With no free spins the turn passes at once. Otherwise a human chooses in a dialog and
        // the AI chooses by its strength.
        if (freeSpins[currentPlayerIndex] > 0)
        {
            if (players[currentPlayerIndex].IsHuman())
            {
                SoundBase.PlaySound(SoundBase.Instance.buttonClick);
                useFreeSpinDialog.SetActive(true);
            }
            else
            {
                GetComponent<PlayerAI>().UseFreeSpinChoice(players[currentPlayerIndex].GetPlayerStrength());
            }
        }
        else
        {
            LoseTurn();
        }
    }

	// Use free spin selected from a dialog
    public void FreeSpinUsedFromDialog()
    {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);
        useFreeSpinDialog.SetActive(false);
        FreeSpinUsed();
    }
    
	// Lose a turn selected from a dialog
    public void LoseTurnFromDialog()
    {
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);
        useFreeSpinDialog.SetActive(false);
        LoseTurn();
    }
	
	// Use free spin: decrease free spins number by one and enable 
	// the spin button back again
    public void FreeSpinUsed()
    {
        // Assumes at least one free spin, which LoseTurnOrShowFreeSpinDialog checks before
        // offering it.
        SetCurrentPlayerFreeSpins(freeSpins[currentPlayerIndex] - 1);
        NewPreSpinState();
    }

	// Lose a turn and for animation effects show a speech bubble
    public void LoseTurn()
    {
        // Turns go in index order and wrap with modulo, e.g. with 3 players index 2 passes to 0.
        currentPlayerIndex = (currentPlayerIndex + 1) % PLAYERS;
        SelectCurrentPlayer(true);
        if (!players[currentPlayerIndex].IsHuman())
        {
            // The AI is reset for each new computer turn so that state from another player's turn
            // is not carried over.
            GetComponent<PlayerAI>().Reset();
        }

        SoundBase.PlaySound(SoundBase.Instance.changeTurn);
        secondaryGameController.ShowMessage(itsPlayersTurnText + ": " + GetPlayerNameRichText(currentPlayerIndex), 1.4f, new SecondaryGameController.OnMessagesFinishedAction(NewPreSpinState));
    }

	// Set the pre-spin state depending on the letters left on the board and the current player's score
    public void NewPreSpinState()
    {
		// If the board has any consonants show the spin wheel message
        if (boardController.HasConsonants())
        {
            if (players[currentPlayerIndex].IsHuman())
            {
                // The final argument calls WaitForSpin early, so the wheel is enabled while the
                // message is still showing.
                ShowMessage(spinWheelMessage, new SecondaryGameController.OnMessagesFinishedAction(WaitForSpin), true);
            }
            else
            {
                WaitForSpin();
            }
        }
		// If there is no more consonants to buy but there is a vowel then show that there
		// is an option to buy a vowel
        else if (boardController.HasVowels() && roundsScores[currentPlayerIndex, gameRound] >= VOWEL_PRICE)
        {
            ShowMessage(buyVowelOrSpellPhraseText.Replace("\\n", "\n"), null);
            SetGameState(GameState.WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE);
        }
		// If there is no consonants or vowels that the player can buy, show the state
		// for spelling the phrase
        else
        {
            ShowMessage(spellPhraseText.Replace("\\n", "\n"), null);
            SetGameState(GameState.SPELL_PHRASE);
        }
    }
    
	// Show the share dialog on share button pressed
    public void ShareScores()
    {
        // The Android store URL is used on every platform.
        string appUrl = androidStoreUrl;
        FinalRoundGameController finalRoundGameController = GetComponent<FinalRoundGameController>();
        if (finalRoundGameController.HasPlayerWon())
        {
            string message = thePlayerText + " " + players[winnerPlayerIndex].GetPlayerName() + " " + finalRoundGameController.hasWonTheCarText;
            UtilsFB.FeedShare(appUrl, appTitleText, playAppText, message, shareImageUrl, null);
        }
        else
        {
            // The message names exactly two other players, so it depends on PLAYERS being 3. It
            // needs a valid winnerPlayerIndex. With -1, every player would fill a two-slot array.
            string[] otherPlayerNames = new string[PLAYERS - 1];
            int index = 0;
            for (int i = 0; i < PLAYERS; i++)
            {
                if (i != winnerPlayerIndex)
                {
                    otherPlayerNames[index++] = players[i].GetPlayerName();
                }
            }
            string message = thePlayerText + " " + players[winnerPlayerIndex].GetPlayerName() + " " + hasWonThePlayersText + " " + otherPlayerNames[0] + " " + andText + " " + otherPlayerNames[1] + "!";
            UtilsFB.FeedShare(appUrl, appTitleText, playAppText, message, shareImageUrl, null);
        }
    }
    
    private void SelectCurrentPlayer(bool animatePlayerSelection)
    {
        // Reapplies the player's own free spin count so the shared free spins label shows the
        // newly selected player.
        SetCurrentPlayerFreeSpins(freeSpins[currentPlayerIndex]);
        StartCoroutine(secondaryGameController.FadeOutAndMoveImage(playerFrameTransform.gameObject, new Vector3(playerScores.transform.GetChild(currentPlayerIndex + 1).localPosition.x, playerFrameTransform.localPosition.y, playerFrameTransform.localPosition.z), animatePlayerSelection));
    }

	// Wait for spin from the current player
    void WaitForSpin()
    {
        SetGameState(GameState.WAIT_FOR_SPIN);
    }

    void BuyVowelButtonPressedDelegate()
    {
        SetCurrentPlayerScore(GetCurrentPlayerScore() - VOWEL_PRICE);
        SetGameState(GameState.WAIT_FOR_VOWEL);
    }

	// Round finished with bonus
    void RoundFinishedDelegate()
    {
		// Set game round bonus by the round number
        SetCurrentPlayerScore(GetCurrentPlayerScore() + ROUND_BONUSES[gameRound]);
        ShowMessage(roundBonusText + ": " + ROUND_BONUSES[gameRound] + " " + currencySymbol + "!", new SecondaryGameController.OnMessagesFinishedAction(RoundOrGameFinishedDelegate));
    }

	// Finishing round and game (if last round) - helper function
    void RoundOrGameFinishedDelegate()
    {
        // Totals are refreshed here, after the winner's bonus and the reset of the losers' round
        // scores. CalculateWinnerPlayerIndex below depends on these final values.
        totalScores = secondaryGameController.CalculateTotalScores();
		// If round is not the last
        if (gameRound != GAME_ROUNDS - 1)
        {
            SetGameState(GameState.ROUND_FINISHED);
			
			// Show interstitial Google Ad after 2nd(index 1) game round
            if (gameRound == 1)
            {
                AdMobHandler.ShowInterstitialAd(null);
            }
        }
        else
        {
			// If it's the last round then calculate the winner and show the message
            CalculateWinnerPlayerIndex();
            // -1 means no player had a total above zero.
            if (winnerPlayerIndex != -1)
            {
                SoundBase.PlaySound(SoundBase.Instance.winGame);
                ShowMessage(gameWinnerText.Replace("\\n", "\n") + " " + GetPlayerNameRichText(winnerPlayerIndex) + "!", new SecondaryGameController.OnMessagesFinishedAction(GameFinished));
            }
            else
            {
                ShowMessage(noPlayerWonText, new SecondaryGameController.OnMessagesFinishedAction(GameFinished));
            }
        }
    }

	// Calculate winner after last game round is finished
    private void CalculateWinnerPlayerIndex()
    {
        // NULL_WINNER_PLAYER_INDEX (-2) means "not yet calculated" and -1 means "calculated,
        // nobody won". After the first call the index never changes, so later score changes do not
        // move it.
        if (winnerPlayerIndex == NULL_WINNER_PLAYER_INDEX)
        {
            winnerPlayerIndex = -1;

            // The start value of 0 means a player needs a total above zero to win. A tie keeps the
            // lower index because only a strictly greater score replaces it, e.g. totals {120,
            // 120, 90} give index 0. All totals at zero give -1.
            int maxScore = 0;
            for (int i = 0; i < PLAYERS; i++)
            {
                if (totalScores[i] > maxScore)
                {
                    maxScore = totalScores[i];
                    winnerPlayerIndex = i;
                }
            }
        }
    }

    void GameFinished()
    {
        // Update players data
        for (int i = PLAYERS - 1; i >= 0; i--)
        {
            Player player = players[i];
			// If artificial player skip, else update plyaer statistics
            if (player.IsHuman())
            {
                // Statistics are saved only for human players, and each save is separate, so a
                // failure partway can leave some players updated.
                player.SetTotalGames(player.GetTotalGames() + 1);
                if (i == winnerPlayerIndex)
                {
                    player.SetGamesWon(player.GetGamesWon() + 1);
                }
                PlayersIO.SavePlayer(player);
            }
        }

        SetGameState(GameState.ROUND_FINISHED);
    }

    private void UpdatePlayerScore(int playerIndex)
    {
        // Child 0 of playerScores is the frame container, so player i is at child i+1.
        playerScores.transform.GetChild(playerIndex + 1).GetChild(1).GetComponent<Text>().text = roundsScores[playerIndex, gameRound].ToString();
    }

	// Animation callback for a player frame
    IEnumerator StartPlayerFrameAnimationCoroutine()
    {
        int playerFrameIndex = 0;
        while (true)
        {
            // The animation runs for the object's whole life and steps every 0.33 s, wrapping
            // through playerFrameSprites. It needs at least one sprite.
            yield return new WaitForSeconds(0.33f);
            playerFrameTransform.gameObject.GetComponent<Image>().sprite = playerFrameSprites[playerFrameIndex];
            playerFrameIndex = (playerFrameIndex + 1) % playerFrameSprites.Length;
        }
    }
}
