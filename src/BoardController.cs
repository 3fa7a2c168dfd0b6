/*
 * Builds the phrase board as a grid of sprite squares and drives its letter reveals. SetPhrase
 * lays the words out across four centred rows. It keeps the letter squares in phraseLetters and
 * their joined text in phraseNoGaps. A square counts as shown when its first child, the text
 * object, is active. RevealLetters, PhraseFound and RevealPhrase each start a timed coroutine that
 * animates squares and then reports back through the BoardActionFinishedListener set by
 * SetBoardActionFinishedListener. For spelling, SetGameState(SPELL_PHRASE) collects the
 * still-hidden squares into hiddenLetters, which typing fills in order via nextHiddenLetterIndex,
 * and the phrase coroutines clear both afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardController : MonoBehaviour {

    /// <summary>
    /// Square count of each board row from top to bottom; the number of entries fixes the number of
    /// rows, and words are packed into a row only while their letters plus single gaps fit its
    /// width.
    /// </summary>
    public static readonly int[] ROWS_LENGTHS = { 12, 14, 14, 12 };

    public GameController gameController;

    public Vector2 squareDimensions;
    public float border;

    public Color hiddenLetterColor;
    public Color revealedLetterColor;
    public Color typedLetterColor;

    public GameObject letterSquarePrefab;
    public GameObject noLetterSquarePrefab;

    private BoardActionFinishedListener boardActionFinishedListener;
    private string[] phrase;
    /// <summary>
    /// Only squares that hold a letter, in reading order (row by row, left to right); gap squares
    /// are parented to the board but not listed here.
    /// </summary>
    private List<GameObject> phraseLetters;
    /// <summary>
    /// All placed words joined with no spaces, the answer PhraseFound compares the typed text
    /// against.
    /// </summary>
    private string phraseNoGaps;
    /// <summary>
    /// Hidden squares gathered for spelling; FillHiddenLettersList only appends, so the phrase
    /// coroutines empty this list before it is refilled.
    /// </summary>
    private List<GameObject> hiddenLetters;
    /// <summary>
    /// Position in hiddenLetters of the next square to receive a typed letter; reset to 0 whenever
    /// hiddenLetters is cleared.
    /// </summary>
    private int nextHiddenLetterIndex;

    private void Awake() {
        hiddenLetters = new List<GameObject>();
    }

    private void Update() {}

    public void SetBoardActionFinishedListener(BoardActionFinishedListener listener) {
        boardActionFinishedListener = listener;
    }

    public BoardActionFinishedListener GetBoardActionFinishedListener() {
        return boardActionFinishedListener;
    }

    /// <summary>
    /// Only SPELL_PHRASE has an effect: it appends every square whose text is still inactive to
    /// hiddenLetters.
    /// </summary>
    public void SetGameState(GameController.GameState gameState) {
        if (gameState == GameController.GameState.SPELL_PHRASE) {
            FillHiddenLettersList(hiddenLetters);
        }
    }

    public void RevealLetters(string letters) {
        StartCoroutine(RevealLettersCoroutine(letters));
    }

    /// <summary>
    /// Marks a square as shown by recoloring it and activating its text child, the same flag the
    /// Has* checks and FillHiddenLettersList read.
    /// </summary>
    public void RevealLetter(GameObject letter) {
        letter.GetComponent<SpriteRenderer>().color = revealedLetterColor;
        letter.transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// The comparison with phraseNoGaps happens before the coroutine's delay, so the outcome is
    /// fixed at call time; for the words GOOD and DAY, the typed text GOODDAY matches.
    /// </summary>
    public void PhraseFound(string typedPhrase) {
        StartCoroutine(PhraseFoundCoroutine(typedPhrase == phraseNoGaps));
    }

    public void RevealPhrase() {
        StartCoroutine(RevealPhraseCoroutine());
    }

    /// <summary>
    /// True if any letter square with inactive text is not a vowel according to
    /// LetterSquare.IsVowel; HasVowels is the mirror check, and both return false once every square
    /// is shown.
    /// </summary>
    public bool HasConsonants() {
        foreach (GameObject letterObject in phraseLetters) {
            LetterSquare letterSquare = letterObject.GetComponent<LetterSquare>();
            if (!letterObject.transform.GetChild(0).gameObject.activeSelf && !letterSquare.IsVowel()) {
                return true;
            }
        }
        return false;
    }

    public bool HasVowels() {
        foreach (GameObject letterObject in phraseLetters) {
            LetterSquare letterSquare = letterObject.GetComponent<LetterSquare>();
            if (!letterObject.transform.GetChild(0).gameObject.activeSelf && letterSquare.IsVowel()) {
                return true;
            }
        }
        return false;
    }

    public bool HasHiddenLetters() {
        foreach (GameObject letterObject in phraseLetters) {
            if (!letterObject.transform.GetChild(0).gameObject.activeSelf) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends rather than replaces, so calling it twice without clearing would list each hidden
    /// square twice.
    /// </summary>
    public void FillHiddenLettersList(List<GameObject> hiddenLettersList) {
        foreach (GameObject letterObject in phraseLetters) {
            if (!letterObject.transform.GetChild(0).gameObject.activeSelf) {
                hiddenLettersList.Add(letterObject);
            }
        }
    }

    public List<GameObject> GetHiddenLetters() {
        return hiddenLetters;
    }

    public void SetNextHiddenLetterIndex(int index) {
        nextHiddenLetterIndex = index;
    }

    public int GetNextHiddenLetterIndex() {
        return nextHiddenLetterIndex;
    }

    /// <summary>
    /// Replaces the board: destroys every current child, packs the words into rows, centres each
    /// row and instantiates one square per cell. It must run before any reveal or Has* call, since
    /// those read phraseLetters.
    /// </summary>
    public void SetPhrase(string[] phrase) {
        this.phrase = phrase;

        // Destroy any letter squares before creating new phrase
        for (int childIndex = gameObject.transform.childCount - 1; childIndex >= 0; childIndex--) {
            Destroy(gameObject.transform.GetChild(childIndex).gameObject);
        }

        // Split the phrase's words into rows of ROWS_LENGTHS letters
        List<List<string>> rowsSplitIntoWords = new List<List<string>>();
        List<int> rowsLengthNoGaps = new List<int>();

        int i = 0;
        int j;
        phraseNoGaps = string.Empty;
        // Greedy row packing where each word costs its length plus one gap: for a 12-wide row and
        // words of 4, 4 and 3 letters, nLetters goes 0, 5, 10, then 10 + 3 > 12 ends the row with
        // used width 9 and the 3-letter word starts the next row. Packing stops when words or rows
        // run out.
        while (i < phrase.Length && rowsSplitIntoWords.Count < ROWS_LENGTHS.Length) {
            int nLetters = 0;
            j = rowsSplitIntoWords.Count;
            rowsSplitIntoWords.Add(new List<string>());
            while (i < phrase.Length) {
                string currWord = phrase[i];
                if (nLetters + currWord.Length > ROWS_LENGTHS[j]) {
                    break;
                }
                rowsSplitIntoWords[j].Add(currWord);
                phraseNoGaps += currWord;
                nLetters += currWord.Length + 1; // +1 for space
                i++;
            }
            // A word wider than the current row leaves that row with no words, recorded as width
            // 0, and is tried again on the next row.
            if (nLetters == 0) {
                rowsLengthNoGaps.Add(0);
            } else {
                rowsLengthNoGaps.Add(nLetters - 1); // -1 because there is always the trailing space
            }
        }

        // Counts the rows of width 0 at the top, before the first row that holds words.
        int emptyRowsLengthNoGaps = 0;
        foreach (int length in rowsLengthNoGaps) {
            if (length == 0) {
                emptyRowsLengthNoGaps++;
            } else {
                break;
            }
        }
        // When the words take fewer than three rows and the first row is used, an empty row is
        // pushed on top so short phrases sit lower on the board; two used rows become empty, row,
        // row, and the loop below pads a fourth.
        if (rowsSplitIntoWords.Count < 3 && emptyRowsLengthNoGaps == 0) {
            rowsSplitIntoWords.Insert(0, new List<string>());
            rowsLengthNoGaps.Insert(0, 0);
        }
        while (rowsSplitIntoWords.Count < ROWS_LENGTHS.Length) {
            rowsSplitIntoWords.Add(new List<string>());
            rowsLengthNoGaps.Add(0);
        }

        // Split each of these groups into <ROWS> letters and already include leading and trailing nulls
        List<string[]> rowsSplitIntoLetters = new List<string[]>();
        i = 0;
        foreach (List<string> row in rowsSplitIntoWords) {
            int rowLength = ROWS_LENGTHS[i];
            string[] rowLetters = new string[rowLength];
            rowsSplitIntoLetters.Add(rowLetters);
            // Left padding centres the used width with integer division, e.g. (12 - 9) / 2 = 1
            // empty cell before the letters and 2 after; null cells, including the single cell
            // between words, become gap squares.
            int k = (rowLength - rowsLengthNoGaps[i++]) / 2;
            for (int index = 0; index < k; index++) {
                rowLetters[index] = null;
            }
            for (int wordIndex = 0; wordIndex < row.Count; wordIndex++) {
                string word = row[wordIndex];
                for (int letterIndex = 0; letterIndex < word.Length; letterIndex++) {
                    rowLetters[k++] = string.Empty + word[letterIndex];
                }
                if (wordIndex != row.Count - 1) {
                    rowLetters[k++] = null;
                }
            }
            while (k < rowLetters.Length) {
                rowLetters[k++] = null;
            }
        }

        // Instantiate the letters
        phraseLetters = new List<GameObject>();
        // Total height of all rows with borders between them; half of it offsets y so the grid is
        // centred vertically on the board origin.
        float boardHeight = ROWS_LENGTHS.Length * (squareDimensions.y + border) - border;

        for (int rowIndex = 0; rowIndex < ROWS_LENGTHS.Length; rowIndex++) {
            int rowLength = ROWS_LENGTHS[rowIndex];
            string[] rowLetterArray = rowsSplitIntoLetters[rowIndex];

            float boardWidth = ROWS_LENGTHS[rowIndex] * (squareDimensions.x + border) - border;

            for (int columnIndex = 0; columnIndex < rowLength; columnIndex++) {
                GameObject letterSquare;

                string letter = rowLetterArray[columnIndex];
                if (letter == null) {
                    letterSquare = Instantiate(noLetterSquarePrefab);
                } else {
                    letterSquare = Instantiate(letterSquarePrefab);
                    letterSquare.transform.GetChild(0).GetComponent<TextMesh>().text = letter;
                    letterSquare.GetComponent<SpriteRenderer>().color = hiddenLetterColor;
                    letterSquare.GetComponent<LetterSquare>().SetValue(letter); // For matching keyboard letter events
                    phraseLetters.Add(letterSquare);
                }

                // Need to resize the sprite again (because we just instantiated it)
                UtilsUnity.ScaleSpriteRenderer(letterSquare.GetComponent<SpriteRenderer>(), squareDimensions);

                // Each row is centred horizontally: with square width 1 and border 0.1, a 12-wide
                // row spans 13.1, so column 0 sits at x = -6.05 and column 11 at 6.05. Row 0 is
                // placed highest because y uses the reversed row index.
                letterSquare.transform.localPosition = new Vector3(
                    (squareDimensions.x - boardWidth) / 2 + columnIndex * (squareDimensions.x + border),
                    (squareDimensions.y - boardHeight) / 2 + (ROWS_LENGTHS.Length - rowIndex - 1) * (squareDimensions.y + border),
                    letterSquare.transform.position.z);
                UtilsUnity.SetParent(letterSquare, gameObject);
            }
        }
    }

    public string[] GetPhrase() {
        return phrase;
    }

    public List<GameObject> GetPhraseLetters() {
        return phraseLetters;
    }

    /// <summary>
    /// Waits 1.5 s, then reveals each letter square whose value occurs in letters, 0.8 s apart with
    /// a sound each. The listener gets the found count, after a further 0.4 s only when something
    /// was found.
    /// </summary>
    private IEnumerator RevealLettersCoroutine(string letters) {
        int found = 0;

        yield return new WaitForSeconds(1.5f);

        foreach (GameObject letter in phraseLetters) {
            if (letters.Contains(letter.GetComponent<LetterSquare>().GetValue())) {
                found++;
                RevealLetter(letter);

                SoundBase.PlaySound(SoundBase.Instance.letterFound);
                yield return new WaitForSeconds(.8f);
            }
        }

        if (boardActionFinishedListener != null) {
            if (found != 0) {
                yield return new WaitForSeconds(.4f);
            }
            boardActionFinishedListener.LettersRevealed(letters, found);
        }
    }

    /// <summary>
    /// On a match the typed squares keep their text and take the revealed color; otherwise the
    /// typed letters are wiped back to hidden. Either way hiddenLetters is emptied and the index
    /// reset before the listener hears the result, so a listener that needs hiddenLetters again
    /// must refill it in its callback.
    /// </summary>
    private IEnumerator PhraseFoundCoroutine(bool value) {
        yield return new WaitForSeconds(1.5f);

        if (value) {
            foreach (GameObject hiddenLetter in hiddenLetters) {
                hiddenLetter.GetComponent<SpriteRenderer>().color = revealedLetterColor;
            }
        } else {
            RevertTypedLetters();
        }

        hiddenLetters.Clear();
        SetNextHiddenLetterIndex(0);

        if (boardActionFinishedListener != null) {
            boardActionFinishedListener.PhraseFound(value);
        }
    }

    /// <summary>
    /// Wipes typed letters first so each square in hiddenLetters shows its true value, then reveals
    /// them 0.55 s apart. Relies on hiddenLetters having been filled beforehand; on an empty list
    /// it only waits and reports.
    /// </summary>
    private IEnumerator RevealPhraseCoroutine() {
        RevertTypedLetters();

        yield return new WaitForSeconds(1f);

        foreach (GameObject hiddenLetter in hiddenLetters) {
            RevealLetter(hiddenLetter);

            SoundBase.PlaySound(SoundBase.Instance.letterFound);
            yield return new WaitForSeconds(.55f);
        }

        yield return new WaitForSeconds(.7f);

        hiddenLetters.Clear();
        SetNextHiddenLetterIndex(0);

        if (boardActionFinishedListener != null) {
            boardActionFinishedListener.PhraseRevealed();
        }
    }

    /// <summary>
    /// Restores each hidden square's text to its own value, hides it and resets its color, undoing
    /// whatever the player typed into it.
    /// </summary>
    private void RevertTypedLetters() {
        foreach (GameObject hiddenLetter in hiddenLetters) {
            hiddenLetter.transform.GetChild(0).GetComponent<TextMesh>().text = hiddenLetter.GetComponent<LetterSquare>().GetValue();
            hiddenLetter.transform.GetChild(0).gameObject.SetActive(false);
            hiddenLetter.GetComponent<SpriteRenderer>().color = hiddenLetterColor;
        }
    }

    /// <summary>
    /// Callbacks fired at the end of each board coroutine; with no listener set, the board finishes
    /// silently.
    /// </summary>
    public abstract class BoardActionFinishedListener {
        public abstract void LettersRevealed(string letters, int lettersFoundCount);
        public abstract void PhraseFound(bool value);
        public abstract void PhraseRevealed();
    }
}
