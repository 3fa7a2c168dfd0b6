using System;
using UnityEngine;

/// <summary>
/// Tells when the app runs with a version other than the one saved on its last run.
/// </summary>
public class AppUpdateListener : MonoBehaviour {

    public static readonly string KEY_APP_VERSION = "KEY_APP_VERSION";

    /// <summary>
    /// Raised with the old version as sender (null on the first run).
    /// </summary>
    public event EventHandler OnAppUpdated;

    public void CheckIfAppUpdated() {
        string oldVersion = PlayerPrefs.HasKey(KEY_APP_VERSION) ? PlayerPrefs.GetString(KEY_APP_VERSION) : null;
        if (oldVersion != Application.version) {
            PlayerPrefs.SetString(KEY_APP_VERSION, Application.version);
            PlayerPrefs.Save();
            if (OnAppUpdated != null) {
                OnAppUpdated(oldVersion, EventArgs.Empty);
            }
        }
    }

    public static bool IsFirstRun(string oldVersion) {
        return string.IsNullOrEmpty(oldVersion);
    }
}
