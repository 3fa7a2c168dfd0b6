using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts triggers in PlayerPrefs under key and runs the action on every period-th one.
/// </summary>
public class PeriodicActionTriggerCounter : MonoBehaviour {

    public string key;
    public int period;
    public UnityEvent action = new UnityEvent();

    public void Trigger() {
        int count = PlayerPrefs.GetInt(key, 0) + 1;
        // The count restarts after each run of the action.
        PlayerPrefs.SetInt(key, count >= period ? 0 : count);
        PlayerPrefs.Save();
        if (count >= period) {
            action.Invoke();
        }
    }
}
