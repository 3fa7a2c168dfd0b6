/*
 * Pauses play while an abandon-game prompt is open; Yes and No both resume and go home, No
 * deleting the saved game first, while Cancel just closes and resumes.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class AbandonGameDialogController : MonoBehaviour {
	
	void Awake() {
	}
	
	public void OpenDialog() {
		
		// Pause game
		Time.timeScale = 0;

        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);
		
		gameObject.SetActive(true);
	}
	
	public void YesButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

		gameObject.SetActive(false);
		// Time.timeScale is global and survives scene loads, so it is reset before leaving or the
		// home screen would start frozen.
		Time.timeScale = 1;
        SceneManager.LoadScene("HomeScreen");
	}

    public void NoButtonPressed() {
		GameStateIO.DeleteGameState();

        YesButtonPressed();
    }
	
	public void CancelButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
