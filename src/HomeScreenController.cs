/*
 * Runs the home screen: on load it checks for an app update, fires the start-up trigger counters,
 * labels the play button as continue or play, and advances the rate-us counter. Button handlers
 * play a click, then open a dialog, load a scene or open an external page. The saved-game key in
 * PlayerPrefs is shared state that decides both the button label and which scene Play loads.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreenController : MonoBehaviour {

	public GameObject infoDialog;
	public GameObject rateUsDialog;
	public GameObject percentAdDialog;
    public GameObject playButton;
    public string playText;
    public string continueText;

    public PeriodicActionTriggerCounter[] onAppStartTriggerCounters;

    public string rateUsUrlAndroid;
    public string rateUsUrlIOS;
	public string facebookPageUrl;
    public string kidBeowulfUrlAndroid;
    public string kidBeowulfUrlIOS;
	public string greekCrosswordsUrl;
	public string lexosynthesiUrlAndroid;
	public string lexosynthesiUrlIOS;

	public static readonly string KEY_TIMES_STARTED = "KEY_TIMES_STARTED";
	public static readonly string KEY_HAS_PRESSED_RATE_US = "KEY_HAS_PRESSED_RATE_US";

	void Awake() {
		Input.multiTouchEnabled = false;
		// Subscribing before CheckIfAppUpdated lets an update event raised during the check reach
		// OnAppUpdated.
		GetComponent<AppUpdateListener>().OnAppUpdated += OnAppUpdated;
        GetComponent<AppUpdateListener>().CheckIfAppUpdated();

        foreach (PeriodicActionTriggerCounter triggerCounter in onAppStartTriggerCounters) {
            triggerCounter.Trigger();
        }

        // Same test as PlayButtonPressed, so the label matches where the button leads.
        if (PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE)) {
            playButton.transform.GetChild(0).GetComponent<Text>().text = continueText;
        } else {
            playButton.transform.GetChild(0).GetComponent<Text>().text = playText;
        }

        ShowRateUsDialog();
	}

    public void PlayButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        // A stored game state resumes straight into MainGame; otherwise the line-up is chosen
        // first.
        if (PlayerPrefs.HasKey(GameStateIO.KEY_GAME_STATE)) {
            SceneManager.LoadScene("MainGame");
        } else {
            SceneManager.LoadScene("SelectPlayers");
        }
    }
	
	/// <summary>
	/// Runs on every home screen load. The counter goes 0 to 6 one call at a time; on the seventh
	/// call it reads 6, so 6 % 7 == 6 shows the dialog and resets to 0, meaning the prompt appears
	/// every seventh load until rate-us is pressed.
	/// </summary>
	public void ShowRateUsDialog() {

		// Player has pressed rate us
		if (PlayerPrefs.GetInt(KEY_HAS_PRESSED_RATE_US, 0) == 1) {
			return;
		}

		int timesStarted = PlayerPrefs.GetInt(KEY_TIMES_STARTED, 0);
		if (timesStarted % 7 == 6) {
            // Play sound
            SoundBase.PlaySound(SoundBase.Instance.buttonClick);

			rateUsDialog.SetActive(true);
			PlayerPrefs.SetInt(KEY_TIMES_STARTED, 0);
		}
		else {
			PlayerPrefs.SetInt(KEY_TIMES_STARTED, timesStarted + 1);
		}
		PlayerPrefs.Save();
	}
	
	public void ShowPercentAdDialog() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        percentAdDialog.SetActive(true);
	}

	public void RateUsButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        rateUsDialog.SetActive(false);
		Application.OpenURL(rateUsUrlAndroid);
		// Turn off rate us dialog
		PlayerPrefs.SetInt(KEY_HAS_PRESSED_RATE_US, 1);
		// Saving immediately keeps the opt-out stored even if the app is closed from the opened
		// page.
		PlayerPrefs.Save();
	}

	public void InfoButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        infoDialog.SetActive(true);
	}

	public void FacebookPageButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        Application.OpenURL(facebookPageUrl);
	}

	public void KidBeowulfButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        Application.OpenURL(kidBeowulfUrlAndroid);
	}

	public void GreekCrosswordsButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        Application.OpenURL(greekCrosswordsUrl);
	}

	public void LexosynthesiButtonPressed() {
        // Play sound
        SoundBase.PlaySound(SoundBase.Instance.buttonClick);

        Application.OpenURL(lexosynthesiUrlAndroid);
	}

    private void OnAppUpdated(object sender, EventArgs eventArgs) {
        // The sender is cast to string as the previous version; any other sender type throws
        // InvalidCastException.
        String oldVersion = (String) sender;

        // The app is running for the first time
        if (AppUpdateListener.IsFirstRun(oldVersion) &&
            !PlayerPrefs.HasKey(SelectPlayersController.KEY_FIRST_RUN)) {
            return;
        }
    }
}
