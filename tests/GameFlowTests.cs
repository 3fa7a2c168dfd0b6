/*
 * Plays MainGame through the host with three saved players, each human or a computer of a given
 * strength, and checks the game's flow. The facts cover computer players finishing every round
 * with the ad schedule, consonant picks by strength, leaving for home and continuing with the turn
 * restored, the abandon dialog's cancel and discard choices, sharing a finished game, and the
 * interstitial when the scores dialog is left. LoadGame saves the line-up and loads the scene, and
 * WaitFor waits for a game state together with the keyboard state that goes with it. Snapshot
 * joins a turn's visible state into one string, so a restored game can be compared with the one
 * that was left.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : HostTest {

    // Player.HUMAN or a computer player's strength for each seat.
    private static GameController LoadGame(string dataDir, int seed, float strength1, float strength2, float strength3) {
        Host.Reset(dataDir, seed);
        PlayersIO.SaveCurrentPlayers(new Player[] { new Player(Player.NULL_ID, "ΑΝΝΑ", strength1, 1, 0, 0),
            new Player(Player.NULL_ID, "ΝΙΚΟΣ", strength2, 3, 0, 0), new Player(Player.NULL_ID, "ΕΛΕΝΗ", strength3, 5, 0, 0) });
        // Players are saved before MainGame loads, so the scene starts with this line-up.
        Host.LoadScene("MainGame");
        Host.Frame();
        return Object.FindObjectOfType<GameController>();
    }

    private static bool WaitFor(GameController game, GameController.GameState state) {
        // The keyboard must be disabled while waiting for a spin and enabled in any other state
        // waited for, so WAIT_FOR_CONSONANT also needs an enabled keyboard.
        return Host.RunUntil(() => game.GetLastNonIdleState() == state && game.keyboard.GetComponent<KeyboardController>().IsEnabled() == (state != GameController.GameState.WAIT_FOR_SPIN), 30);
    }

    private static int Count(string line) {
        return Host.Lines.Count(printed => printed == line);
    }

    private static string PlayText() {
        // The label on the play button's first child, which the tests expect to be ΠΑΙΞΕ with no
        // saved game and ΣΥΝΕΧΕΙΑ with one.
        return Host.Find("PlayButton").transform.GetChild(0).GetComponent<Text>().text;
    }

    [Fact]
    public void ComputerPlayersPlayAWholeGame() {
        LoadGame(NewDataDir(), 3, 25, 50, 100);
        // The banner is shown once when the game loads.
        Assert.Equal(1, Count("[ad] banner shown"));

        // An interstitial ad shows after round 2 only.
        int[] interstitials = new int[GameController.GAME_ROUNDS];
        for (int round = 0; round < GameController.GAME_ROUNDS; round++) {
            // Computer players finish each round on their own, and 500 is the limit given for one
            // round.
            Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 500));
            interstitials[round] = Count("[ad] interstitial shown");
            Host.Click("NextRoundButton");
        }
        Assert.Equal(new[] { 0, 1, 1, 1 }, interstitials);
        // After the last round the scores dialog offers Play again and Home, and the saved game is
        // gone.
        Assert.NotNull(Host.Find("PlayAgainButton"));
        Assert.NotNull(Host.Find("ScoresHomeButton"));
        Assert.False(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));
        Assert.Empty(Host.Errors);
    }

    // Every player of the line-up has the strength; the first consonants the computer picks.
    private static string ConsonantPicks(string dataDir, int seed, float strength) {
        GameController game = LoadGame(dataDir, seed, strength, strength, strength);
        KeyboardController keyboard = game.keyboard.GetComponent<KeyboardController>();
        string picks = string.Empty;
        string remaining = KeyboardController.CONSONANTS;
        while (picks.Length < 3) {
            // Waits until fewer consonants are offered than were remaining, then records the first
            // consonant, in keyboard order, that is no longer offered.
            Assert.True(Host.RunUntil(() => keyboard.GetRemainingConsonants().Count < remaining.Length, 100));
            picks += remaining.First(consonant => !keyboard.GetRemainingConsonants().Contains(consonant + ""));
            remaining = string.Concat(keyboard.GetRemainingConsonants());
        }
        return picks;
    }

    [Fact]
    public void WeakPlayerPicksAtRandomStrongTheMostFrequentLetter() {
        // With seed 1 and every player strong, the first three picks are Σ, Τ and Ν.
        Assert.Equal("ΣΤΝ", ConsonantPicks(NewDataDir(), 1, 100));
        string weak = ConsonantPicks(NewDataDir(), 1, 25);
        // Weak players pick differently from strong ones on the same seed, and differently again
        // on seed 2.
        Assert.NotEqual("ΣΤΝ", weak);
        Assert.NotEqual(weak, ConsonantPicks(NewDataDir(), 2, 25));
        Assert.Empty(Host.Errors);
    }

    private static string Snapshot(GameController game) {
        // The fields are the shown board, the consonants and vowels left, each player's
        // GetPlayerScore(i, 0), the free spins and their text, the current player, the wheel
        // value, the wheel rotation rounded to a whole number, and the message.
        KeyboardController keyboard = game.keyboard.GetComponent<KeyboardController>();
        return string.Join("|", FinalRoundTests.Shown(game, "_"), string.Concat(keyboard.GetRemainingConsonants()), string.Concat(keyboard.GetRemainingVowels()),
            string.Join(",", Enumerable.Range(0, GameController.PLAYERS).Select(i => game.GetPlayerScore(i, 0))), string.Join(",", game.GetFreeSpins()),
            game.freeSpinsText.text, game.GetCurrentPlayerIndex(), game.GetCurrentWheelValue(), Mathf.RoundToInt(game.wheel.GetComponent<Wheel>().GetWheelRotation()),
            game.GetComponent<SecondaryGameController>().messageText.GetComponent<Text>().text);
    }

    private static string HiddenConsonant(GameController game) {
        // The first square in board order whose letter is hidden and which is not a vowel; First
        // throws if there is none.
        return game.boardController.GetPhraseLetters().Select(square => square.GetComponent<LetterSquare>())
            .First(square => !square.transform.GetChild(0).gameObject.activeSelf && !square.IsVowel()).GetValue();
    }

    [Fact]
    public void LeavingKeepsTheGameAndContinueRestoresIt() {
        GameController game = LoadGame(NewDataDir(), 4, Player.HUMAN, Player.HUMAN, Player.HUMAN);
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_SPIN));
        // The spin value goes straight to the wheel's listener, so no spin is animated and the
        // value is exact.
        game.wheel.GetComponent<Wheel>().GetSpinValueListener().SpinValueReceived(Wheel.FREE_SPIN_VALUE);
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_CONSONANT));
        // A consonant hidden on the board is a right guess, so the same player spins again, which
        // the one free spin checked below shows.
        FinalRoundTests.Press(HiddenConsonant(game));
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_SPIN));
        game.wheel.GetComponent<Wheel>().GetSpinValueListener().SpinValueReceived(250);
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_CONSONANT));
        Assert.Equal(1, game.GetCurrentPlayerFreeSpins());
        string saved = Snapshot(game);
        // The message is the snapshot's last field and shows the wheel value.
        Assert.EndsWith("|250 €!", saved);

        // Home, keep the game: the home screen offers Continue, which restores the turn.
        Host.Click("HomeButton");
        // The abandon dialog stops time while it is open.
        Assert.Equal(0, Time.timeScale);
        // The Yes choice keeps the saved game, so the home screen shows the continue label and
        // time runs again.
        Host.Click("AbandonGameYesButton");
        Host.Frame();
        Assert.Equal("ΣΥΝΕΧΕΙΑ", PlayText());
        Assert.Equal(1, Time.timeScale);
        Host.Click("PlayButton");
        Host.Frame();
        game = Object.FindObjectOfType<GameController>();
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_CONSONANT));
        // Every field of the snapshot, the wheel value and rotation included, matches the game
        // that was left.
        Assert.Equal(saved, Snapshot(game));

        // Play goes on: the consonant scores the restored wheel value.
        string consonant = HiddenConsonant(game);
        // The expected score adds 250 for each square with the consonant, so two such squares add
        // 500.
        int score = game.GetCurrentPlayerScore() + 250 * game.boardController.GetPhraseLetters().Count(square => square.GetComponent<LetterSquare>().GetValue() == consonant);
        FinalRoundTests.Press(consonant);
        Assert.True(Host.RunUntil(() => game.GetCurrentPlayerScore() == score, 10));
        Assert.Equal(1, Count("[ad] banner hidden"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AbandonDialogCancelsOrDiscards() {
        GameController game = LoadGame(NewDataDir(), 2, Player.HUMAN, Player.HUMAN, Player.HUMAN);
        Host.Run(1);
        Host.Click("HomeButton");
        Assert.NotNull(Host.Find("AbandonGameDialog"));
        float time = Time.time;
        // While the dialog is open, running on leaves Time.time unchanged.
        Host.Run(1);
        Assert.Equal(time, Time.time);
        // Cancel closes the dialog, restores time and leaves the saved game in place.
        Host.Click("AbandonGameCancelButton");
        Assert.Null(Host.Find("AbandonGameDialog"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(WaitFor(game, GameController.GameState.WAIT_FOR_SPIN));
        Assert.True(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));

        Host.Click("HomeButton");
        // The No choice discards the saved game, so home shows the plain play label.
        Host.Click("AbandonGameNoButton");
        Host.Frame();
        Assert.Equal("ΠΑΙΞΕ", PlayText());
        Assert.False(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShareLogsInThenPostsTheResult() {
        // Logging out first makes Share log in before it can post.
        UtilsFB.LogOut();
        FinalRoundTests.LoadFinishedGame(NewDataDir(), 1, FinalRoundTests.HUMAN_WON);
        Host.Click("ShareButton");
        // Login happens on the first frame after the click, and the post only on the next.
        Host.Frame();
        Assert.Contains("[facebook] logged in as standin-user", Host.Lines);
        Assert.DoesNotContain(Host.Lines, line => line.StartsWith("[facebook] share:"));
        Host.Frame();
        Assert.Contains("[facebook] share: Ο παίκτης ΑΝΝΑ νίκησε τους παίκτες ΡΟΜΠΟΤ και ΑΤΛΑΣ! https://example.com/store/android", Host.Lines);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LeavingTheScoresDialogShowsAnInterstitial() {
        foreach (string button in new[] { "ScoresHomeButton", "PlayAgainButton" }) {
            // These scores total 300, 0 and 50, so the first player, a computer, wins the game.
            FinalRoundTests.LoadFinishedGame(NewDataDir(), 1, "300,0,0,0,0,0,0,0,0,50,0,0");
            Host.Click(button);
            Host.Frame();
            // The first [ad] line is the banner from loading, so the next three are the
            // interstitial, its close and the banner being hidden.
            Assert.Equal(new[] { "[ad] interstitial shown", "[ad] interstitial closed", "[ad] banner hidden" },
                Host.Lines.Where(line => line.StartsWith("[ad]")).Skip(1).Take(3));
            Assert.Equal(button == "ScoresHomeButton" ? "HomeScreen" : "MainGame", Host.Scene);
            Host.Frame();
            // Going home adds no banner, while Play again reloads MainGame and shows a second one.
            Assert.Equal(button == "ScoresHomeButton" ? 1 : 2, Count("[ad] banner shown"));
        }
        Assert.Empty(Host.Errors);
    }
}
