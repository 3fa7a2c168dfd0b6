// Stand-in for Unity's UI, events, scene manager and event system (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.EventSystems).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        // A listener that is a method of a copied object is bound to the copy.
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            // Listeners added with AddListener are copied as well, rebound to the copied object
            // where the map has it, while Unity's Instantiate keeps only the persistent listeners
            // set in the editor.
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>();
            foreach (Delegate listener in listeners)
            {
                Object mapped;
                copy.listeners.Add(listener.Target is Object target && map.TryGetValue(target, out mapped)
                    ? Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method) : listener);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (Delegate listener in listeners.ToArray()) ((UnityAction)listener)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in listeners.ToArray()) ((UnityAction<T0>)listener)(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }

        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text) { this.text = text; }
        }

        /// <summary>
        /// value is a plain field here, so setting it neither clamps it to the options nor raises
        /// an event, as Unity's Dropdown.value property does.
        /// </summary>
        public int value;
        public List<OptionData> options = new List<OptionData>();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        // The host presses objects directly, never through the UI layer.
        public bool IsPointerOverGameObject() { return false; }
    }
}
