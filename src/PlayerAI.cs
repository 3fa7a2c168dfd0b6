/*
 * Plays a computer player's turn, guided by a strength from 0 to MAX_STRENGTH: up to 25 is weak,
 * 75 and above is strong, and anything between is medium. Decisions go to GameController's button
 * methods and the wheel. Chosen letters are typed after a coroutine delay by calling the
 * keyboard's KeyListener directly. PhraseFound rolls a chance that grows with how much of the
 * board is revealed, and hasAlreadyFoundPhrase carries a successful roll into
 * SpellPhraseCoroutine, which then types the hidden letters.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayerAI : MonoBehaviour
{
    public static readonly float MAX_STRENGTH = 100.0f;
    /// <summary>
    /// Letter weights: entry i belongs to VOWELS[i], and in the consonant table to CONSONANTS[i],
    /// as Awake pairs them.
    /// </summary>
    static float[] VOWELS_FREQUENCIES =
     new float[]{ 0.11773444f,  0.08648701f,  0.0294858f,  0.08311597f,  0.09839104f,  0.04798413f,  0.026644068f };
    static float[] CONSONANTS_FREQUENCIES =
     new float[]{ 0.008303062f,  0.01724737f,  0.015708031f,  0.010240173f,  0.0114995735f,  0.042545095f,  0.031745046f,  0.041291587f, 0.06458086f,
                      0.0072135674f,  0.034005724f,  0.049738757f,  0.08109288f,  0.07023104f,  0.0117026f,  0.010701481f,  0.002310679f };

    public GameController gameController;
    public BoardController boardController;
    public KeyboardController keyboardController;
    private KeyboardController.KeyListener keyListener;
    private Hashtable letterFrequencies;

    private bool hasAlreadyFoundPhrase;
	
	void Awake()
	{
        // The listener is read once here, so it must already be registered on the keyboard; a
        // later SetKeyListener is not seen.
        keyListener = keyboardController.GetKeyListener();
        letterFrequencies = new Hashtable();
        for (int i = CONSONANTS_FREQUENCIES.Length - 1; i >= 0; --i)
        {
            letterFrequencies.Add(KeyboardController.CONSONANTS[i] + "", CONSONANTS_FREQUENCIES[i]);
        }
        for (int i = VOWELS_FREQUENCIES.Length - 1; i >= 0; --i)
        {
            letterFrequencies.Add(KeyboardController.VOWELS[i] + "", VOWELS_FREQUENCIES[i]);
        }
    }

	public void Reset()
	{
		hasAlreadyFoundPhrase = false;
	}

    public void SpinWheelOrBuyVowelOrSpellPhrase(float playerStrength)
    {
		float completionPercentage;
        if (PhraseFound(playerStrength, out completionPercentage))
        {
			hasAlreadyFoundPhrase = true;
			gameController.SpellPhraseButtonPressed();
        }
		else if (gameController.CanBuyVowel())
        {
			if (playerStrength >= 75) // Strong player
			{
				// A strong player buys a vowel only past 45% revealed and when score plus the
				// round bonus exceeds four vowel prices; with a vowel price of 250 that means more
				// than 1000.
				if (completionPercentage > 0.45f && gameController.GetCurrentPlayerScore() + GameController.ROUND_BONUSES[gameController.GetGameRound()] > 4 * GameController.VOWEL_PRICE)
				{
					gameController.BuyVowelButtonPressed();
				}
				else
				{
					gameController.wheel.GetComponent<Wheel>().Spin();
				}
			}
			else if (playerStrength > 25) // Medium player
			{
				// Medium thresholds are looser: past 35% revealed and above 2.5 vowel prices.
				if (completionPercentage > 0.35f && gameController.GetCurrentPlayerScore() + GameController.ROUND_BONUSES[gameController.GetGameRound()] > 2.5f * GameController.VOWEL_PRICE)
				{
					gameController.BuyVowelButtonPressed();
				}
				else
				{
					gameController.wheel.GetComponent<Wheel>().Spin();
				}
			}
			else // Weak player
			{
				gameController.wheel.GetComponent<Wheel>().Spin();
			}
        }
		else
		{
			gameController.wheel.GetComponent<Wheel>().Spin();
		}
	}
	
	public void ChooseConsonant(float playerStrength)
	{
		StartCoroutine(ChooseConsonantCoroutine(playerStrength));
    }

	public void UseFreeSpinChoice(float playerStrength)
	{
		// A weak player gives up the turn instead of using a free spin.
		if (playerStrength <= 25)
		{
			gameController.LoseTurn();
		}
		else
		{
			gameController.ShowMessage(gameController.freeSpinUsedText, gameController.FreeSpinUsed);
		}
	}

    public void BuyVowelOrSpellPhrase(float playerStrength)
    {
        if (PhraseFound(playerStrength))
        {
			hasAlreadyFoundPhrase = true;
			gameController.SpellPhraseButtonPressed();
        }
        else
        {
            gameController.BuyVowelButtonPressed();
        }
    }

    public void ChooseVowel(float playerStrength)
    {
        StartCoroutine(ChooseVowelCoroutine(playerStrength));
    }

    public void SpellPhrase(float playerStrength)
    {
        if (!hasAlreadyFoundPhrase)
        {
            // A phrase found earlier stays found; otherwise one new roll decides whether
            // SpellPhraseCoroutine types the letters.
            hasAlreadyFoundPhrase = PhraseFound(playerStrength);
        }
        // The parameterless SpellPhrase overload runs as the callback after the message.
        gameController.ShowMessage(gameController.willSpellPhraseText, SpellPhrase);
    }

    private IEnumerator ChooseConsonantCoroutine(float playerStrength)
    {
        yield return new WaitForSeconds(1.5f);
		List<string> remainingConsonants = keyboardController.GetRemainingConsonants();
        keyListener.KeyPressed(ChooseLetter(remainingConsonants, playerStrength));
    }

    private IEnumerator ChooseVowelCoroutine(float playerStrength)
    {
        yield return new WaitForSeconds(0);
        List<string> remainingVowels = keyboardController.GetRemainingVowels();
        keyListener.KeyPressed(ChooseLetter(remainingVowels, playerStrength));
    }
	
    private string ChooseLetter(List<string> remainingLetters, float playerStrength)
    {
        if (playerStrength <= 25)
        {
            // Weak player: each remaining letter has an equal chance, since Random.Range excludes
            // its upper bound; the list must not be empty.
            return remainingLetters[Random.Range(0, remainingLetters.Count)];
        }
        else if (playerStrength >= 75) // Strong player
        {
            // Strong player takes the highest weight; on a tie the earlier letter is kept.
            int maxValueIndex = 0;
            float maxValue = (float)letterFrequencies[remainingLetters[0]];
            for (int i = 1; i < remainingLetters.Count; ++i)
            {
                float currValue = (float)letterFrequencies[remainingLetters[i]];
                if (currValue > maxValue)
                {
                    maxValue = currValue;
                    maxValueIndex = i;
                }
            }
            return remainingLetters[maxValueIndex];
        }
        // else: medium-strength player
        float[] frequencies = new float[remainingLetters.Count];
        float sum = 0;
        for (int i = 0; i < remainingLetters.Count; ++i)
        {
            float frequency = (float)letterFrequencies[remainingLetters[i]];
            frequencies[i] = frequency;
            sum += frequency;
        }
        // normalize frequencies
        for (int i = frequencies.Length - 1; i >= 0; --i)
        {
            frequencies[i] /= sum;
        }
        // construct map
        float[] map = new float[frequencies.Length];
        map[0] = frequencies[0];
        for (int i = 1; i < frequencies.Length; ++i)
        {
            map[i] = map[i - 1] + frequencies[i];
        }

        float randValue = Random.value;
        for (int i = 0; i < map.Length; ++i)
        {
            if (randValue <= map[i])
            {
                return remainingLetters[i];
            }
        }
        // Reached only if rounding leaves the last map entry just under the roll.
        return remainingLetters[remainingLetters.Count - 1];
    }

    private bool PhraseFound(float playerStrength)
    {
		float completionPercentage;
        return PhraseFound(playerStrength, out completionPercentage);
    }

    private bool PhraseFound(float playerStrength, out float completionPercentage)
    {
        List<GameObject> hiddenLetters = new List<GameObject>();
        boardController.FillHiddenLettersList(hiddenLetters);
		// Share of squares already revealed; 4 hidden out of 10 gives 0.6.
		completionPercentage = 1.0f - (float)hiddenLetters.Count / boardController.GetPhraseLetters().Count;
		float probability;
		if (completionPercentage <= 0.4f)
		{
			probability = 0.0f;
		}
		else if (completionPercentage <= 0.7f)
		{
			// Between 0.4 and 0.7 the chance rises along this curve: about 0.01 at 0.4, 0.12 at
			// 0.5, 0.35 at 0.6 and 0.99 at 0.7.
			probability = 1.0f / Mathf.Pow(4.4f * completionPercentage - 4, 2) - 0.19f;
		}
		else
		{
			probability = 1.0f;
		}
        // Scaled by strength, so at 0.5 revealed a player of strength 50 succeeds with a chance of
        // about 0.06.
        probability *= playerStrength / MAX_STRENGTH;
        return (Random.value < probability);
    }

    private void SpellPhrase()
    {
        StartCoroutine(SpellPhraseCoroutine());
    }

    private IEnumerator SpellPhraseCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        // Without a found phrase nothing is typed, and only the OK key's value is sent.
        if (hasAlreadyFoundPhrase)
        {
            List<GameObject> hiddenLetters = boardController.GetHiddenLetters();
            foreach (GameObject letterObject in hiddenLetters)
            {
                // Each hidden square's letter is sent, with a 0.4-second pause between presses.
                keyListener.KeyPressed(letterObject.GetComponent<LetterSquare>().GetValue());
                yield return new WaitForSeconds(0.4f);
            }
        }
        keyListener.KeyPressed(KeyboardController.SPELL_WORD_EXTRA_KEYS[1] + "");
    }
}
