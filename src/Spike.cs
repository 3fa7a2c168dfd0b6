using UnityEngine;

/** Script used for the wheel's spike. */
public class Spike : MonoBehaviour {
    /// <summary>
    /// Plays a click each time a column leaves contact with the spike as the wheel turns.
    /// </summary>
    private void OnCollisionExit(Collision collisionInfo) {
        SoundBase.PlaySound(SoundBase.Instance.spikeSound);
    }
}
