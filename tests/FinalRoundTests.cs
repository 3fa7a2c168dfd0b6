/*
 * Drives the final round through the host from a game saved as finished. LoadFinishedGame writes
 * three players and a game state to storage, loads MainGame and returns its GameController, and
 * StartFinalRound clicks into the final round and waits until the keyboard is enabled for picking
 * letters. Key, Press and KeyColor find keyboard buttons by value, click them and read their
 * colour, while Shown reads the board as a string. One fact wins the car by solving the phrase,
 * the other lets the timer run out, and both end with the saved state removed and no errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinalRoundTests : HostTest {

    // Round scores, player-major, that make the human ΑΝΝΑ the game's winner.
    internal const string HUMAN_WON = "0,50,0,0,100,0,0,300,0,0,80,0";

    // A game saved on the last round's scores with the players ΡΟΜΠΟΤ, ΑΝΝΑ (human) and ΑΤΛΑΣ;
    // MainGame opens on the game-finished dialog. Also used by GameFlowTests.
    internal static GameController LoadFinishedGame(string dataDir, int seed, string scores) {
        Host.Reset(dataDir, seed);
        // Players and the game state go into storage before MainGame loads, so the scene starts
        // from this saved, finished game.
        PlayersIO.SaveCurrentPlayers(new Player[] { new Player(Player.NULL_ID, "ΡΟΜΠΟΤ", 50f, 4, 0, 0),
            new Player(Player.NULL_ID, "ΑΝΝΑ", Player.HUMAN, 1, 0, 0), new Player(Player.NULL_ID, "ΑΤΛΑΣ", 100f, 0, 0, 0) });
        PlayerPrefs.SetString(GameStateIO.KEY_GAME_STATE, "3|ΖΩΑ|2|" + (int)GameController.GameState.ROUND_FINISHED +
            "|0|0,0,0|" + scores + "|");
        PlayerPrefs.SetFloat(GameStateIO.KEY_WHEEL_STATE, 10);
        PlayerPrefs.SetString(GameStateIO.KEY_KEYBOARD_STATE, "-|-");
        PlayerPrefs.SetString(GameStateIO.KEY_BOARD_STATE, "ΚΑΛΗ,ΜΕΡΑ|0,1,2,3,4,5,6,7");
        Host.LoadScene("MainGame");
        Host.Frame();
        return Object.FindObjectOfType<GameController>();
    }

    /// <summary>
    /// First throws when no keyboard button has the value, which fails the calling test at once.
    /// </summary>
    private static KeyboardButton Key(string value) {
        return Object.FindObjectsOfType<KeyboardButton>().First(key => key.GetValue() == value);
    }

    /// <summary>
    /// Clicks one key per character, in order, so "Ι." picks Ι and then presses the OK key, and
    /// "&lt;" is the backspace key.
    /// </summary>
    internal static void Press(string values) {
        foreach (char value in values) {
            Host.Click(Key(value + "").gameObject);
        }
    }

    private static Color KeyColor(string value) {
        // The key's first child carries the colour the tests read: white when not picked, green
        // for a picked consonant, yellow for a picked vowel.
        return Key(value).transform.GetChild(0).GetComponent<SpriteRenderer>().color;
    }

    internal static string Shown(GameController game, string hidden) {
        // A square counts as shown when its first child is active and gives its TextMesh text,
        // otherwise the placeholder, so a board of A and a hidden B with "_" gives "A_".
        return string.Concat(game.boardController.GetPhraseLetters().Select(square =>
            square.transform.GetChild(0).gameObject.activeSelf ? square.transform.GetChild(0).GetComponent<TextMesh>().text : hidden));
    }

    private static int Count(string line) {
        // Counts exact matches only, so a line with anything added is not counted.
        return Host.Lines.Count(printed => printed == line);
    }

    // Starts the final round and runs it to the letter picking.
    private static GameController StartFinalRound(int seed, string dataDir) {
        // HUMAN_WON splits player-major into round totals of 0+50+0+0=50, 100+0+0+300=400 and
        // 0+0+80+0=80, so the second seat, the human, has the most.
        GameController game = LoadFinishedGame(dataDir, seed, HUMAN_WON);
        Host.Click("FinalRoundButton");
        // The wheel is still there on the click's own frame and gone, with its Spike, one frame
        // later.
        Assert.True(game.wheel != null);
        Host.Frame();
        Assert.True(game.wheel == null && Host.Find("Spike") == null);
        Text message = game.GetComponent<SecondaryGameController>().messageText.GetComponent<Text>();
        // The message ends with the letters given for free, which the board shows before any pick.
        Assert.True(Host.RunUntil(() => message.text.EndsWith("Λ, Π, Σ, Τ, Α"), 10));
        Assert.True(Host.RunUntil(() => game.keyboard.GetComponent<KeyboardController>().IsEnabled(), 20));
        return game;
    }

    [Fact]
    public void WonFinalRound() {
        GameController game = StartFinalRound(5, NewDataDir());
        // None of the normal round's controls or player panels remain in the final round.
        foreach (string name in new[] { "BuyVowelButton", "SpellPhraseButton", "WheelColumns", "FreeSpins", "Player1Panel", "Player2Panel", "Player3Panel" }) {
            Assert.Null(Host.Find(name));
        }
        Assert.Contains(">ΑΝΝΑ<", Host.Find("FinalRoundPlayerText").GetComponent<Text>().text);
        Text timer = Host.Find("FinalRoundTimerText").GetComponent<Text>();
        Assert.Equal("30", timer.text);
        // The car is the scene's Rigidbody, and a changed y angle after one frame shows that it is
        // turning.
        Transform car = Object.FindObjectOfType<Rigidbody>().transform;
        float carAngle = car.localRotation.eulerAngles.y;
        Host.Frame();
        Assert.NotEqual(carAngle, car.localRotation.eulerAngles.y);

        // A new phrase shows only the given letters.
        string phrase = string.Concat(game.boardController.GetPhrase());
        // The final round sets a new phrase rather than keeping the saved one.
        Assert.NotEqual("ΚΑΛΗΜΕΡΑ", phrase);
        Assert.Equal(string.Concat(phrase.Select(letter => "ΛΠΣΤΑ".Contains(letter) ? letter : '_')), Shown(game, "_"));

        // Three consonants at most (the oldest goes), one vowel (the newer replaces it); OK needs four.
        KeyboardButton ok = Key(".");
        Press("ΒΓΔ");
        Assert.False(ok.IsEnabled());
        Press("Ζ");
        Assert.Equal(Color.white, KeyColor("Β"));
        Assert.Equal(Color.green, KeyColor("Ζ"));
        Assert.False(ok.IsEnabled());
        Press("Ε");
        Assert.True(ok.IsEnabled());
        Press("Ο");
        Assert.Equal(Color.white, KeyColor("Ε"));
        Assert.Equal(Color.yellow, KeyColor("Ο"));
        // Ζ pushed out Β and Ο replaced Ε, so the backspace drops the newest pick, Ο, leaving Γ, Δ
        // and Ζ with no vowel and OK off again.
        Press("<");
        Assert.Equal(Color.white, KeyColor("Ο"));
        Assert.Equal(Color.green, KeyColor("Ζ"));
        Assert.False(ok.IsEnabled());
        Press("Ι.");
        Assert.True(Host.RunUntil(() => game.keyboard.GetComponent<KeyboardController>().IsEnabled(), 20));
        // Β was pushed out, so the revealed letters are the given ones plus Γ, Δ, Ζ and Ι.
        Assert.Equal(string.Concat(phrase.Select(letter => "ΛΠΣΤΑΓΔΖΙ".Contains(letter) ? letter : '_')), Shown(game, "_"));
        Assert.Equal(1, Count("[sound] tickTock"));

        // The blip from 10 on, the timer red; typing fills the hidden squares, backspace empties the last.
        Assert.True(Host.RunUntil(() => timer.text == "10", 25));
        Assert.Equal(Color.red, timer.color);
        Assert.Equal(1, Count("[sound] tenSecondsBlip"));
        List<GameObject> hidden = game.boardController.GetHiddenLetters();
        // A typed letter goes into the first hidden square whether or not it is right.
        Press("Ω");
        Assert.Equal("Ω", hidden[0].transform.GetChild(0).GetComponent<TextMesh>().text);
        Press("<");
        Assert.False(hidden[0].transform.GetChild(0).gameObject.activeSelf);
        // Typing each hidden square's own letter and then OK solves the phrase.
        Press(string.Concat(hidden.Select(square => square.GetComponent<LetterSquare>().GetValue())) + ".");
        Assert.Equal(phrase, Shown(game, "_"));

        // The car is won with fireworks; home then shows the final scores with Share.
        Assert.True(Host.RunUntil(() => Count("[sound] carWon") == 1, 3));
        // The fireworks come only after the car is won, so more time is run before they are looked
        // for.
        Host.Run(8);
        Assert.Contains(Host.Lines, line => line.StartsWith("[sound] firework"));
        Host.Click("HomeButton");
        Assert.NotNull(Host.Find("ShareButton"));
        Assert.NotNull(Host.Find("ScoresHomeButton"));
        // Finishing the game removes the saved game state.
        Assert.False(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LostFinalRound() {
        GameController game = StartFinalRound(6, NewDataDir());
        string phrase = string.Concat(game.boardController.GetPhrase());
        // Three consonants and a vowel are confirmed and nothing more is typed, so the timer has
        // to run out.
        Press("ΒΓΔΕ.");
        Text timer = Host.Find("FinalRoundTimerText").GetComponent<Text>();
        Assert.True(Host.RunUntil(() => Count("[sound] carLost") == 1, 50));
        Assert.Equal("0", timer.text);
        Assert.Equal(Color.red, timer.color);
        // Eleven blips fit one for each timer value from 10 down to 0.
        Assert.Equal(11, Count("[sound] tenSecondsBlip"));

        // The car falls for three seconds, then the phrase is revealed and the scores show without Share.
        Transform car = Object.FindObjectOfType<Rigidbody>().transform;
        float carY = car.position.y;
        Host.Run(2.9f);
        Assert.True(car.position.y < carY - 1);
        carY = car.position.y;
        Host.Run(0.2f);
        float stopped = car.position.y;
        Host.Run(1);
        // Between 2.9 and 3.1 the car still fell, and over the next run its height does not change
        // at all, so the fall ends near three seconds.
        Assert.True(stopped < carY && stopped == car.position.y);
        Assert.True(Host.RunUntil(() => Host.Find("ScoresDialog") != null, 30));
        Assert.Equal(phrase, Shown(game, "_"));
        // A lost final round shows the scores without Share but with Play again.
        Assert.Null(Host.Find("ShareButton"));
        Assert.NotNull(Host.Find("PlayAgainButton"));
        Assert.False(PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE));
        Assert.Equal(1, Count("[sound] carLost"));
        Assert.Empty(Host.Errors);
    }
}
