/*
 * A single key that stores its letter value and consonant flag, switches between a normal and a
 * disabled sprite, and passes its value to the owning KeyboardController when clicked.
 */
using UnityEngine;

public class KeyboardButton : GameObjectMouseHandler
{
    private KeyboardController keyboardController;
    private Sprite             buttonSprite;
    private Sprite             buttonSpriteDisabled;
    private string             value;
    private bool               isConsonant;
    private bool               isEnabled;
	
	void Awake()
	{
	}

	void Update()
	{
	}

    public void SetKeyboardController(KeyboardController keyboardController)
    {
        this.keyboardController = keyboardController;
    }

    public void SetSprites(Sprite buttonSprite, Sprite buttonSpriteDisabled)
    {
        this.buttonSprite         = buttonSprite;
        this.buttonSpriteDisabled = buttonSpriteDisabled;
    }

    /// <summary>
    /// The sprite sits on child 0; SetSprites must run first so both sprites are known.
    /// </summary>
    public void SetEnabled(bool value)
    {
        isEnabled = value;
        gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = (value ? buttonSprite : buttonSpriteDisabled);
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void Set(string value, bool isConsonant)
    {
        this.value = value;
        this.isConsonant = isConsonant;
    }

    public string GetValue()
    {
        return value;
    }

    public bool IsConsonant()
    {
        return isConsonant;
    }

    /// <summary>
    /// A click counts only when the keyboard is enabled, which means shown and not sliding, and
    /// this key is enabled too.
    /// </summary>
    public override void ClickAction()
    {
        if (keyboardController.IsEnabled() && isEnabled)
        {
            keyboardController.KeyPressed(value);
        }
    }
}
