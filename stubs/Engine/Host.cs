// Stand-in for the engine's host side (scene start, frame loop driver, time and input); not the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's controls over the stand-in engine, for example/ and tests/.
    public static class Host
    {
        static string prefsFile;

        public static string PrefsFile
        {
            get { return prefsFile; }
            set
            {
                prefsFile = value;
                PlayerPrefs.Load(value);
            }
        }

        public static Dictionary<string, bool> RemoteBools { get; } = new Dictionary<string, bool>();
        public static int ExceptionCount => Engine.ExceptionCount;
        public static IEnumerable<GameObject> SceneObjects => Engine.Objects.Where(g => !g.destroyed && !g.isAsset).ToArray();

        public static event Action Reset;

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Seed(int seed)
        {
            Random.InitState(seed);
        }

        public static void MarkAsset(GameObject root)
        {
            Engine.MarkAsset(root);
        }

        public static void StartScene()
        {
            Engine.StartScene();
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.keyEvents.Enqueue((key, true));
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.keyEvents.Enqueue((key, false));
        }

        public static void BeginTouch()
        {
            Input.touchEvents.Enqueue(true);
        }

        public static void EndTouch()
        {
            Input.touchEvents.Enqueue(false);
        }

        public static void ApplicationPause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", false, paused);
        }

        public static void ApplicationFocus(bool focused)
        {
            Engine.Broadcast("OnApplicationFocus", false, focused);
        }

        public static void Guard(string where, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Engine.Report(where, e);
            }
        }

        // Destroys every object, saves PlayerPrefs, resets the engine's state and the game's static events.
        public static void EndScene()
        {
            Engine.EndScene();
            PlayerPrefs.Save();
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.deltaTime = 0f;
            Input.Clear();
            Physics.Clear();
            Camera.cameras.Clear();
            RemoteSettings.Clear();
            RemoteBools.Clear();
            AudioListener.pause = false;
            Application.OpenedURLs.Clear();
            Social.LeaderboardShown = 0;
            ClearStaticEvents();
            Reset?.Invoke();
        }

        static void ClearStaticEvents()
        {
            var stubs = typeof(Host).Assembly;
            string stubsName = stubs.GetName().Name;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == stubs || asm.IsDynamic || !asm.GetReferencedAssemblies().Any(n => n.Name == stubsName))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types.Where(t => !t.ContainsGenericParameters))
                {
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsLiteral && !f.IsInitOnly && typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            try
                            {
                                f.SetValue(null, null);
                            }
                            catch (TypeInitializationException)
                            {
                            }
                        }
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)Engine.TimeNow;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    // Input fed by the host: a key press or release shows in the next frame; one touch at most.
    public static class Input
    {
        internal static readonly Queue<(KeyCode key, bool down)> keyEvents = new Queue<(KeyCode, bool)>();
        internal static readonly Queue<bool> touchEvents = new Queue<bool>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static TouchPhase? touch;

        public static int touchCount => touch.HasValue ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch { phase = touch.Value };
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            while (keyEvents.Count > 0)
            {
                var (key, isDown) = keyEvents.Dequeue();
                if (isDown && held.Add(key))
                {
                    down.Add(key);
                }
                else if (!isDown && held.Remove(key))
                {
                    up.Add(key);
                }
            }
            // A touch that began shows Began for one frame, then Stationary until it ends, then
            // Ended for one frame before it clears. Moved and Canceled never occur here, unlike
            // Unity, which reports Moved on frames where the finger moves.
            touch = touch == TouchPhase.Ended ? null : touch == TouchPhase.Began ? TouchPhase.Stationary : touch;
            // One touch change per frame; a begin while touching or an end without a touch is dropped.
            while (touchEvents.Count > 0)
            {
                bool begin = touchEvents.Dequeue();
                if (begin != touch.HasValue)
                {
                    touch = begin ? TouchPhase.Began : TouchPhase.Ended;
                    break;
                }
            }
        }

        internal static void Clear()
        {
            keyEvents.Clear();
            touchEvents.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            touch = null;
        }
    }
}
