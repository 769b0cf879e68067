// Stand-in for the engine's services and plain components (Debug, PlayerPrefs, Screen, Camera, Animator,
// renderers, materials, audio, Application, Social, RemoteSettings); not the engine's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always true in this stub; in Unity it is true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message ?? "Null"));
        }
    }

    // Kept in memory; Save writes the plain text file Host.PrefsFile names (one "kind<TAB>key<TAB>value" a line).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void Save()
        {
            if (string.IsNullOrEmpty(Host.PrefsFile))
            {
                return;
            }
            var lines = values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
                + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(Host.PrefsFile, lines);
        }

        internal static void Load(string file)
        {
            values.Clear();
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                values[key] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here and settable only inside this assembly; Unity reports the
        /// real screen or window size in pixels.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> cameras = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.FirstOrDefault(c => c.enabled && !c.go.isAsset && c.go.activeInHierarchy && c.go.tag == "MainCamera");
            }
        }

        internal override void Attached()
        {
            cameras.Add(this);
        }
    }

    public class Animator : Behaviour
    {
        // Every trigger set, in order, for tests.
        public List<string> Triggers = new List<string>();

        public string LastTrigger => Triggers.Count > 0 ? Triggers[Triggers.Count - 1] : null;

        /// <summary>
        /// Only records the name; unlike Unity, no controller parameter is set or checked, so
        /// nothing animates.
        /// </summary>
        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }
    }

    public class Renderer : Component
    {
        Material _material;
        bool ownMaterial;

        public bool enabled { get; set; } = true;

        // The first read gives this renderer its own copy of the shared material, as in the engine.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    _material = _material is null ? new Material() : new Material(_material) { name = _material.name + " (Instance)" };
                    ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>
        /// Unity has no parameterless Material constructor and needs a shader or a material to
        /// copy; here a new material just holds a white _Color.
        /// </summary>
        public Material()
        {
            _name = "Material";
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            _name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out var c) ? c : Color.clear;
        }

        internal override Object Duplicate()
        {
            return new Material(this);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        /// <summary>
        /// A plain flag here; in Unity setting it pauses the audio system.
        /// </summary>
        public static bool pause { get; set; }
    }

    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            // Records and prints the address instead of opening it as Unity does.
            OpenedURLs.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }
    }

    public static class Social
    {
        public static int LeaderboardShown;

        public static void ShowLeaderboardUI()
        {
            // Counts and prints the call; Unity shows the platform's leaderboard UI.
            LeaderboardShown++;
            Console.WriteLine("[Social] ShowLeaderboardUI");
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        // Raised once, in the first frame after the scene starts, after that frame's Start calls.
        public static event UpdatedEventHandler Updated;

        public static bool GetBool(string key, bool defaultValue = false)
        {
            // Reads values the host supplies, not settings fetched from Unity's remote service.
            return Host.RemoteBools.TryGetValue(key, out var v) ? v : defaultValue;
        }

        internal static void Raise()
        {
            var handler = Updated;
            if (handler != null)
            {
                Host.Guard("RemoteSettings.Updated", () => handler());
            }
        }

        internal static void Clear()
        {
            Updated = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game only imports this namespace; nothing in it is called.
    internal static class SceneManagementNamespace
    {
    }
}
