using System.Collections.Generic;
using System.Linq;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main game's rounds (J8 to J15) and the settings pause in the game, played through the
/// scene's buttons, keys and wheel. Values the wheel gives only by chance are landed through the
/// wheel's own listener.
/// </summary>
public class MainGameTests : HostTest {
    private static readonly string[] NAMES = { "ΑΝΝΑ", "ΝΙΚΟΣ", "ΕΛΕΝΗ" };
    private const GameController.GameState SPIN = GameController.GameState.WAIT_FOR_SPIN;

    // The line-up's humans are saved profiles; returns at the first player's spin.
    private static GameController StartGame(string dir, int seed, int firstPlayer, params float[] strengths) {
        Host.Reset(dir, seed);
        if (strengths.Length == 0) {
            strengths = new[] { Player.HUMAN, Player.HUMAN, Player.HUMAN };
        }
        Player[] players = strengths.Select((strength, i) => new Player(Player.NULL_ID, NAMES[i], strength, i, 0, 0)).ToArray();
        foreach (Player player in players.Where(player => player.IsHuman())) {
            PlayersIO.SavePlayer(player);
        }
        PlayersIO.SaveCurrentPlayers(players);
        Host.LoadScene("MainGame");
        GameController game = Object.FindObjectOfType<GameController>();
        AwaitTurn(game, firstPlayer, SPIN);
        return game;
    }

    // The player may act in that state: the spell button is enabled or the keyboard is in.
    private static void AwaitTurn(GameController game, int player, GameController.GameState state) {
        KeyboardController keyboard = game.keyboard.GetComponent<KeyboardController>();
        Assert.True(Host.RunUntil(() => game.GetCurrentPlayerIndex() == player && game.GetLastNonIdleState() == state
            && (game.spellPhraseButton.GetComponent<Button>().interactable || keyboard.IsEnabled()), 30), "player " + player + " in " + state);
    }

    // What the wheel does when it stops: the game goes idle, then hears the value.
    private static void Land(GameController game, int value) {
        game.SetGameState(GameController.GameState.IDLE);
        game.wheel.GetComponent<Wheel>().GetSpinValueListener().SpinValueReceived(value);
    }

    private static KeyboardButton FindKey(string value) {
        return Object.FindObjectsOfType<KeyboardButton>().First(key => key.GetValue() == value);
    }

    // Presses the keys in turn once the keyboard has slid in.
    private static void Type(string values) {
        KeyboardController keyboard = Object.FindObjectOfType<KeyboardController>();
        foreach (char value in values) {
            KeyboardButton key = FindKey(value + "");
            Assert.True(Host.RunUntil(() => keyboard.IsEnabled() && key.IsEnabled(), 3), "key " + value);
            Host.Click(key.gameObject);
        }
    }

    private static void Pick(GameController game, int value, string consonant) {
        Land(game, value);
        Type(consonant);
    }

    private static void AwaitMessage(GameController game, string message) {
        Text text = game.GetComponent<SecondaryGameController>().messageText.GetComponent<Text>();
        Assert.True(Host.RunUntil(() => text.text == message, 20), message + " / " + text.text);
    }

    // The board in reading order: each letter shown, '_' for a hidden one.
    private static string Board(GameController game) {
        return string.Concat(game.boardController.GetPhraseLetters().Select(square => square.transform.GetChild(0).gameObject.activeSelf
            ? square.transform.GetChild(0).GetComponent<TextMesh>().text : "_"));
    }

    private static string Scores() {
        return string.Join(" ", Enumerable.Range(1, 3).Select(i => Host.Find("Player" + i + "ScoreText").GetComponent<Text>().text));
    }

    // J8: the least-used phrase on the board rows, its category and a starting player.
    [Fact]
    public void StartOpensAGameOnTheLeastUsedPhrase() {
        Host.Reset(NewDataDir(), 3);
        // Every phrase but id 14 has been played once.
        SimpleSQLManager usage = new GameObject().AddComponent<SimpleSQLManager>();
        usage.databaseFile = "usage.db";
        usage.Execute("WITH RECURSIVE n(id) AS (SELECT 1 UNION ALL SELECT id + 1 FROM n WHERE id < 99) "
            + "INSERT INTO times_phrase_used SELECT id, id <> ? FROM n", 14);
        usage.Dispose();
        Host.LoadScene("SelectPlayers");
        Host.Frame();
        Assert.True(Host.Click("StartButton"));
        // The scene loads at the end of this frame and starts on the next.
        Host.Run(0.04f);

        Assert.Equal("MainGame", Host.Scene);
        GameController game = Object.FindObjectOfType<GameController>();
        Assert.Equal("ΚΟΤΟΠΟΥΛΟΜΕΠΑΤΑΤΕΣΣΤΟΦΟΥΡΝΟ",
            string.Concat(game.boardController.GetPhraseLetters().Select(square => square.GetComponent<LetterSquare>().GetValue())));
        List<string> shown = Host.Show();
        Assert.Equal(new[] { "  _________ __", "   _______ ___  ", "      ______    ", "              " },
            shown.Skip(shown.IndexOf("Board:") + 1).Take(4));
        Assert.Equal("ΦΑΓΗΤΑ", Host.Find("CategoryText").GetComponent<Text>().text);
        AwaitMessage(game, game.roundText + " 1\nΦΑΓΗΤΑ");
        int first = game.GetCurrentPlayerIndex();
        AwaitMessage(game, game.roundStartsWithPlayerText + ": " + game.GetPlayerNameRichText(first));
        Assert.Equal(game.playerScores.transform.GetChild(first + 1).localPosition.x,
            game.GetAnimatedLightsFrame().transform.localPosition.x);
        Assert.Empty(Host.Errors);
    }

    // J9: a drag turns the wheel; it stops and its value is announced, the spike clicking.
    [Fact]
    public void DragSpinsTheWheelToAnAnnouncedValue() {
        GameController game = StartGame(NewDataDir(), 25, 0);
        Wheel wheel = game.wheel.GetComponent<Wheel>();
        float angle = wheel.GetWheelRotation();
        Host.Drag(game.wheel, new Vector2(-1, 0), new Vector2(1, 0), 0.1f);
        Host.Run(1);
        Assert.NotEqual(angle, wheel.GetWheelRotation());
        float start = Time.time;
        Assert.True(Host.RunUntil(() => game.GetLastNonIdleState() != SPIN, 15));
        Assert.InRange(Time.time - start, 3, 11);
        Assert.InRange(game.wheel.GetComponent<Rigidbody>().angularVelocity.z, -wheel.wheelStopSpeed, wheel.wheelStopSpeed);
        Assert.Equal(GameController.GameState.WAIT_FOR_CONSONANT, game.GetLastNonIdleState());
        Assert.Equal(150, game.GetCurrentWheelValue());
        AwaitMessage(game, "150 €!");
        Assert.Contains("[sound] spikeSound", Host.Lines);

        // While a consonant is awaited a drag does not spin the wheel.
        Host.Drag(game.wheel, new Vector2(-1, 0), new Vector2(1, 0), 0.1f);
        Host.Run(1);
        Assert.InRange(game.wheel.GetComponent<Rigidbody>().angularVelocity.z, -wheel.wheelStopSpeed, wheel.wheelStopSpeed);
        Assert.Empty(Host.Errors);
    }

    // J4 in the game: the settings dialog stops the clock, so the spin waits; closing resumes it.
    [Fact]
    public void SettingsDialogPausesTheGame() {
        GameController game = StartGame(NewDataDir(), 25, 0);
        Wheel wheel = game.wheel.GetComponent<Wheel>();
        float start = Time.time;
        Host.Drag(game.wheel, new Vector2(-1, 0), new Vector2(1, 0), 0.1f);
        Host.Run(2);
        Assert.True(Host.Click("SettingsButton"));
        Assert.Equal(0, Time.timeScale);
        float paused = Time.time;
        float angle = wheel.GetWheelRotation();
        Host.Run(10);
        Assert.Equal(paused, Time.time);
        Assert.Equal(angle, wheel.GetWheelRotation());
        Assert.True(Host.Click("SettingsCloseButton"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Host.RunUntil(() => game.GetLastNonIdleState() != SPIN, 15));
        Assert.InRange(Time.time - start, 3, 11);
        Assert.Equal(150, game.GetCurrentWheelValue());
        Assert.Empty(Host.Errors);
    }

    // J10: a consonant shows every square of it and scores value x count; a miss passes the turn.
    [Fact]
    public void ConsonantScoresEachSquareAndAMissPassesTheTurn() {
        GameController game = StartGame(NewDataDir(), 2, 0);
        Assert.Equal("__________________", Board(game));
        // Hidden and shown again in one frame, the keyboard stays in and takes keys.
        KeyboardController keyboard = game.keyboard.GetComponent<KeyboardController>();
        Land(game, 200);
        Assert.True(Host.RunUntil(keyboard.IsEnabled, 3));
        keyboard.SetGameState(GameController.GameState.IDLE);
        keyboard.SetGameState(GameController.GameState.WAIT_FOR_CONSONANT);
        Host.Run(1);
        Assert.Equal(keyboard.keyboardYLimits.y, game.keyboard.transform.parent.position.y);
        Type("Λ");
        AwaitMessage(game, game.wonPointsMessage + " 400 " + game.pointsText + "!");
        Assert.Equal("___Λ____Λ_________", Board(game));
        Assert.Equal("400 0 0", Scores());
        AwaitTurn(game, 0, SPIN);
        Pick(game, 30, "Ξ");
        Assert.False(FindKey("Λ").IsEnabled());
        AwaitMessage(game, game.theText + " 'Ξ' " + game.letterNotFoundText);
        AwaitMessage(game, game.itsPlayersTurnText + ": " + game.GetPlayerNameRichText(1));
        AwaitTurn(game, 1, SPIN);
        Assert.Equal("400 0 0", Scores());
        Assert.Empty(Host.Errors);
    }

    // J11: bankrupt zeroes the round score and passes the turn, lose turn passes it; a free spin
    // scores 50 a letter, and when a miss or lose turn would pass the turn it is offered: used or
    // passed.
    [Fact]
    public void BankruptLoseTurnAndFreeSpin() {
        GameController game = StartGame(NewDataDir(), 2, 0);
        Pick(game, 200, "Π");
        AwaitTurn(game, 0, SPIN);
        Assert.Equal("400 0 0", Scores());
        Land(game, Wheel.BANKRUPT_VALUE);
        AwaitMessage(game, game.bankruptText);
        Assert.Equal("0 0 0", Scores());
        Assert.Contains("[sound] bankrupt", Host.Lines);
        AwaitTurn(game, 1, SPIN);
        Land(game, Wheel.LOSE_TURN_VALUE);
        AwaitMessage(game, game.loseTurnText);
        AwaitTurn(game, 2, SPIN);
        Pick(game, Wheel.FREE_SPIN_VALUE, "Λ");
        AwaitTurn(game, 2, SPIN);
        Assert.Equal("0 0 100", Scores());
        Assert.Equal("1", game.freeSpinsText.text);

        Pick(game, 10, "Ξ");
        Assert.True(Host.RunUntil(() => game.useFreeSpinDialog.activeSelf, 10));
        Assert.True(Host.Click("UseFreeSpinButton"));
        AwaitTurn(game, 2, SPIN);
        Assert.Equal("0", game.freeSpinsText.text);
        Pick(game, Wheel.FREE_SPIN_VALUE, "Τ");
        AwaitTurn(game, 2, SPIN);
        Land(game, Wheel.LOSE_TURN_VALUE);
        Assert.True(Host.RunUntil(() => game.useFreeSpinDialog.activeSelf, 10));
        Assert.True(Host.Click("PassFreeSpinButton"));
        AwaitTurn(game, 0, SPIN);
        Assert.Equal("0 0 150", Scores());
        Assert.Equal(1, game.GetFreeSpins()[2]);
        Assert.Empty(Host.Errors);
    }

    // J12: buying a vowel is offered from 80, costs 80 and shows the vowel.
    [Fact]
    public void VowelIsBoughtFrom80() {
        GameController game = StartGame(NewDataDir(), 2, 0);
        Button buy = game.buyVowelButton.GetComponent<Button>();
        Pick(game, 60, "Τ");
        AwaitTurn(game, 0, SPIN);
        Assert.False(buy.interactable);
        Pick(game, 20, "Σ");
        AwaitTurn(game, 0, SPIN);
        Assert.Equal("80 0 0", Scores());
        Assert.True(Host.Click("BuyVowelButton"));
        AwaitTurn(game, 0, GameController.GameState.WAIT_FOR_VOWEL);
        Assert.Equal("0 0 0", Scores());
        Assert.False(FindKey("Ρ").IsEnabled());
        Type("Α");
        AwaitMessage(game, game.theText + " 'Α' " + game.wasFoundText + " 2 " + game.timesText + "!");
        Assert.Equal("__Α__Α____Τ_Σ_____", Board(game));
        AwaitTurn(game, 0, SPIN);
        Assert.Equal("0 0 0", Scores());
        Assert.False(buy.interactable);
        Assert.Empty(Host.Errors);
    }

    // J13: spelling fills the hidden squares in order and backspace clears the last; OK checks
    // the phrase: a wrong one passes the turn, the right one wins the round.
    [Fact]
    public void SpellingThePhrase() {
        GameController game = StartGame(NewDataDir(), 2, 0);
        Pick(game, 200, "Λ");
        AwaitTurn(game, 0, SPIN);
        Assert.True(Host.Click("SpellPhraseButton"));
        Type("ΗΠΑΙΞ");
        Assert.Equal("ΗΠΑΛΙΞ__Λ_________", Board(game));
        Type("<<");
        Assert.Equal("ΗΠΑΛ____Λ_________", Board(game));
        // A guess as long as the phrase, wrong.
        Type(new string('Ο', 13) + ".");
        AwaitMessage(game, game.phraseNotFoundText);
        Assert.Equal("___Λ____Λ_________", Board(game));
        AwaitTurn(game, 1, SPIN);
        Assert.True(Host.Click("SpellPhraseButton"));
        Spell(game);
        AwaitMessage(game, game.congratulationsText);
        Assert.Equal("ΗΠΑΛΙΑΠΟΛΗΤΗΣΡΟΔΟΥ", Board(game));
        AwaitMessage(game, game.roundWinnerOfText + " 1" + game.round2Text + ": " + game.GetPlayerNameRichText(1));
        Assert.Empty(Host.Errors);
    }

    // J14: with no consonant left the round may be abandoned only while no player can buy a
    // vowel; then the phrase is shown and nobody scores.
    [Fact]
    public void RoundIsAbandonedOnlyWhenNobodyCanBuyAVowel() {
        GameController game = StartGame(NewDataDir(), 5, 0);
        Pick(game, 45, "Σ");
        AwaitTurn(game, 0, SPIN);
        Land(game, Wheel.LOSE_TURN_VALUE);
        foreach (string consonant in new[] { "Θ", "Λ", "Ν", "Κ" }) {
            AwaitTurn(game, 1, SPIN);
            Pick(game, 10, consonant);
        }
        AwaitMessage(game, game.noMoreConsonantsText);
        // The first player can still buy a vowel, so the others can only spell.
        AwaitTurn(game, 1, GameController.GameState.SPELL_PHRASE);
        Assert.False(game.abandonRoundButton.activeSelf);
        Type(".");
        AwaitTurn(game, 2, GameController.GameState.SPELL_PHRASE);
        Assert.False(game.abandonRoundButton.activeSelf);
        Type(".");
        AwaitTurn(game, 0, GameController.GameState.WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE);
        Assert.True(Host.Click("BuyVowelButton"));
        Type("Ε");
        AwaitTurn(game, 0, GameController.GameState.SPELL_PHRASE);
        Assert.Equal("10 40 0", Scores());

        Assert.True(Host.Click("AbandonRoundButton"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Click("AbandonRoundYesButton"));
        Assert.Equal(1, Time.timeScale);
        AwaitMessage(game, game.noRoundWinnerText);
        Assert.Equal("ΘΕΣΣΑΛΟΝΙΚΗ", Board(game));
        Assert.Equal("0 0 0", Scores());
        Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 5));
        Assert.Equal("0 0 0", Row("ScoresTotal"));
        Assert.Empty(Host.Errors);
    }

    // J15: the round winner's bonus, the others' round scores reset, the scores dialog and the
    // next round; after round 4 the game winner, saved statistics and the game-finished dialog.
    [Fact]
    public void RoundsEndWithBonusesAndTheGameWithItsWinner() {
        GameController game = StartGame(NewDataDir(), 2, 0);
        Pick(game, 200, "Λ");
        AwaitTurn(game, 0, SPIN);
        Pick(game, 10, "Ξ");
        AwaitTurn(game, 1, SPIN);
        Assert.True(Host.Click("SpellPhraseButton"));
        Spell(game);
        AwaitMessage(game, game.roundBonusText + ": 50 €!");
        Assert.Equal("0 50 0", Scores());
        Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 5));
        Assert.Equal("0 50 0", Row("ScoresRound1"));
        for (int round = 2; round <= 4; round++) {
            Assert.True(Host.Click("NextRoundButton"));
            AwaitMessage(game, game.roundText + " " + round + "\n" + game.GetPhraseCategory());
            Assert.Matches("^_+$", Board(game));
            Assert.Equal(KeyboardController.CONSONANTS.Length,
                game.keyboard.GetComponent<KeyboardController>().GetRemainingConsonants().Count);
            int player = game.GetCurrentPlayerIndex();
            AwaitTurn(game, player, SPIN);
            Assert.True(Host.Click("SpellPhraseButton"));
            Spell(game);
            AwaitMessage(game, game.roundBonusText + ": " + GameController.ROUND_BONUSES[round - 1] + " €!");
            Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 10));
        }
        Assert.Equal(game.gameWinnerText.Replace("\\n", "\n") + " " + game.GetPlayerNameRichText(0) + "!",
            game.GetComponent<SecondaryGameController>().GetLastShownMessage());
        Assert.Equal("300 50 150", Row("ScoresTotal"));
        Assert.Equal(new[] { "1/1", "0/1", "0/1" }, Stats());
        // A human winner is offered the final round.
        Assert.Equal(new[] { "FinalRoundButton", "ShareButton" }, ScoresButtons());
        Assert.Empty(Host.Errors);
    }

    // J15 with a computer ahead after round 4: the human's game is counted, the save dropped, and
    // the dialog offers home and a new game.
    [Fact]
    public void GameWonByAComputerOffersHomeAndPlayAgain() {
        string dir = NewDataDir();
        StartGame(dir, 2, 0, Player.HUMAN, 50, 50);
        // The saved game is put in its last round, the first computer 900 up from round 1.
        string[] state = PlayerPrefs.GetString(GameStateIO.KEY_GAME_STATE).Split('|');
        state[0] = "3";
        state[6] = "0,0,0,0,900,0,0,0,0,0,0,0";
        PlayerPrefs.SetString(GameStateIO.KEY_GAME_STATE, string.Join("|", state));
        PlayerPrefs.Save();
        Host.Reset(dir, 2);
        Host.LoadScene("MainGame");
        GameController game = Object.FindObjectOfType<GameController>();
        AwaitTurn(game, 0, SPIN);
        Assert.True(Host.Click("SpellPhraseButton"));
        Spell(game);
        AwaitMessage(game, game.roundBonusText + ": 200 €!");
        Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 10));
        Assert.Equal(game.gameWinnerText.Replace("\\n", "\n") + " " + game.GetPlayerNameRichText(1) + "!",
            game.GetComponent<SecondaryGameController>().GetLastShownMessage());
        Assert.Equal("200 900 0", Row("ScoresTotal"));
        Assert.Equal("0/1", Stats()[0]);
        Assert.False(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));
        Assert.Equal(new[] { "ScoresHomeButton", "PlayAgainButton" }, ScoresButtons());

        Assert.True(Host.Click("PlayAgainButton"));
        Host.Run(0.04f);
        game = Object.FindObjectOfType<GameController>();
        AwaitMessage(game, game.roundText + " 1\n" + game.GetPhraseCategory());
        Assert.Empty(Host.Errors);
    }

    // Revealing the last hidden letter by a pick wins the round without spelling.
    [Fact]
    public void RevealingTheLastLetterWinsTheRound() {
        GameController game = StartGame(NewDataDir(), 5, 0);
        Pick(game, 250, "Σ");
        foreach (string consonant in new[] { "Θ", "Λ", "Ν", "Κ" }) {
            AwaitTurn(game, 0, SPIN);
            Pick(game, 10, consonant);
        }
        foreach (string vowel in new[] { "Ε", "Α", "Ο", "Ι", "Η" }) {
            AwaitTurn(game, 0, GameController.GameState.WAIT_FOR_BUY_VOWEL_OR_SPELL_PHRASE);
            Assert.True(Host.Click("BuyVowelButton"));
            Type(vowel);
        }
        AwaitMessage(game, game.roundBonusText + ": 50 €!");
        Assert.Equal("ΘΕΣΣΑΛΟΝΙΚΗ", Board(game));
        Assert.Equal("190 0 0", Scores());
        Assert.Empty(Host.Errors);
    }

    private static string[] ScoresButtons() {
        Transform buttons = Host.Find("ScoresButtons").transform;
        return Enumerable.Range(0, buttons.childCount).Select(i => buttons.GetChild(i).gameObject)
            .Where(button => button.activeSelf).Select(button => button.name).ToArray();
    }

    // Each seated player's won/total games as saved.
    private static string[] Stats() {
        return PlayersIO.LoadCurrentPlayers().Select(player => player.GetGamesWon() + "/" + player.GetTotalGames()).ToArray();
    }

    // Types the hidden letters of the phrase, then OK.
    private static void Spell(GameController game) {
        Type(string.Concat(game.boardController.GetHiddenLetters().Select(square => square.GetComponent<LetterSquare>().GetValue())) + ".");
    }

    private static string Row(string row) {
        return string.Join(" ", Enumerable.Range(1, 3).Select(i => Host.Find(row + "Player" + i + "Text").GetComponent<Text>().text));
    }
}
