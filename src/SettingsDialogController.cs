/*
 * Drives a settings dialog whose music and sound buttons toggle the global volumes between 0 and 1
 * and swap their icons to match; it can open with or without pausing, and closing always sets
 * timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialogController : MonoBehaviour {

    public Sprite musicOn;
    public Sprite musicOff;
    public Sprite soundOn;
    public Sprite soundOff;

	/// <summary>
	/// Sets both icons from the stored volumes when the dialog first becomes active.
	/// </summary>
	private void Awake() {
        UpdateMusicButton();
        UpdateSoundButton();
	}

    public void OpenDialogWithoutPause() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);
        gameObject.SetActive(true);
    }

    public void OpenDialog() {
        // Pause game
        Time.timeScale = 0;

        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        gameObject.SetActive(true);
    }

    public void MusicButtonPressed() {
        // Toggle music
        MusicBase.SetVolume(MusicBase.GetVolume() == 0 ? 1 : 0);
        UpdateMusicButton();
    }

    public void SoundButtonPressed() {
        // Toggle sound
        SoundBase.SetVolume(SoundBase.GetVolume() == 0 ? 1 : 0);
        UpdateSoundButton();
    }

	public void CloseButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        gameObject.SetActive(false);
        Time.timeScale = 1;
	}

    private void UpdateMusicButton() {
        // Relies on the hierarchy: the third child holds the music button first and the sound
        // button second.
        Transform smallButton = transform.GetChild(2).GetChild(0);
        Image image = smallButton.GetComponent<Image>();
        image.sprite = MusicBase.GetVolume() == 0 ? musicOff : musicOn;
    }

    private void UpdateSoundButton() {
        Transform smallButton = transform.GetChild(2).GetChild(1);
        Image image = smallButton.GetComponent<Image>();
        image.sprite = SoundBase.GetVolume() == 0 ? soundOff : soundOn;
    }
}
