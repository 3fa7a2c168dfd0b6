/*
 * Builds an on-screen keyboard of three letter rows plus a backspace and an OK key, slides it in
 * and out, and enables only the keys the current game state allows. It tracks the round's
 * remaining consonants and vowels; SetGameState copies the relevant ones into a working list that
 * HandleKey uses up while enabling buttons. A click goes from KeyboardButton, which checks its own
 * flag and this controller's, to KeyPressed and on to the registered KeyListener. StartNewRound or
 * Set must run before SetGameState, which reads the remaining lists.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class KeyboardController : MonoBehaviour
{
	
	public static readonly string VOWELS = "ΑΕΗΙΟΥΩ";
	public static readonly string CONSONANTS = "ΒΓΔΖΘΚΛΜΝΞΠΡΣΤΦΧΨ";
	/// <summary>
	/// Index 0 is the backspace key's value and index 1 the OK key's; SetGameState,
	/// FindKeyboardButton and PlayerAI refer to them by these positions.
	/// </summary>
	public static readonly string SPELL_WORD_EXTRA_KEYS = "<.";
	private static readonly string[] LETTER_LINES = {
		"ΕΡΤΥΘΙΟΠ",
		"ΑΣΔΦΓΗΞΚΛ",
		"ΖΧΨΩΒΝΜ"
	};
	/// <summary>
	/// Read as [row, position in that LETTER_LINES row] and given to each letter button as its
	/// consonant flag.
	/// </summary>
	private static readonly bool[,] LETTERS_ARE_CONSONANTS =
	{
		{ false, true, true, false, true, false, false, true, false },
		{ false, true, true, true, true, false, true, true, true },
		{ true, true, true, false, true, true, true, false, false },
	};
	/// <summary>
	/// A slide takes this many moves, with a 0.01-second wait after each.
	/// </summary>
	private static readonly int ANIMATION_STEPS = 35;

	public GameObject buttonPrefab;
    public GameObject buttonsParent;
    public Sprite     buttonSprite;
    public Sprite     buttonSpriteDisabled;
    public Sprite     backspaceButtonSprite;
    public Sprite     backspaceButtonSpriteDisabled;
	public Sprite     okButtonSprite;
    public Sprite     okButtonSpriteDisabled;
    public Vector2    dimensions;
	/// <summary>
	/// x is the y position used when the keyboard is not shown, where Awake places it, and y the
	/// shown position; showing slides from x to y, hiding from y to x.
	/// </summary>
	public Vector2    keyboardYLimits;
	public string     okButtonText;

	private KeyboardButton[] letterButtons;
	private KeyboardButton backspaceButton;
	private KeyboardButton okButton;
	private bool isEnabled;
	private Coroutine showKeyboardCoroutine;
	private KeyListener keyListener;
	private List<string> spellWordExtraKeys;
	private List<string> remainingConsonants;
    private List<string> remainingVowels;

	void Awake()
	{
		int letterCount = 0;
		foreach (string line in LETTER_LINES)
		{
			letterCount += line.Length;
		}
		letterButtons = new KeyboardButton[letterCount];

		spellWordExtraKeys = new List<string>();
		AddCharactersToList(spellWordExtraKeys, SPELL_WORD_EXTRA_KEYS);

        Transform keyboardParent = gameObject.transform.parent;
        keyboardParent.position = new Vector3(keyboardParent.position.x, keyboardYLimits.x, keyboardParent.position.z);
        UtilsUnity.ScaleSpriteRenderer(GetComponent<SpriteRenderer>(), dimensions);

        // The keyboard area is split into a grid of 11 columns and 4 rows of button cells.
        Vector2 buttonDimensions = new Vector2(dimensions.x / 11.0f, dimensions.y / (LETTER_LINES.Length + 1.0f));
		float padding = 0.1f;

		float linesInYDirection = LETTER_LINES.Length * (padding + buttonDimensions.y) + padding;
		// Row widths in slots of button plus padding: row 0 has 8 letters plus backspace, row 1
		// has 9 letters, row 2 has 7 letters plus the two-slot OK key, so every row spans 9 slots.
		float[] lengthsInXDirection = { (LETTER_LINES[0].Length + 1) * (padding + buttonDimensions.x) + padding,
			LETTER_LINES[1].Length * (padding + buttonDimensions.x) + padding, (LETTER_LINES[2].Length + 2) * (padding + buttonDimensions.x) + padding };

		int i = 0;
		int j = 0;
		float xOffset;
		// With p the padding and h the button height, the top centre is -p + (-h + 3(p + h) + p) /
		// 2 = h + p, so the rows sit at h + p, 0 and -(h + p), centred on 0.
		float yPosition = -padding + (-buttonDimensions.y + linesInYDirection) / 2.0f;
		foreach (string line in LETTER_LINES)
		{
			char[] lineChars = line.ToCharArray();

            // Centres the row on x = 0: the first slot sits at p + (w - rowWidth) / 2 and the
            // ninth at the mirror position.
            xOffset = padding + (buttonDimensions.x - lengthsInXDirection[i]) / 2.0f;

			for (int k = 0; k < line.Length; ++k)
			{
				KeyboardButton button = CreateKeyboardButton(lineChars[k] + "", LETTERS_ARE_CONSONANTS[i, k], buttonSprite, buttonSpriteDisabled, buttonDimensions);
				letterButtons[j++] = button;
				SetKeyboardButton(button, "" + lineChars[k], new Vector2(xOffset + k * (padding + buttonDimensions.x), yPosition - i * (padding + buttonDimensions.y)));
			}

			++i;
		}

		// backspace button:
		i = 0;
		xOffset = padding + (buttonDimensions.x - lengthsInXDirection[i]) / 2.0f;
		// Backspace fills slot 8 of row 0, right after its eight letters, and gets no label text.
		backspaceButton = CreateKeyboardButton(SPELL_WORD_EXTRA_KEYS[0] + "", false, backspaceButtonSprite, backspaceButtonSpriteDisabled, buttonDimensions);
		SetKeyboardButton(backspaceButton, "", new Vector2(xOffset + LETTER_LINES[i].Length * (padding + buttonDimensions.x), yPosition - i * (padding + buttonDimensions.y)));

		// OK button
		i = 2;
		xOffset = padding + (buttonDimensions.x - lengthsInXDirection[i]) / 2.0f;
		// The OK key is two buttons plus one padding wide, centred at slot 7.5 of row 2, so it
		// covers slots 7 and 8.
		okButton = CreateKeyboardButton(SPELL_WORD_EXTRA_KEYS[1] + "", false, okButtonSprite, okButtonSpriteDisabled,
            new Vector2(2 * buttonDimensions.x + padding, buttonDimensions.y));
		SetKeyboardButton(okButton, okButtonText, new Vector2(xOffset + (LETTER_LINES[i].Length + 0.5f) * (padding + buttonDimensions.x), yPosition - i * (padding + buttonDimensions.y)));
	}

	void Update()
	{
	}

	public void SetKeyListener(KeyListener keyListener)
	{
		this.keyListener = keyListener;
	}

	public KeyListener GetKeyListener()
	{
		return keyListener;
	}

	public void KeyPressed(string value)
	{
		if (keyListener != null)
		{
			keyListener.KeyPressed(value);
		}
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void SetGameState(GameController.GameState gameState)
	{
		if (gameState == GameController.GameState.WAIT_FOR_CONSONANT)
		{
			// A copy is passed because HandleKey removes each matched entry; passing the list
			// itself would empty the remaining consonants.
			SetEnabledKeys(new List<string>(remainingConsonants));
			ShowKeyboard(true);
		}
		else if (gameState == GameController.GameState.WAIT_FOR_VOWEL)
		{
			SetEnabledKeys(new List<string>(remainingVowels));
			ShowKeyboard(true);
		}
		else if (gameState == GameController.GameState.SPELL_PHRASE || gameState == GameController.GameState.WAIT_FOR_FINAL_ROUND_LETTERS)
		{
			// Combine remaining consonants, vowels and any other keys.
			List<string> availableKeys = new List<string>(remainingConsonants);
			availableKeys.AddRange(remainingVowels);
			availableKeys.AddRange(spellWordExtraKeys);
			if (gameState == GameController.GameState.WAIT_FOR_FINAL_ROUND_LETTERS)
			{
				// Removing the OK key's value leaves that key disabled here, while backspace and
				// the remaining letters stay enabled.
				availableKeys.Remove(spellWordExtraKeys[1]);
			}
			SetEnabledKeys(availableKeys);
			ShowKeyboard(true);
		}
		else
		{
			ShowKeyboard(false);
		}
	}

	/// <summary>
	/// Refills both lists with every consonant and vowel for a new round.
	/// </summary>
	public void StartNewRound()
	{
        remainingConsonants = new List<string>();
        remainingVowels     = new List<string>();
		AddCharactersToList(remainingConsonants, CONSONANTS);
		AddCharactersToList(remainingVowels,     VOWELS);
    }

	/// <summary>
	/// Keeps the given lists themselves, so later removals also change the caller's lists.
	/// </summary>
	public void Set(List<string> remainingConsonants, List<string> remainingVowels)
	{
		this.remainingConsonants = remainingConsonants;
		this.remainingVowels     = remainingVowels;
	}

	public List<string> GetRemainingConsonants()
	{
		return remainingConsonants;
	}

	public List<string> GetRemainingVowels()
	{
		return remainingVowels;
	}
	
	/// <summary>
	/// Removes the key from whichever list holds it; a key in neither list is ignored.
	/// </summary>
	public void RemoveLetterFromRemaining(string key)
	{
		remainingConsonants.Remove(key);
		remainingVowels.Remove(key);
	}

	public void RemoveRemainingConsonants()
	{
		remainingConsonants.Clear();
	}

	/// <summary>
	/// Letter buttons are checked first, then backspace and OK; returns null when no button has
	/// this value.
	/// </summary>
	public KeyboardButton FindKeyboardButton(string key)
	{
		KeyboardButton keyboardButton = null;
		// Search in letters first
		foreach (KeyboardButton letterButton in letterButtons)
		{
			if (letterButton.GetValue() == key)
			{
				keyboardButton = letterButton;
				break;
			}
		}
		if (keyboardButton == null)
		{
			// Search in special buttons
			if (backspaceButton.GetValue() == key)
			{
				keyboardButton = backspaceButton;
			}
			else if (okButton.GetValue() == key)
			{
				keyboardButton = okButton;
			}
		}
		return keyboardButton;
	}
	
	private void SetEnabledKeys(List<string> enabledKeys)
	{
		foreach (KeyboardButton button in letterButtons)
		{
			HandleKey(button, enabledKeys);
		}
		HandleKey(backspaceButton, enabledKeys);
		HandleKey(okButton, enabledKeys);
	}

	/// <summary>
	/// Enables the button and removes its one matching entry when its value is in the list,
	/// otherwise disables it; with ["Α", "Β"], the Β button is enabled and the list becomes ["Α"].
	/// </summary>
	private static void HandleKey(KeyboardButton keyboardButton, List<string> enabledKeys)
	{
		int i = enabledKeys.Count - 1;
		while (i >= 0)
		{
			if (keyboardButton.GetValue() == enabledKeys[i])
			{
				keyboardButton.SetEnabled(true);
				enabledKeys.RemoveAt(i);
				break;
			}
			--i;
		}
		if (i < 0)
		{
			keyboardButton.SetEnabled(false);
		}
	}
	
	private static void AddCharactersToList(List<string> list, string characters)
	{
		for (int i = 0; i < characters.Length; ++i)
		{
			list.Add(characters[i] + "");
		}
	}

	private KeyboardButton CreateKeyboardButton(string value, bool isConsonant, Sprite buttonSprite, Sprite buttonSpriteDisabled, Vector2 buttonDimensions)
	{
		GameObject keyboardButton = Instantiate(buttonPrefab);
		KeyboardButton keyboardButtonComponent = keyboardButton.GetComponent<KeyboardButton>();
		keyboardButtonComponent.SetKeyboardController(this);
		keyboardButtonComponent.SetSprites(buttonSprite, buttonSpriteDisabled);
		keyboardButtonComponent.SetEnabled(true);
		keyboardButtonComponent.Set(value, isConsonant);
		UtilsUnity.ScaleSpriteRenderer(keyboardButton.transform.GetChild(0).GetComponent<SpriteRenderer>(), buttonDimensions);
		keyboardButton.GetComponent<BoxCollider2D>().size = buttonDimensions;
		UtilsUnity.SetParent(keyboardButton, buttonsParent);
		return keyboardButtonComponent;
	}

	private void SetKeyboardButton(KeyboardButton button, string text, Vector2 localPosition)
	{
		Transform keyboardButtonTransform = button.gameObject.transform;
		// Child 1 carries the label and child 0 the sprite; only x and y change, so the prefab's z
		// is kept.
		keyboardButtonTransform.GetChild(1).GetComponent<TextMesh>().text = text;
		keyboardButtonTransform.localPosition = new Vector3(localPosition.x, localPosition.y, keyboardButtonTransform.localPosition.z);
	}
	
	private void ShowKeyboard(bool value)
	{
		// A slide still running is stopped, so it can't carry the keyboard past the new one.
		if (showKeyboardCoroutine != null)
		{
			StopCoroutine(showKeyboardCoroutine);
		}
		showKeyboardCoroutine = StartCoroutine(ShowKeyboardCoroutine(value));
    }

    private IEnumerator ShowKeyboardCoroutine(bool value)
    {
        Vector2 fromTo;
        if (value)
        {
            fromTo = new Vector2(keyboardYLimits.x, keyboardYLimits.y);
        }
        else
        {
            fromTo = new Vector2(keyboardYLimits.y, keyboardYLimits.x);
        }

        Transform parentTransform = gameObject.transform.parent;

        // Already in place: nothing moves.
        if (parentTransform.position.y != fromTo.y)
        {
            // Keys stay inactive during the slide, and after a hide they stay inactive.
            isEnabled = false;
            // Each move covers an equal share of the distance, so going from 0 to 7 each step is
            // 0.2. The last loop position is one step short, so the position is set to the end
            // afterwards.
            float step = (fromTo.y - fromTo.x) / ANIMATION_STEPS;
            for (int i = 0; i < ANIMATION_STEPS; ++i)
            {
                parentTransform.position = new Vector3(parentTransform.position.x, fromTo.x + i * step, parentTransform.position.z);
                yield return new WaitForSeconds(0.01f);
            }

            parentTransform.position = new Vector3(parentTransform.position.x, fromTo.y, parentTransform.position.z);
        }

        // Also when already in, as after a hide stopped at its first step.
        if (value)
        {
            isEnabled = true;
        }
    }
	
	/// <summary>
	/// Receives each key value the keyboard forwards; PlayerAI also calls it directly.
	/// </summary>
	public abstract class KeyListener
	{
		public abstract void KeyPressed(string value);
	}
}
