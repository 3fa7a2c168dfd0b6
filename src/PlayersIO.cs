/*
 * Persists players in PlayerPrefs as pipe-separated strings: each saved player under a
 * PLAYER-plus-id key, all saved ids under one key, and the current seat line-up under another.
 * SavePlayer assigns ids from a stored counter and appends them to the id list, DeletePlayer
 * removes from both, and LoadCurrentPlayers rebuilds seats by reloading saved players by id or
 * rebuilding unsaved ones inline. Every write ends with PlayerPrefs.Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PlayersIO {

	public static readonly string KEY_NEXT_PLAYER_ID = "KEY_NEXT_PLAYER_ID";
	public static readonly string KEY_CURRENT_PLAYERS = "KEY_CURRENT_PLAYERS";
	private static readonly string KEY_ALL_PLAYER_IDS = "KEY_ALL_PLAYER_IDS";

	public static void SavePlayer(Player player) {
		
		// This is a new player
		if (player.GetId() == Player.NULL_ID) {
			// Ids start at 1 and this counter only grows, so a deleted id is not handed out again;
			// the first new player gets 1 and the counter becomes 2.
			int newId = PlayerPrefs.GetInt(KEY_NEXT_PLAYER_ID, 1);
			player.SetId(newId);

			// Store the id in all player ids list
			int[] playerIds = LoadPlayerIds();
			int[] newPlayerIds = new int[playerIds.Length+1];
			playerIds.CopyTo(newPlayerIds, 0);
			newPlayerIds[newPlayerIds.Length - 1] = newId;
			PlayerPrefs.SetInt(KEY_NEXT_PLAYER_ID, newId+1);
			SavePlayerIds(newPlayerIds);
		}

		// Record layout is name|strength|colorIndex|gamesWon|totalGames, with the strength written
		// in the current culture's format; LoadPlayer splits it back in this order.
		PlayerPrefs.SetString("PLAYER" + player.GetId(), player.GetPlayerName() + "|" + player.GetPlayerStrength()
			+ "|" + player.GetColorIndex() + "|" + player.GetGamesWon() + "|" + player.GetTotalGames());
		PlayerPrefs.Save();
	}

	public static Player LoadPlayer(int id) {
		string playerString = PlayerPrefs.GetString("PLAYER" + id);
		string[] dividedPlayerString = playerString.Split ("|".ToCharArray ());
		// Single.Parse here uses the current culture, matching how SavePlayer wrote the value.
		Player returnPlayer = new Player (id, dividedPlayerString [0], Single.Parse (dividedPlayerString [1]),
			Int32.Parse (dividedPlayerString [2]), Int32.Parse (dividedPlayerString [3]),
			Int32.Parse (dividedPlayerString [4]));
		return returnPlayer;
	}

	public static void DeletePlayer(int id) {

		if (id == Player.NULL_ID) {
			return;
		}

		int[] playerIds = LoadPlayerIds();
		// The new array is one shorter, so id is expected to appear exactly once in the stored
		// list.
		int[] newPlayerIds = new int[playerIds.Length-1];

		int i = 0, j = 0;
		for (;i < playerIds.Length;i++) {
			if (playerIds[i] != id) {
				newPlayerIds[j++] = playerIds[i];
			}
		}

		PlayerPrefs.DeleteKey("PLAYER" + id);
		SavePlayerIds(newPlayerIds);
	}

	public static void SavePlayerIds(int[] playerIds) {
		string playerIdsString = string.Empty;
		// Ids are joined with '|', so {1,4,7} becomes 1|4|7; an empty array stores an empty
		// string, which LoadPlayerIds reads back as no ids.
		if (playerIds.Length != 0) {
			for (int i = 0;i < playerIds.Length-1;i++) {
				playerIdsString += playerIds[i] + "|";
			}
			playerIdsString += playerIds[playerIds.Length-1];
		}
		PlayerPrefs.SetString(KEY_ALL_PLAYER_IDS, playerIdsString);
		PlayerPrefs.Save();
	}

	public static int[] LoadPlayerIds() {

		if (PlayerPrefs.HasKey(KEY_ALL_PLAYER_IDS)) {
			string playerIdsString = PlayerPrefs.GetString(KEY_ALL_PLAYER_IDS);
			if (playerIdsString == string.Empty) {
				return new int[0];
			}
			string[] playerIdsStringArray  = playerIdsString.Split("|".ToCharArray ());
			int[] returnPlayerIds = new int[playerIdsStringArray.Length];
			for (int i = returnPlayerIds.Length - 1; i >= 0;i--) {
				returnPlayerIds[i] = Int32.Parse(playerIdsStringArray[i]);
			}
		
			return returnPlayerIds;
		} else {
			return new int[0];
		}
	}

	public static void SaveCurrentPlayers(Player[] currentPlayers) {
		string playerIdsString = string.Empty;
		for (int i = 0;i < currentPlayers.Length;i++) {
			Player currentPlayer = currentPlayers[i];
			string playerString;
			// Each seat becomes one token: an empty seat is -1, a saved player its id, an unsaved
			// player name,strength,colorIndex with invariant-culture strength. Saved id 3, an
			// empty seat and unsaved Bot at 0.5 with colour 2 give 3|-1|Bot,0.5,2.
			if (currentPlayer == null) {
				playerString = Player.NULL_ID + string.Empty;
			} else if (currentPlayer.GetId() == Player.NULL_ID) {
				playerString = currentPlayer.GetPlayerName() + "," + currentPlayer.GetPlayerStrength().ToString(CultureInfo.InvariantCulture) + "," + currentPlayer.GetColorIndex();
			} else {
				playerString = currentPlayer.GetId() + string.Empty;
			}
			if (i != currentPlayers.Length-1) {
 				playerIdsString += playerString + "|";
			} else {
				playerIdsString += playerString;
			}
		}
		PlayerPrefs.SetString(KEY_CURRENT_PLAYERS, playerIdsString);
		PlayerPrefs.Save();
	}

	public static Player[] LoadCurrentPlayers() {
		string currentPlayersString = PlayerPrefs.GetString(KEY_CURRENT_PLAYERS);
		// No line-up was ever saved: every seat is empty.
		if (currentPlayersString == string.Empty) {
			return new Player[GameController.PLAYERS];
		}
		string[] currentPlayersStringArray = currentPlayersString.Split("|".ToCharArray ());
		// The result is as long as the saved line-up, not necessarily GameController.PLAYERS.
		Player[] currentPlayers = new Player[currentPlayersStringArray.Length];
		
		for (int i = 0; i < currentPlayersStringArray.Length;i++) {
			string playerString = currentPlayersStringArray[i];
			int id;
			// Integer tokens are ids, -1 meaning an empty seat; anything else is an inline unsaved
			// player, rebuilt with NULL_ID and zero win counts.
			if (Int32.TryParse(playerString, out id)) {
				currentPlayers[i] = id == Player.NULL_ID ? null : LoadPlayer(id);
			} else {
				string[] dividedPlayerString = playerString.Split(",".ToCharArray());
				currentPlayers[i] = new Player(Player.NULL_ID, dividedPlayerString[0], Single.Parse(dividedPlayerString[1], CultureInfo.InvariantCulture), 
					Int32.Parse(dividedPlayerString[2]), 0, 0);
			}
		}
		
		return currentPlayers;
	}
}
