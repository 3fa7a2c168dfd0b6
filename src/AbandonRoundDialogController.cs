/*
 * Pauses play while a confirm-abandon-round prompt is shown and, on confirmation, closes it and
 * hands control to the assigned GameController.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class AbandonRoundDialogController : MonoBehaviour {

	public GameController gameController;
	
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
		// Closing first restores timeScale to 1, so the controller's abandon logic runs unpaused.
		CancelButtonPressed();
        gameController.AbandonRoundSelectedFromDialog();
	}
	
	public void CancelButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
