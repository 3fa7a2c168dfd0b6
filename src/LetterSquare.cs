/*
 * Holds the letter a board square shows; IsVowel tests it against KeyboardController.VOWELS.
 */
using UnityEngine;

public class LetterSquare : MonoBehaviour
{
	private string value;
	
	void Start()
	{
	}
		
	public void SetValue(string value)
	{
		this.value = value;
	}
	
	public string GetValue()
	{
		return value;
	}

	public bool IsVowel()
	{
		return KeyboardController.VOWELS.Contains(value);
	}
}
