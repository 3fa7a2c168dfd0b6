/*
 * Checks that PlayersIO profiles and the current line-up survive Host.Reset on the same data
 * folder, which makes each later load read what was stored. The first test covers id assignment,
 * deletion and re-saving; the second covers empty seats, an unsaved player and a decimal-comma
 * locale.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class PlayersIOTests : HostTest {

    /// <summary>
    /// Packs id, name, strength, color index, wins and total games into a value tuple, so one
    /// Assert.Equal compares all six by value.
    /// </summary>
    private static object Fields(Player player) {
        return (player.GetId(), player.GetPlayerName(), player.GetPlayerStrength(), player.GetColorIndex(),
            player.GetGamesWon(), player.GetTotalGames());
    }

    [Fact]
    public void ProfilesGetNewIdsAndRoundTrip() {
        string dir = NewDataDir();
        Host.Reset(dir, 1);
        Player anna = new Player(Player.NULL_ID, "ΑΝΝΑ", Player.HUMAN, 2, 3, 5);
        Player nikos = new Player(Player.NULL_ID, "ΝΙΚΟΣ", Player.HUMAN, 0, 0, 1);
        PlayersIO.SavePlayer(anna);
        PlayersIO.SavePlayer(nikos);
        // Ids are given in save order, starting at 1.
        Assert.Equal(new[] { 1, 2 }, PlayersIO.LoadPlayerIds());

        // A deleted id is not given again; saving a stored player keeps its id.
        PlayersIO.DeletePlayer(1);
        // This save gets id 3, not the freed id 1.
        PlayersIO.SavePlayer(new Player(Player.NULL_ID, "ΕΛΕΝΗ", Player.HUMAN, 4, 0, 0));
        nikos.SetGamesWon(1);
        // Nikos already holds id 2 from the earlier save, so this save updates that profile.
        PlayersIO.SavePlayer(nikos);

        Host.Reset(dir, 1);
        Assert.Equal(new[] { 2, 3 }, PlayersIO.LoadPlayerIds());
        Assert.Equal((2, "ΝΙΚΟΣ", Player.HUMAN, 0, 1, 1), Fields(PlayersIO.LoadPlayer(2)));
        Assert.Equal((3, "ΕΛΕΝΗ", Player.HUMAN, 4, 0, 0), Fields(PlayersIO.LoadPlayer(3)));
        // After the reload, no stored key remains for the deleted profile 1.
        Assert.False(PlayerPrefs.HasKey("PLAYER1"));

        PlayersIO.DeletePlayer(2);
        PlayersIO.DeletePlayer(3);
        Assert.Empty(PlayersIO.LoadPlayerIds());
    }

    [Fact]
    public void LineUpKeepsIdsEmptySeatAndUnsavedPlayer() {
        string dir = NewDataDir();
        Host.Reset(dir, 1);
        // No line-up saved yet: three empty seats.
        Assert.Equal(new Player[3], PlayersIO.LoadCurrentPlayers());
        Player anna = new Player(Player.NULL_ID, "ΑΝΝΑ", Player.HUMAN, 2, 3, 5);
        PlayersIO.SavePlayer(anna);
        // A locale with a decimal comma, as Greek has, writes and reads the same line-up.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under el-GR, 0.5 formats as "0,5", so the strength 0.5f must read back unchanged.
        CultureInfo.CurrentCulture = new CultureInfo("el-GR");
        Player[] players;
        try {
            PlayersIO.SaveCurrentPlayers(new Player[] { null, anna, new Player(Player.NULL_ID, "ΡΟΜΠΟΤ", 0.5f, 6, 7, 8) });
            Host.Reset(dir, 1);
            players = PlayersIO.LoadCurrentPlayers();
        } finally {
            // Restores the culture so that later tests run under the original locale.
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(3, players.Length);
        Assert.Null(players[0]);
        Assert.Equal((1, "ΑΝΝΑ", Player.HUMAN, 2, 3, 5), Fields(players[1]));
        // The unsaved player is kept inline and comes back with no games.
        Assert.Equal((Player.NULL_ID, "ΡΟΜΠΟΤ", 0.5f, 6, 0, 0), Fields(players[2]));
    }
}
