/*
 * Holds one player's id, name, strength, colour choice and win record in memory; PlayersIO
 * persists and restores it, and GetColor maps the stored index onto a fixed palette.
 */
using UnityEngine;

public class Player {

	/// <summary>
	/// Marks a player not yet saved by PlayersIO; saving assigns a real id.
	/// </summary>
	public static readonly int NULL_ID = -1;

	/// <summary>
	/// Sentinel strength meaning a human player; IsHuman compares exactly against it.
	/// </summary>
	public static readonly float HUMAN = -1;
	
	public static readonly Color[] AVAILABLE_COLORS = {
		Color.red, Color.cyan, Color.green, 
		Color.magenta, Color.yellow, Color.blue, Color.white
	};
	
	private int id;
	private string playerName;
	private float playerStrength;
	private int colorIndex;
	private int gamesWon;
	private int totalGames;

	public Player(int id, string playerName, float playerStrength, int colorIndex, int gamesWon, int totalGames) {
		this.id = id;
		this.playerName = playerName;
		this.playerStrength = playerStrength;
		this.colorIndex = colorIndex;
		this.gamesWon = gamesWon;
		this.totalGames = totalGames;
	}

	public void SetId(int id) {
		this.id = id;
	}

	public int GetId() {
		return id;
	}

	public void SetPlayerName(string name) {
		this.playerName = name;
	}
	
	public string GetPlayerName() {
		return playerName;
	}

	public bool IsHuman() {
		return playerStrength == Player.HUMAN;
	}

	public float GetPlayerStrength() {
		return playerStrength;
	}

	public int GetColorIndex(){
		return colorIndex;
	}

	public void SetColor(int colorIndex) {
		this.colorIndex = colorIndex;
	}

    public Color GetColor() {
		// Valid indexes are 0 to 6; anything else throws IndexOutOfRangeException.
		return AVAILABLE_COLORS[colorIndex];
	}

	public void SetGamesWon(int gamesWon) {
		this.gamesWon = gamesWon;
	}

	public int GetGamesWon() {
		return gamesWon;
	}

	public void SetTotalGames(int totalGames) {
		this.totalGames = totalGames;
	}

	public int GetTotalGames() {
		return totalGames;
	}

	public static string GetPlayerNameRichText(Player player) {
		Color playerColor = player.GetColor();
		// Wraps the name in a Unity rich-text color tag, with the hex digits coming from
		// UtilsColor.RGBToHex.
		return "<color=#" + UtilsColor.RGBToHex(playerColor) + ">" + player.GetPlayerName() + "</color>";
	}
}
