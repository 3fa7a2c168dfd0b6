/*
 * Drives the player-selection scene through its buttons and name field, each test starting from a
 * fresh data folder through Start or Host.Reset. The helpers read the scene back as plain strings:
 * seat names joined by '|', and each profile row as its name and vertical offset, so one assertion
 * checks both order and layout. Rows are reached by child index under HumanPlayers: child 2 shows
 * won/total games, child 3 opens the edit dialog and child 4 seats the profile. The saved profiles
 * and line-up are checked through PlayersIO as well as on screen.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelectPlayersTests : HostTest {

    /// <summary>
    /// Calling this again on the same folder is a later run that finds the profiles already saved.
    /// </summary>
    private static void Start(string dir) {
        Host.Reset(dir, 1);
        Host.LoadScene("SelectPlayers");
    }

    private static bool Enabled(string name) {
        return Host.Find(name).GetComponent<Button>().interactable;
    }

    // The text without its colour tags; empty for a hidden text.
    private static string Plain(GameObject text) {
        return text == null ? string.Empty : Regex.Replace(text.GetComponent<Text>().text, "<[^>]*>", "");
    }

    /// <summary>
    /// Seats are read in order 1 to 3, so an empty seat is an empty field, e.g. "||Αρχάριος" when
    /// seats 1 and 2 are free.
    /// </summary>
    private static string Seats() {
        return Plain(Host.Find("Seat1NameText")) + "|" + Plain(Host.Find("Seat2NameText")) + "|" + Plain(Host.Find("Seat3NameText"));
    }

    private static Transform Row(int i) {
        return Host.Find("HumanPlayers").transform.GetChild(i);
    }

    private static string[] Rows() {
        Transform rows = Host.Find("HumanPlayers").transform;
        // The offset is cast to int, so rows 80 apart read as 0, -80, -160, and a row that moved
        // up is caught by its new position.
        return Enumerable.Range(0, rows.childCount).Select(i => Plain(Row(i).GetChild(0).gameObject) + " " + (int)Row(i).localPosition.y).ToArray();
    }

    private static bool RowAddEnabled(int i) {
        // Child 4 seats the row's profile; it is disabled while that profile already sits.
        return Row(i).GetChild(4).GetComponent<Button>().interactable;
    }

    private static void Type(string name) {
        InputField field = Host.Find("PlayerNameField").GetComponent<InputField>();
        field.text = name;
        // Setting the text does not raise onEndEdit, so the listener is invoked by hand, as a
        // finished edit would.
        field.onEndEdit.Invoke(name);
    }

    private static void AssertHelpPage(int page, params string[] lines) {
        Assert.Equal(page + " / 3", Host.Find("HelpPageNumberText").GetComponent<Text>().text);
        for (int i = 1; i <= 3; i++) {
            Assert.Equal(i == page, Open("HelpPage" + i));
        }
        // Host.Lines must match exactly and is then cleared, so each call checks only the sounds
        // and logs since the previous call; no lines means the click did nothing audible.
        Assert.Equal(lines, Host.Lines);
        Host.Lines.Clear();
    }

    [Fact]
    public void FirstRunMakesProfilesAndLineUpAndShowsHelp() {
        string dir = NewDataDir();
        Start(dir);
        Assert.Equal(new[] { "Παίκτης 1", "Παίκτης 2", "Παίκτης 3" }, PlayersIO.LoadPlayerIds().Select(id => PlayersIO.LoadPlayer(id).GetPlayerName()));
        Assert.Equal("Παίκτης 1|Μέτριος|Αρχάριος", Seats());
        // Computer seats have no profile, so the saved line-up holds NULL_ID for them.
        Assert.Equal(new[] { 1, Player.NULL_ID, Player.NULL_ID }, PlayersIO.LoadCurrentPlayers().Select(p => p.GetId()));
        Assert.Equal(new[] { "Παίκτης 1 0", "Παίκτης 2 -80", "Παίκτης 3 -160" }, Rows());
        Assert.True(Enabled("StartButton"));

        AssertHelpPage(1, "[sound] music", "[log] New players created...", "[sound] buttonClick", "[sound] help1");
        Host.Click("HelpNextButton");
        AssertHelpPage(2, "[sound] buttonClick", "[sound] help2");
        Host.Click("HelpNextButton");
        AssertHelpPage(3, "[sound] buttonClick", "[sound] help3");
        Host.Click("HelpNextButton");
        // Next on the last page stays on page 3 and plays no click.
        AssertHelpPage(3);
        Host.Click("HelpPreviousButton");
        AssertHelpPage(2, "[sound] buttonClick", "[sound] help2");
        Host.Click("HelpCloseButton");
        Assert.False(Open("HelpDialog"));
        Assert.Empty(Host.Errors);

        // Later runs keep the profiles and show no help; its button opens it at page 1.
        Start(dir);
        Assert.Equal(3, PlayersIO.LoadPlayerIds().Length);
        Assert.False(Open("HelpDialog"));
        // The frame lets the scene's start-up output arrive before the clear, so only the help
        // button's sounds are checked.
        Host.Frame();
        Host.Lines.Clear();
        Host.Click("HelpPagesButton");
        AssertHelpPage(1, "[sound] buttonClick", "[sound] help1");
    }

    [Fact]
    public void SeatsFillTheLowestFreeSeatAndTheLineUpIsKept() {
        Start(NewDataDir());
        Host.Click("HelpCloseButton");
        // Row 0's profile is seated, so its add button stays off until seat 1 is emptied.
        Assert.False(RowAddEnabled(0));
        Host.Click("Seat2RemoveButton");
        Host.Click("Seat1RemoveButton");
        Assert.Equal("||Αρχάριος", Seats());
        Assert.False(Open("Seat1RemoveButton"));
        Assert.False(Enabled("StartButton"));
        Assert.True(RowAddEnabled(0));

        // Back home and again: the empty seats are kept and Start stays disabled.
        Host.Click("BackButton");
        // The scene change lands on the next frame, so the check waits one.
        Host.Frame();
        Assert.Equal("HomeScreen", Host.Scene);
        Host.Click("PlayButton");
        Host.Frame();
        Assert.Equal("||Αρχάριος", Seats());
        Assert.False(Enabled("StartButton"));
        Assert.True(RowAddEnabled(0));

        // Row 1's profile takes the lowest free seat, seat 1, and the computer button then takes
        // seat 2; Start is enabled only once all three seats are filled.
        Host.Click(Row(1).GetChild(4).gameObject);
        Assert.False(RowAddEnabled(1));
        Assert.False(Enabled("StartButton"));
        Host.Click("AIPlayer3Button");
        Assert.Equal("Παίκτης 2|Δυνατός|Αρχάριος", Seats());
        Assert.True(Enabled("StartButton"));

        // A fourth player finds the seats full.
        Host.Click(Row(0).GetChild(4).gameObject);
        // With every seat taken, adding opens a dialog and no seat changes.
        Assert.True(Open("SeatsFullDialog"));
        Host.Click("SeatsFullCloseButton");
        Assert.Equal("Παίκτης 2|Δυνατός|Αρχάριος", Seats());

        Host.Click("BackButton");
        Host.Frame();
        Host.Click("PlayButton");
        Host.Frame();
        Assert.Equal("Παίκτης 2|Δυνατός|Αρχάριος", Seats());
        Assert.True(Enabled("StartButton"));
        Assert.True(RowAddEnabled(0));
        Assert.False(RowAddEnabled(1));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProfilesAreCreatedEditedAndDeleted() {
        Start(NewDataDir());
        Host.Click("HelpCloseButton");
        Host.Click("NewPlayerButton");
        Assert.False(Open("DeletePlayerButton"));
        Assert.False(Enabled("EditPlayerOkButton"));
        Type("   ");
        Assert.False(Enabled("EditPlayerOkButton"));
        // The name is trimmed, as the row below reads "Άννα"; a name of only spaces keeps OK
        // disabled.
        Type(" Άννα ");
        Assert.True(Enabled("EditPlayerOkButton"));
        Host.Click("EditPlayerOkButton");
        Assert.False(Open("EditPlayerDialog"));
        Assert.Equal(new[] { "Παίκτης 1 0", "Παίκτης 2 -80", "Παίκτης 3 -160", "Άννα -240" }, Rows());

        // Editing the seated profile changes its row and its seat; a blank name is refused here too.
        Host.Click(Row(0).GetChild(3).gameObject);
        Assert.Equal("Παίκτης 1", Host.Find("PlayerNameField").GetComponent<InputField>().text);
        Type(" ");
        Assert.False(Enabled("EditPlayerOkButton"));
        Type("Νίκος");
        Host.Find("PlayerColorDropdown").GetComponent<Dropdown>().value = 2;
        Host.Click("EditPlayerOkButton");
        Assert.Equal("Νίκος 0", Rows()[0]);
        Assert.Equal("Νίκος|Μέτριος|Αρχάριος", Seats());
        string green = "<color=#" + UtilsColor.RGBToHex(Color.green) + ">Νίκος</color>";
        Assert.Equal(green, Row(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(green, Host.Find("Seat1NameText").GetComponent<Text>().text);

        // Delete asks first; then the row goes, the rows below move up and the seat is freed.
        Host.Click(Row(0).GetChild(3).gameObject);
        Host.Click("DeletePlayerButton");
        Host.Click("DeleteNoButton");
        Assert.False(Open("DeletePlayerConfirmDialog"));
        Assert.Equal(4, Rows().Length);
        Host.Click("DeletePlayerButton");
        Host.Click("DeleteYesButton");
        // The rows are read one frame later, when the deleted row is gone and the rest have moved
        // up.
        Host.Frame();
        Assert.False(Open("EditPlayerDialog"));
        Assert.Equal(new[] { "Παίκτης 2 0", "Παίκτης 3 -80", "Άννα -160" }, Rows());
        Assert.Equal("|Μέτριος|Αρχάριος", Seats());
        Assert.False(Enabled("StartButton"));
        // Ids are not renumbered after a delete: the remaining profiles keep 2, 3 and 4.
        Assert.Equal(new[] { 2, 3, 4 }, PlayersIO.LoadPlayerIds());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AtMostEightProfilesAndRowsShowWonOfTotal() {
        Host.Reset(NewDataDir(), 1);
        for (int i = 0; i < 5; i++) {
            // Saved before the scene loads, these five come first in the rows and the scene's
            // three default profiles follow, making eight; e.g. Π3 shows 3/5.
            PlayersIO.SavePlayer(new Player(Player.NULL_ID, "Π" + i, Player.HUMAN, 0, i, 5));
        }
        Host.LoadScene("SelectPlayers");
        Host.Click("HelpCloseButton");
        Assert.Equal("3/5", Plain(Row(3).GetChild(2).gameObject));
        // Row 5 is a default profile with no games.
        Assert.Equal("0/0", Plain(Row(5).GetChild(2).gameObject));
        Assert.False(Enabled("NewPlayerButton"));

        // Deleting the eighth row enables New; the new profile takes row 7 at 7 × -80 = -560, and
        // at eight New is disabled again.
        Host.Click(Row(7).GetChild(3).gameObject);
        Host.Click("DeletePlayerButton");
        Host.Click("DeleteYesButton");
        Host.Frame();
        Assert.True(Enabled("NewPlayerButton"));
        Host.Click("NewPlayerButton");
        Type("Ζωή");
        Host.Click("EditPlayerOkButton");
        Assert.Equal("Ζωή -560", Rows()[7]);
        Assert.False(Enabled("NewPlayerButton"));
        Assert.Empty(Host.Errors);
    }
}
