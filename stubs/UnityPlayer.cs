// Stand-in for the Unity player's services and the device: Time, Input (fed by the host), Screen,
// Application, Resources (text assets from Resources/, prefabs from the host), PlayerPrefs (kept in
// a file), Debug, and plain stand-ins of the phone's parts: Handheld, Social (no signed-in user) and
// the Java bridge (AndroidJavaClass/AndroidJavaObject: the activity's toasts and dialogs, the
// locale from the machine's LANG).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    /// <summary>The player's input for the current frame, as the host feeds it.</summary>
    public static class Input
    {
        static readonly List<Touch> frameTouches = new List<Touch>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown;

        public static Touch[] touches { get { return frameTouches.ToArray(); } }
        public static int touchCount { get { return frameTouches.Count; } }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        /// <summary>One finger's state this frame; the first finger also drives the mouse.</summary>
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            frameTouches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
            if (fingerId != 0) return;
            mouseDown |= phase == TouchPhase.Began;
            mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
        }

        public static void KeyUp(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            frameTouches.Clear();
            keysUp.Clear();
            mouseDown = false;
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width = 800, height = 480;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.PendingLevel = name; }

        public static void Quit()
        {
            Engine.Print("Application.Quit");
            Engine.SendToAll("OnApplicationQuit", null);
            Engine.QuitRequested = true;
        }

        /// <summary>Prints the address; the browser takes the player out of the game, and at the
        /// end of the frame the player is back (OnApplicationPause true, then false).</summary>
        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL: " + url);
            Engine.EndOfFrame += () => { Engine.SendToAll("OnApplicationPause", true); Engine.SendToAll("OnApplicationPause", false); };
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>A text asset from the Resources folder (any extension), else the host's prefab.</summary>
        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesRoot, path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file != null) found = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            else if (Engine.PrefabLoader != null) found = Engine.PrefabLoader(path);
            if (found != null) cache[path] = found;
            return found;
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Saved values, kept in the file that GAME_PLAYERPREFS names (by default
    /// PlayerPrefs.txt in the user's local data folder, under Game/); written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        public static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt")
                    : path;
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        values[parts[0]] = parts[1] == "f" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture) : int.Parse(parts[2]);
                    }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is float ? "f\t" + ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : "i\t" + p.Value)));
        }

        public static void SetInt(string key, int value) { Values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { Write(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    /// <summary>The phone itself: the movie and the vibration are printed.</summary>
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Engine.Print("Movie: " + path);
        }

        public static void Vibrate() { Engine.Print("Vibrate"); }
    }

    /// <summary>The platform's social service: nobody is signed in.</summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public string id { get { return string.Empty; } }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public static void ShowAchievementsUI() { }
    }

    /// <summary>The Java bridge: the game's activity (its toasts are printed; its SNS confirmation
    /// dialog answers at once, by name to the object AndroidManager, as the Android side does) and
    /// java.util.Locale (the machine's language).</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "ShowToast") Engine.Print("Toast: " + args[0]);
            else if (methodName == "ShowSNSConfirmationDialog") GameObject.Find("AndroidManager").SendMessage("SNSDialogConfirmed", args[0]);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            string lang = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "en";
            return (ReturnType)(object)lang.Split('_', '.')[0];
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)(object)new AndroidJavaObject("activity"); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)(object)new AndroidJavaObject("locale"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { string id { get; } }
    public interface ILocalUser : IUserProfile { }
    public interface IAchievement { }
}
