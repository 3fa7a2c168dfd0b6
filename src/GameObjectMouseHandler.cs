using UnityEngine;

/// <summary>
/// A GameObject that reacts to a mouse click (press and release on it) with ClickAction.
/// </summary>
public abstract class GameObjectMouseHandler : MonoBehaviour {

    public abstract void ClickAction();

    void OnMouseUpAsButton() {
        ClickAction();
    }
}
