// Stand-in for Unity's engine services and plain components (UnityEngine): time, input, camera,
// application, log, player prefs, assets, renderers, text meshes, lights and audio. What only a
// screen or a speaker would show is printed as a line through Host.Print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.tag == "MainCamera") return camera;
                }
                return null;
            }
        }

        // The screen maps to the world one to one.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.CurrentDirectory, "save");
        public static string version { get { return Host.AppVersion; } }

        public static void OpenURL(string url) { Host.Print("[url] " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print("[log] " + message); }
        public static void LogError(object message) { Host.Print("[log] " + message); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> prefs = new Dictionary<string, string[]>();

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            prefs = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }

        public static void SetInt(string key, int value) { prefs[key] = new[] { "int", value.ToString(CultureInfo.InvariantCulture) }; }
        public static void SetFloat(string key, float value) { prefs[key] = new[] { "float", value.ToString("R", CultureInfo.InvariantCulture) }; }
        public static void SetString(string key, string value) { prefs[key] = new[] { "string", value }; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string[] entry;
            return prefs.TryGetValue(key, out entry) && entry[0] == "int" ? int.Parse(entry[1], CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string[] entry;
            return prefs.TryGetValue(key, out entry) && entry[0] == "float" ? float.Parse(entry[1], CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string[] entry;
            return prefs.TryGetValue(key, out entry) && entry[0] == "string" ? entry[1] : defaultValue;
        }
    }

    public static class Resources
    {
        // The stand-in ships no resources.
        public static T Load<T>(string path) where T : Object { return null; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public class WWW : IDisposable
    {
        public string error { get; private set; }
        public Texture2D texture { get { return null; } }

        public WWW(string url) { error = "No network in the stand-in: " + url; }
        public void Dispose() { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[24];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Light : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Sound(clip, 1);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

        public void PlayOneShot(AudioClip clip, float volumeScale) { Sound(clip, volumeScale); }

        public void Stop() { isPlaying = false; }

        private void Sound(AudioClip sound, float volumeScale)
        {
            if (sound != null && volume * volumeScale > 0) Host.Print("[sound] " + sound.name);
        }
    }
}
