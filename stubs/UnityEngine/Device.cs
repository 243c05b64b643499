// Stand-in for the engine's device side: Application, Screen, SystemInfo, QualitySettings, Input and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer,
        IPhonePlayer,
        Android
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static int targetFrameRate { get; set; } = -1;

        // host side setter
        public static RuntimePlatform platform { get; set; }

        // host side setter
        public static NetworkReachability internetReachability { get; set; }

        // Inside a frame the load happens once the current message returns; outside one it happens now.
        public static void LoadLevel(int index)
        {
            Host.RequestLoad(index);
        }

        public static void Quit()
        {
            // Only raises a flag, which stops Host.Run; nothing is closed, and frames driven one
            // by one with Host.Frame still run.
            Host.QuitRequested = true;
        }

        internal static void Reset()
        {
            loadedLevel = 0;
            targetFrameRate = -1;
            platform = RuntimePlatform.WindowsPlayer;
            internetReachability = NetworkReachability.NotReachable;
            Screen.width = 1024;
            Screen.height = 768;
            Screen.sleepTimeout = -2;
            SystemInfo.Reset();
            QualitySettings.level = 0;
            Shader.globalMaximumLOD = int.MaxValue;
        }
    }

    public static class Screen
    {
        // host side setter
        public static int width { get; set; } = 1024;

        // host side setter
        public static int height { get; set; } = 768;

        public static int sleepTimeout { get; set; } = -2;

        /// <summary>
        /// The size changes at once and fullscreen is ignored, where the engine applies a new
        /// resolution only after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        // host side setter
        public static int processorCount { get; set; } = Environment.ProcessorCount;

        // host side setter (MB)
        public static int systemMemorySize { get; set; } = MachineMemory();

        // host side setter
        public static string deviceModel { get; set; } = "";

        private static int MachineMemory()
        {
            return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        }

        internal static void Reset()
        {
            processorCount = Environment.ProcessorCount;
            systemMemorySize = MachineMemory();
            deviceModel = "";
        }
    }

    public static class QualitySettings
    {
        internal static int level;

        /// <summary>
        /// Only the index is kept; no settings change, and the flag for expensive changes is
        /// ignored.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }

        // host side
        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        RightControl = 305,
        LeftControl = 306
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        private static Touch[] held = new Touch[0];
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouse;
        private static bool mouseUp;

        // Off: only the first touch is reported.
        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount => multiTouchEnabled ? held.Length : Math.Min(held.Length, 1);

        public static Touch[] touches
        {
            get
            {
                var result = new Touch[touchCount];
                Array.Copy(held, result, result.Length);
                return result;
            }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            return held[index];
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Only button 0 is ever held or released here; any other button reads false, where the
        /// engine tracks several buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        // host side: the touches held from now on (none = empty)
        public static void SetTouches(params Vector2[] positions)
        {
            held = Array.ConvertAll(positions, p => new Touch { position = p });
        }

        // host side: held from now on; going down makes GetKeyDown true during the next frame only
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && keys.Add(key))
                keysDown.Add(key);
            else if (!isHeld)
                keys.Remove(key);
        }

        // host side: mouse button 0; a release makes GetMouseButtonUp true during the next frame only
        public static void SetMouseButton(bool isHeld)
        {
            if (mouse && !isHeld)
                mouseUp = true;
            mouse = isHeld;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseUp = false;
        }

        internal static void Reset()
        {
            held = new Touch[0];
            keys.Clear();
            keysDown.Clear();
            mouse = mouseUp = false;
            multiTouchEnabled = true;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Write();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Write();
        }

        // host side: keeps the prefs in that file (read now if it exists, written on every change); null = memory only
        public static void UseFile(string path)
        {
            file = path;
            if (path == null || !File.Exists(path))
                return;
            values.Clear();
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
        }

        /// <summary>
        /// Each change is written to the file at once, where the engine keeps changes in memory
        /// until a save or quit.
        /// </summary>
        private static void Write()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }
}
