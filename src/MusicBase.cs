using UnityEngine;

/// <summary>
/// Loops the background music on its own AudioSource; the volume is kept in PlayerPrefs.
/// </summary>
public class MusicBase : MonoBehaviour {

    public AudioClip music;

    public static readonly string KEY_MUSIC_VOLUME = "KEY_MUSIC_VOLUME";

    private static MusicBase instance;

    void Awake() {
        instance = this;
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = music;
        audioSource.loop = true;
        audioSource.volume = GetVolume();
        audioSource.Play();
    }

    public static float GetVolume() {
        return PlayerPrefs.GetFloat(KEY_MUSIC_VOLUME, 1);
    }

    public static void SetVolume(float volume) {
        PlayerPrefs.SetFloat(KEY_MUSIC_VOLUME, volume);
        PlayerPrefs.Save();
        // Applied to the music already playing
        if (instance != null) {
            instance.GetComponent<AudioSource>().volume = volume;
        }
    }
}
