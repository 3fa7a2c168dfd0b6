/*
 * Saves and restores a game in progress through PlayerPrefs, under four keys: the game
 * controller's round, category, player, state, wheel value, free spins, scores and last message;
 * the wheel rotation; the remaining keyboard letters; and the board phrase with its revealed
 * squares. Fields are joined by '|' and lists by ',', and each load method splits them in the
 * order the save wrote them. LoadGameState restores the board, then the keyboard, then the game
 * controller, and only when KEY_GAME_STATE exists. The wheel rotation is read separately through
 * LoadWheelState.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStateIO : MonoBehaviour
{
	/// <summary>
	/// LoadGameState checks only KEY_GAME_STATE and then reads the board and keyboard keys
	/// unchecked, so SaveGameState writes the keys together and DeleteGameState removes them
	/// together.
	/// </summary>
	public static readonly string KEY_GAME_STATE    = "KEY_GAME_STATE";
	public static readonly string KEY_WHEEL_STATE   = "KEY_WHEEL_STATE";
	public static readonly string KEY_KEYBOARD_STATE = "KEY_KEYBOARD_STATE";
	public static readonly string KEY_BOARD_STATE    = "KEY_BOARD_STATE";

	public BoardController    boardController;
	public KeyboardController keyboardController;

	void Start()
	{
	}

	public void SaveGameState()
	{
		// Save game state
		GameController gameController = GetComponent<GameController>();
		// Fields 0 to 4 are round, category, player index, state as its enum integer and wheel
		// value, in that order; round 2, player 1, state 4 and wheel value 500 give
		// "2|category|1|4|500".
		string gameStateString = 
			gameController.GetGameRound() + "" + 
			"|" + gameController.GetPhraseCategory() + 
			"|" + gameController.GetCurrentPlayerIndex() + "" + 
			"|" + (int)gameController.GetLastNonIdleState() + "" + // GameState as an integer
			"|" + gameController.GetCurrentWheelValue() + "";
		// Field 5 holds the free spins per player, comma-joined, so {0, 1, 0} becomes "0,1,0";
		// element 0 is read unconditionally, so the array must not be empty.
		int[] freeSpins = gameController.GetFreeSpins();
		string playerFreeSpins = freeSpins[0] + "";
		for (int i = 1; i < freeSpins.Length; ++i)
		{
			playerFreeSpins += "," + freeSpins[i];
		}
		gameStateString += "|" + playerFreeSpins;
		string playerScoreString = "";
		// Field 6 flattens the scores player by player, so player i's round j lands at position i
		// * GAME_ROUNDS + j, the index LoadGameState uses to rebuild the 2D array; each entry gets
		// a trailing comma that is cut afterwards.
		for (int i = 0; i < GameController.PLAYERS; ++i)
		{
			for (int j = 0; j < GameController.GAME_ROUNDS; ++j)
			{
				playerScoreString += gameController.GetPlayerScore(i, j) + ",";
			}
		}
		// remove last comma
		playerScoreString = playerScoreString.Substring(0, playerScoreString.Length - 1);
		gameStateString += "|" + playerScoreString;
		gameStateString += "|" + GetComponent<SecondaryGameController>().GetLastShownMessage();

		PlayerPrefs.SetString(KEY_GAME_STATE, gameStateString);

		// Save wheel state
		if (gameController.wheel != null)
		{
			// The rotation is written only when a wheel object exists; otherwise any rotation
			// saved earlier stays under the key.
			Wheel wheel = gameController.wheel.GetComponent<Wheel>();
			PlayerPrefs.SetFloat(KEY_WHEEL_STATE, wheel.GetWheelRotation());
		}
		
		// Save keyboard state
		List<string> remainingConsonants = keyboardController.GetRemainingConsonants();
		List<string> remainingVowels     = keyboardController.GetRemainingVowels();
		string remainingConsonantsString;
		// An empty list is written as "-" because splitting an empty string on ',' yields one
		// empty entry, which would load as a letter; LoadKeyboardState checks for "-" instead.
		if (remainingConsonants.Count == 0)
		{
			remainingConsonantsString = "-";
		}
		else
		{
			remainingConsonantsString = remainingConsonants[0];
			for (int i = 1; i < remainingConsonants.Count; ++i)
			{
				remainingConsonantsString += "," + remainingConsonants[i];
			}
		}
		string remainingVowelsString;
		if (remainingVowels.Count == 0)
		{
			remainingVowelsString = "-";
		}
		else
		{
			remainingVowelsString = remainingVowels[0];
			for (int i = 1; i < remainingVowels.Count; ++i)
			{
				remainingVowelsString += "," + remainingVowels[i];
			}
		}
		// Stored as consonants and vowels separated by '|'; no consonants and two vowels left give
		// "-|Α,Ε".
		PlayerPrefs.SetString(KEY_KEYBOARD_STATE, remainingConsonantsString + "|" + remainingVowelsString);

		// Save board state
		string[] phrase = boardController.GetPhrase();
		List<GameObject> phraseLetters = boardController.GetPhraseLetters();
		// Words are comma-joined starting from word 0, so the phrase needs at least one word;
		// LoadBoardState hands the split words back to SetPhrase.
		string phraseString = phrase[0];
		for (int i = 1; i < phrase.Length; ++i)
		{
			phraseString += "," + phrase[i];
		}
		string openedLettersString = "";
		for (int i = 0; i < phraseLetters.Count; ++i)
		{
			// A square counts as revealed when its first child is active, and its index in the
			// letter list is recorded; squares 0, 3 and 4 give "0,3,4".
			if (phraseLetters[i].transform.GetChild(0).gameObject.activeSelf)
			{
				openedLettersString += i + ",";
			}
		}
		// With nothing revealed the field stays empty, which LoadBoardState skips; otherwise the
		// trailing comma is cut.
		if (openedLettersString != "")
		{
			openedLettersString = openedLettersString.Substring(0, openedLettersString.Length - 1);
		}
		PlayerPrefs.SetString(KEY_BOARD_STATE, phraseString + "|" + openedLettersString); 

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns false and changes nothing when no game state is saved; otherwise restores everything
	/// except the wheel rotation and returns true.
	/// </summary>
	public bool LoadGameState()
	{
		if (PlayerPrefs.HasKey(KEY_GAME_STATE))
		{
			// Load board before keyboard, because when the board is filled, the game controller checks
			// if any consonants remain in the keyboard (to see if the phrase can be completed).
			LoadBoardState();
			LoadKeyboardState();

			string savedGameStateString = PlayerPrefs.GetString(KEY_GAME_STATE);
			string[] savedGameStateStringSplit = savedGameStateString.Split("|".ToCharArray());

			int gameRound                                        = int.Parse(savedGameStateStringSplit[0]);
			string phraseCategory                                = savedGameStateStringSplit[1];
			int currentPlayerIndex                               = int.Parse(savedGameStateStringSplit[2]);
			// The state is stored as the enum's integer, so renumbering GameController.GameState
			// changes what older saves restore to.
			GameController.GameState lastNonIdleState            = (GameController.GameState)int.Parse(savedGameStateStringSplit[3]);
			int wheelValue                                       = int.Parse(savedGameStateStringSplit[4]);
			string[] playerFreeSpinsStrings                      = savedGameStateStringSplit[5].Split(",".ToCharArray());
			// Sized by PLAYERS; any player without a saved entry keeps 0.
			int[] freeSpins = new int[GameController.PLAYERS];
			for (int i = 0; i < playerFreeSpinsStrings.Length; ++i)
			{
				freeSpins[i] = int.Parse(playerFreeSpinsStrings[i]);
			}
			string[] playerScores                          = savedGameStateStringSplit[6].Split(",".ToCharArray());
			int[,] scores = new int[GameController.PLAYERS, GameController.GAME_ROUNDS]; // [player][round]
			for (int i = 0; i < GameController.PLAYERS; ++i)
			{
				for (int j = 0; j < GameController.GAME_ROUNDS; ++j)
				{
					// This reverses the save's flattening: player 1's round 0 is saved entry
					// GAME_ROUNDS.
					scores[i, j] = int.Parse(playerScores[i * GameController.GAME_ROUNDS + j]);
				}
			}
			string savedMessage                            = savedGameStateStringSplit[7];
			GameController gameController                  = GetComponent<GameController>();
			gameController.Set(gameRound, phraseCategory, currentPlayerIndex, lastNonIdleState, wheelValue, freeSpins, scores, savedMessage);
			return true;
		}
		return false;
	}

	public float LoadWheelState()
	{
		float wheelRotation = PlayerPrefs.GetFloat(KEY_WHEEL_STATE);
		return wheelRotation;
	}
	
	/// <summary>
	/// Removes all four keys and saves at once, so a later LoadGameState returns false.
	/// </summary>
	public static void DeleteGameState()
	{
		PlayerPrefs.DeleteKey(KEY_GAME_STATE);
		PlayerPrefs.DeleteKey(KEY_WHEEL_STATE);
		PlayerPrefs.DeleteKey(KEY_KEYBOARD_STATE);
		PlayerPrefs.DeleteKey(KEY_BOARD_STATE);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reverses the consonants|vowels format, turning "-" into an empty list.
	/// </summary>
	private void LoadKeyboardState()
	{
		string savedKeyboardString = PlayerPrefs.GetString(KEY_KEYBOARD_STATE);
		string[] savedKeyboardStringSplit = savedKeyboardString.Split("|".ToCharArray());
		
		string remainingConsonantsString = 			savedKeyboardStringSplit[0];
		List<string> remainingConsonants = new List<string>();
		if (remainingConsonantsString != "-")
		{
			string[] remainingConsonantsStringSplit = 	remainingConsonantsString.Split(",".ToCharArray());
			foreach (string consonant in remainingConsonantsStringSplit)
			{
				remainingConsonants.Add(consonant);
			}
		}
		
		string remainingVowelsString = 				savedKeyboardStringSplit[1];
		List<string> remainingVowels = new List<string>();
		if (remainingVowelsString != "-")
		{
			string[] remainingVowelsStringSplit = 		remainingVowelsString.Split(",".ToCharArray());
			foreach (string vowel in remainingVowelsStringSplit)
			{
				remainingVowels.Add(vowel);
			}
		}
		keyboardController.Set(remainingConsonants, remainingVowels);
	}

	private void LoadBoardState()
	{
		string savedBoardString = PlayerPrefs.GetString(KEY_BOARD_STATE);
		string[] savedBoardStringSplit = savedBoardString.Split("|".ToCharArray());
		// SetPhrase rebuilds the board from the words before any saved index is applied.
		boardController.SetPhrase(savedBoardStringSplit[0].Split(",".ToCharArray()));
		if (savedBoardStringSplit.Length > 1) // if the board has been filled at least once
		{
			string openedLettersString = savedBoardStringSplit[1];
			List<GameObject> phraseLetters = boardController.GetPhraseLetters();
			if (openedLettersString != "")
			{
				string[] openedLettersStrings = openedLettersString.Split(",".ToCharArray());
				for (int i = openedLettersStrings.Length - 1; i >= 0; --i)
				{
					// Each saved index picks the square at that position in the list SetPhrase
					// just built, so the letters must come out in the same order as when saved.
					boardController.RevealLetter(phraseLetters[int.Parse(openedLettersStrings[i])]);
				}
			}
		}
	}
}
