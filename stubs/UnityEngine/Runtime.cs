/*
 * Stand-in for Unity's runtime services (not Unity itself): Camera, Screen, Application, Debug,
 * Input (fed by the host console), Resources (real files for text, blank placeholders for art),
 * plain records for renderers, audio and particles, WWW as a blocking HTTP GET, and SceneManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    /// <summary>
    /// Always LinuxPlayer, whatever the host is; Unity reports the platform that is actually
    /// running.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum KeyCode { None = 0, A = 97, D = 100, R = 114, S = 115, W = 119 }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Picks the first enabled Camera on an active object. Unity's Camera.main requires the
        /// MainCamera tag, which this stub ignores.
        /// </summary>
        public static Camera main => Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = (p - transform.position) * (Screen.height / (2 * orthographicSize));
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, p.z - transform.position.z);
        }
    }

    /// <summary>Marks a UI root: its children are laid out in screen pixels.</summary>
    public class Canvas : Behaviour { }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        /// <summary>The save folder: $GAME_DATA_DIR, or ./saves.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.CurrentDirectory, "saves");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public static class Debug
    {
        public static TextWriter output = Console.Out;
        public static int exceptionCount;
        public static event Action<string> logged;

        static void Write(string line) { output.WriteLine(line); logged?.Invoke(line); }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e)
        {
            exceptionCount++;
            Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        /// <summary>
        /// Only button 0 is ever reported; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        internal static void Clear() { keysDown.Clear(); keysUp.Clear(); mouseDown = mouseUp = false; }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }
    public class Font : Object { }

    public class Material : Object
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) => floats[property] = value;
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            if (typeof(T) == typeof(Sprite))
            {
                if (!sprites.TryGetValue(path, out var s)) sprites[path] = s = new Sprite { name = path };
                return (T)(Object)s;
            }
            // Other types get a new blank instance named by the path even when no asset exists
            // there; Unity returns null for a missing asset.
            var o = (T)Activator.CreateInstance(typeof(T));
            o.name = path;
            return o;
        }
    }

    public class Renderer : Behaviour
    {
        Material mat;
        public Material material { get => mat ??= new Material { name = "Sprites-Default (Instance)" }; set => mat = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public float time;
        public int playCount;
        /// <summary>
        /// Only records the call: no sound plays, and nothing here advances time, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; time = 0; playCount++; }
    }

    public class ParticleSystem : Component
    {
        public int playCount, emitted;
        public void Play() => playCount++;
        public void Emit(int count) => emitted += count;
    }

    /// <summary>A blocking HTTP GET; text is the body, "" on failure.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url, text = "", error;
        public bool isDone = true;

        public WWW(string url)
        {
            this.url = url;
            // Blocks in the constructor until the GET ends, so isDone is already true; Unity's WWW
            // downloads in the background.
            try { text = client.GetStringAsync(new Uri(url)).GetAwaiter().GetResult(); }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene, buildIndex = Engine.SceneIndex(Engine.activeScene) };
    }
}
