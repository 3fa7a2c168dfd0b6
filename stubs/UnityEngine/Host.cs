// The host's side of the engine stand-in: what Unity's player does for a person at the screen.
// The example and the tests load scenes, run the clock, press and drag objects, and read what the
// screen shows and what was printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static string AppVersion = "1.0";
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void Reset(string dataPath, int seed)
        {
            Engine.Reset();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Random.InitState(seed);
            Input.mousePosition = Vector3.zero;
            Lines.Clear();
            Errors.Clear();
        }

        // What a quitting player does: the preferences are written.
        public static void Quit()
        {
            Engine.Reset();
            PlayerPrefs.Save();
        }

        public static void Print(string line)
        {
            Lines.Add(line);
        }

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            Print("[error] " + e);
        }

        public static string Scene { get { return Engine.activeScene; } }

        public static void LoadScene(string name) { Engine.LoadScene(name); }

        public static void Frame() { Engine.Frame(); }

        public static void Run(float seconds)
        {
            for (int frames = Mathf.RoundToInt(seconds / Engine.FRAME); frames > 0; frames--) Engine.Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (int frames = Mathf.RoundToInt(maxSeconds / Engine.FRAME); frames > 0; frames--)
            {
                if (condition()) return true;
                Engine.Frame();
            }
            return condition();
        }

        public static GameObject Find(string name)
        {
            return Active().FirstOrDefault(o => o.name == name);
        }

        public static bool Click(string name)
        {
            GameObject gameObject = Find(name);
            return gameObject != null && Click(gameObject);
        }

        // A button is pressed when it is interactable; any other object gets the mouse messages.
        public static bool Click(GameObject gameObject)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return false;
            Engine.RunStarts();
            Button button = gameObject.GetComponent<Button>();
            if (button != null)
            {
                if (!button.interactable) return false;
                button.onClick.Invoke();
                return true;
            }
            Input.mousePosition = gameObject.transform.position;
            Engine.SendToObject(gameObject, "OnMouseDown");
            Engine.SendToObject(gameObject, "OnMouseUp");
            Engine.SendToObject(gameObject, "OnMouseUpAsButton");
            return true;
        }

        public static void Drag(GameObject gameObject, Vector2 from, Vector2 to, float seconds)
        {
            Engine.RunStarts();
            Vector3 origin = gameObject.transform.position;
            Input.mousePosition = origin + (Vector3)from;
            Engine.SendToObject(gameObject, "OnMouseDown");
            int frames = Math.Max(1, Mathf.RoundToInt(seconds / Engine.FRAME));
            for (int i = 1; i <= frames; i++)
            {
                Input.mousePosition = origin + (Vector3)(from + (to - from) * ((float)i / frames));
                Engine.Frame();
            }
            Engine.SendToObject(gameObject, "OnMouseUp");
        }

        // Every active object, parents before children, in the order they were made.
        public static IEnumerable<GameObject> Active()
        {
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToArray())
            {
                foreach (GameObject gameObject in Tree(root)) yield return gameObject;
            }
        }

        private static IEnumerable<GameObject> Tree(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy) yield break;
            yield return gameObject;
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                foreach (GameObject o in Tree(child.gameObject)) yield return o;
            }
        }

        // What the screen shows: dialogs, texts, buttons and grids of lettered squares, one a line.
        public static List<string> Show()
        {
            List<string> lines = new List<string>();
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToArray())
            {
                Show(root, lines, "");
            }
            return lines;
        }

        private static void Show(GameObject gameObject, List<string> lines, string indent)
        {
            if (!gameObject.activeInHierarchy) return;
            if (gameObject.name.EndsWith("Dialog"))
            {
                lines.Add(indent + "== " + gameObject.name + " ==");
                indent += "  ";
            }
            Button button = gameObject.GetComponent<Button>();
            Image image = gameObject.GetComponent<Image>();
            if (button != null) lines.Add(indent + "[" + gameObject.name + "] " + (button.interactable ? "enabled" : "disabled")
                + (image != null && image.sprite != null ? " (" + image.sprite.name + ")" : ""));
            Text text = gameObject.GetComponent<Text>();
            if (text != null && text.text != string.Empty) lines.Add(indent + gameObject.name + ": " + Plain(text.text));
            InputField field = gameObject.GetComponent<InputField>();
            if (field != null) lines.Add(indent + gameObject.name + ": [" + field.text + "]");
            Dropdown dropdown = gameObject.GetComponent<Dropdown>();
            if (dropdown != null && dropdown.options.Count > dropdown.value) lines.Add(indent + gameObject.name + ": <" + dropdown.options[dropdown.value].text + ">");
            List<Transform> cells = gameObject.transform.children.Where(c => c.gameObject.activeInHierarchy && c.GetComponentInChildren<SpriteRenderer>() != null).ToList();
            if (cells.Count >= 8)
            {
                if (!InView(gameObject.transform.position)) return;
                // A grid of squares shows its letters row by row: '_' for a hidden letter, '·' for a
                // disabled key.
                lines.Add(indent + gameObject.name + ":");
                foreach (IGrouping<float, Transform> row in cells.GroupBy(c => (float)Math.Round(c.localPosition.y, 2)).OrderByDescending(g => g.Key))
                {
                    lines.Add(indent + "  " + string.Concat(row.OrderBy(c => c.localPosition.x).Select(Cell)));
                }
                foreach (Transform child in gameObject.transform.children.Except(cells).ToArray()) Show(child.gameObject, lines, indent);
                return;
            }
            TextMesh mesh = gameObject.GetComponent<TextMesh>();
            if (mesh != null && mesh.text != string.Empty) lines.Add(indent + gameObject.name + ": " + Plain(mesh.text));
            foreach (Transform child in gameObject.transform.children.ToArray()) Show(child.gameObject, lines, indent);
        }

        private static string Cell(Transform cell)
        {
            TextMesh mesh = cell.GetComponentInChildren<TextMesh>();
            SpriteRenderer sprite = cell.GetComponentInChildren<SpriteRenderer>();
            if (mesh == null) return " ";
            if (!mesh.gameObject.activeInHierarchy) return "_";
            if (sprite.sprite != null && sprite.sprite.name.EndsWith("Disabled")) return "·";
            if (mesh.text == string.Empty) return sprite.sprite == null ? "?" : "[" + sprite.sprite.name + "]";
            return mesh.text.Length > 1 ? "[" + mesh.text + "]" : mesh.text;
        }

        // Squares slid out of the main camera's view are not on the screen.
        private static bool InView(Vector3 position)
        {
            Camera camera = Camera.main;
            return camera == null || Math.Abs(position.y - camera.transform.position.y) <= camera.orthographicSize;
        }

        private static string Plain(string richText)
        {
            return Regex.Replace(richText, "<[^>]*>", "").Replace("\n", " / ");
        }
    }
}
