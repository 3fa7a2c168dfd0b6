using UnityEngine;

/// <summary>
/// Plays the game's sound effects on its own AudioSource; the volume is kept in PlayerPrefs.
/// </summary>
public class SoundBase : MonoBehaviour {

    public static SoundBase Instance;

    public static readonly string KEY_SOUND_VOLUME = "KEY_SOUND_VOLUME";

    public AudioClip buttonClick;
    public AudioClip bankrupt;
    public AudioClip carLost;
    public AudioClip carWon;
    public AudioClip changeTurn;
    public AudioClip freeSpinAvailable;
    public AudioClip freeSpinWon;
    public AudioClip letterFound;
    public AudioClip letterOrPhraseNotFound;
    public AudioClip loseTurn;
    public AudioClip phraseFound;
    public AudioClip spikeSound;
    public AudioClip tenSecondsBlip;
    public AudioClip tickTock;
    public AudioClip winGame;
    public AudioClip winRound;
    public AudioClip[] helpClips;
    public AudioClip[] fireworks;

    void Awake() {
        Instance = this;
        GetComponent<AudioSource>().volume = GetVolume();
    }

    public static void PlaySound(AudioClip clip) {
        // Volume 0 means the sound is switched off in the settings.
        if (GetVolume() == 0) {
            return;
        }
        Instance.GetComponent<AudioSource>().PlayOneShot(clip);
    }

    public static float GetVolume() {
        return PlayerPrefs.GetFloat(KEY_SOUND_VOLUME, 1);
    }

    public static void SetVolume(float volume) {
        PlayerPrefs.SetFloat(KEY_SOUND_VOLUME, volume);
        PlayerPrefs.Save();
        if (Instance != null) {
            Instance.GetComponent<AudioSource>().volume = volume;
        }
    }

    /// <summary>
    /// An AudioSource on a new GameObject at the sound volume, for a sound the caller controls.
    /// </summary>
    public static AudioSource CreateNewAudioSource() {
        AudioSource audioSource = new GameObject("AudioSource").AddComponent<AudioSource>();
        audioSource.volume = GetVolume();
        return audioSource;
    }
}
