// Stands in for UnityEngine's data and asset classes: PlayerPrefs (a JSON file in
// persistentDataPath), Application, Screen, Resources (files copied next to the program under
// Resources/), TextAsset, JsonUtility (over Newtonsoft.Json, fields only), Sprite, Texture2D (size
// read from PNG/JPEG headers), AudioClip/AudioSource (logged, no sound), ParticleSystem (values
// only) and CanvasGroup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // ---------------------------------------------------------------- PlayerPrefs

    /// <summary>
    /// Unity's PlayerPrefs: int, float and string values by key, kept in
    /// persistentDataPath/PlayerPrefs.json (loaded on first use, written on every change and on Save).
    /// A Get of a key stored with another type gives the default, as in Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string loadedPath;

        /// <summary>Stand-in extra: forgets the loaded values so the next call reads the file again
        /// (from the persistentDataPath of that moment).</summary>
        public static void Reload()
        {
            lock (gate) { values = null; loadedPath = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                loadedPath = Path.Combine(Application.persistentDataPath, FileName);
                values = new Dictionary<string, object>();
                if (File.Exists(loadedPath))
                {
                    try
                    {
                        var obj = JObject.Parse(File.ReadAllText(loadedPath));
                        foreach (var p in obj.Properties())
                        {
                            switch (p.Value.Type)
                            {
                                case JTokenType.Integer: values[p.Name] = (int)(long)p.Value; break;
                                case JTokenType.Float: values[p.Name] = (float)(double)p.Value; break;
                                case JTokenType.String: values[p.Name] = (string)p.Value; break;
                                case JTokenType.Boolean: values[p.Name] = (bool)p.Value ? 1 : 0; break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + loadedPath + ": " + e.Message);
                    }
                }
                return values;
            }
        }

        static void Write()
        {
            var obj = new JObject();
            foreach (var kv in values)
            {
                switch (kv.Value)
                {
                    case int i: obj[kv.Key] = i; break;
                    case float f: obj[kv.Key] = new JValue((double)f); break;
                    case string s: obj[kv.Key] = s; break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
            string tmp = loadedPath + ".tmp";
            File.WriteAllText(tmp, obj.ToString(Formatting.Indented), new UTF8Encoding(false));
            File.Move(tmp, loadedPath, true);
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                Values[key] = value;
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            if (key == null) return defaultValue;
            lock (gate)
                return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static int GetInt(string key) => Get(key, 0);

        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue)
        {
            if (key == null) return defaultValue;
            lock (gate)
            {
                if (!Values.TryGetValue(key, out var v)) return defaultValue;
                if (v is float f) return f;
                return defaultValue;
            }
        }
        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");

        public static void DeleteKey(string key)
        {
            if (key == null) return;
            lock (gate)
            {
                if (Values.Remove(key)) Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                _ = Values;
                Write();
            }
        }
    }

    // ---------------------------------------------------------------- Application, Screen

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
    }



    /// <summary>The running app as the scripts see it: an Android device build.</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug log (on the thread that logged it).</summary>
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        /// <summary>Raised by Quit (the example stops its loop on it).</summary>
        public static event Action quitting;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/unity3d/&lt;identifier&gt;; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    if (string.IsNullOrEmpty(home)) home = Path.GetTempPath();
                    path = Path.Combine(home, ".local", "share", "unity3d", identifier);
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }


        /// <summary>
        /// These values are fixed in this stub, so the platform is always reported as Android and
        /// focus as always held, while Unity reports the real platform and focus state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static string version => "1.0.0";
        public static string identifier => "com.talnetor.game";

        /// <summary>
        /// Here the URL is only logged, whereas Unity opens it with the system's handler, such as a
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);

        public static void Quit() => Quit(0);

        /// <summary>
        /// This stub only logs and raises quitting, so the process keeps running and exitCode is
        /// never used, whereas Unity's player quits the application.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Debug.Log("[Application] Quit " + exitCode);
            quitting?.Invoke();
        }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    /// <summary>A 1080x1920 portrait phone screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    // ---------------------------------------------------------------- Resources, TextAsset, JsonUtility

    public class TextAsset : Object
    {
        byte[] data;
        string textValue;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            textValue = text ?? "";
            data = new UTF8Encoding(false).GetBytes(textValue);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            data = bytes ?? new byte[0];
            textValue = null;
            this.name = name;
        }

        public string text
        {
            get
            {
                if (textValue == null)
                {
                    string s = Encoding.UTF8.GetString(data);
                    textValue = s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
                }
                return textValue;
            }
        }

        public byte[] bytes => data;

        public override string ToString() => text;
    }

    /// <summary>
    /// Resources.Load reads files copied to &lt;program folder&gt;/Resources: a TextAsset from
    /// path + ".txt", ".json", ".bytes" or any extension (null when missing, as in Unity). Art and
    /// sound are not here: a Sprite, Texture2D or AudioClip comes from an image file when there is
    /// one, otherwise as a blank placeholder named after the path.
    /// </summary>
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".md" };

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string FindFile(string path, string[] preferred)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string rel = path.Replace('\\', '/').Trim('/');
            string full = Path.Combine(Root, rel.Replace('/', Path.DirectorySeparatorChar));
            foreach (var ext in preferred)
                if (File.Exists(full + ext)) return full + ext;
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir)
                .Where(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string shortName = Path.GetFileName((path ?? "").Replace('\\', '/').TrimEnd('/'));
            if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
            {
                string file = FindFile(path, ImageExtensions);
                var tex = new Texture2D(100, 100) { name = shortName };
                if (file != null) tex.LoadImage(File.ReadAllBytes(file));
                if (systemTypeInstance != typeof(Sprite)) return tex;
                var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sp.name = shortName;
                return sp;
            }
            if (systemTypeInstance == typeof(AudioClip))
                return new AudioClip { name = shortName };
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = FindFile(path, TextExtensions);
                if (file == null) return null;
                return new TextAsset(File.ReadAllBytes(file), shortName);
            }
            Debug.LogWarning("Resources.Load: no " + systemTypeInstance?.Name + " assets in this build: " + path);
            return null;
        }
    }

    /// <summary>Unity's JsonUtility over Newtonsoft.Json: public fields and [SerializeField] fields, no properties.</summary>
    public static class JsonUtility
    {
        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var seen = new HashSet<string>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (f.Name.Contains("<")) continue; // compiler-made backing fields
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (seen.Add(f.Name)) list.Add(f);
                    }
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            // a field whose value does not fit keeps its default, as in Unity
            Error = (sender, args) => args.ErrorContext.Handled = true,
        };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            JToken token = Parse(json);
            if (!(token is JObject)) throw new ArgumentException("JSON must represent an object type.");
            return token.ToObject(type, JsonSerializer.Create(settings));
        }

        static JToken Parse(string json)
        {
            try { return JToken.Parse(json); }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
    }

    // ---------------------------------------------------------------- Textures, sprites

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    /// <summary>Holds an image's size; no pixels are decoded.</summary>
    public class Texture2D : Texture
    {
        public Texture2D() : this(100, 100) { }

        public Texture2D(int width, int height) { w = width; h = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Takes the size from a PNG's IHDR or a JPEG's SOF header; false (and 8x8) for other data.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (TryReadSize(data, out int width, out int height))
            {
                w = width; h = height;
                return true;
            }
            w = 8; h = 8;
            return false;
        }

        /// <summary>
        /// Both Apply overloads do nothing here because this stub keeps no pixels, whereas Unity
        /// uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        internal static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null) return false;
            // PNG: signature, then the IHDR chunk with big-endian width and height
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47 &&
                d[12] == (byte)'I' && d[13] == (byte)'H' && d[14] == (byte)'D' && d[15] == (byte)'R')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        /// <summary>A blank 100x100 sprite (the stand-in's placeholder for scene art).</summary>
        internal Sprite() : this(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            this.pixelsPerUnit = pixelsPerUnit;
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        /// <summary>In pixels, as in Unity.</summary>
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture), "Texture2D is null");
            return new Sprite(texture, rect, pivot, pixelsPerUnit);
        }
    }

    // ---------------------------------------------------------------- Audio

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>No sound: plays are logged (Debug.Log) and state is kept.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float playStarted;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Nothing advances this value during play in this stub, unlike Unity, where it follows the
        /// playback position.
        /// </summary>
        public float time { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                // Clips from Resources.Load have length 0 in this stub, so a non-looping play with
                // such a clip reports isPlaying until Stop or Pause, whereas Unity ends the play
                // when the clip finishes.
                if (!loop && clip != null && clip.length > 0f && Time.time - playStarted >= clip.length) playing = false;
                return playing;
            }
        }

        static string ClipName(AudioClip c) => c == null ? "null" : c.name;

        public void Play()
        {
            playing = true;
            playStarted = Time.time;
            Debug.Log("[audio] play " + ClipName(clip) + (mute ? " (muted)" : ""));
        }

        /// <summary>
        /// The delay is ignored and play starts at once, whereas Unity waits the given number of
        /// samples before playing.
        /// </summary>
        public void Play(ulong delay) => Play();

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// Here volumeScale is ignored, and the play is only logged without touching isPlaying or
        /// playStarted.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log("[audio] one shot " + ClipName(clip) + (mute ? " (muted)" : ""));
        }

        public void Stop() { playing = false; }
        /// <summary>
        /// This Pause is the same as Stop here, whereas Unity keeps the playback position so that
        /// play can resume from it.
        /// </summary>
        public void Pause() { playing = false; }
    }

    // ---------------------------------------------------------------- Particles, CanvasGroup

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    /// <summary>No simulation: holds its values and whether it plays.</summary>
    public class ParticleSystem : Component
    {
        bool playing = true;
        Color startColorValue = Color.white;

        public bool isPlaying => playing;
        public bool isPaused { get; private set; }

        /// <summary>The old (obsolete in Unity, still used) start colour; same value as main.startColor.</summary>
        public Color startColor { get => startColorValue; set => startColorValue = value; }

        public MainModule main => new MainModule(this);

        public void Play() => Play(true);
        /// <summary>
        /// The withChildren argument is ignored in every overload in this stub, whereas Unity
        /// applies the call to child particle systems too.
        /// </summary>
        public void Play(bool withChildren) { playing = true; isPaused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; isPaused = false; }
        /// <summary>
        /// The stop behavior is ignored here, so StopEmittingAndClear acts the same as StopEmitting
        /// because this stub has no particles to clear.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop(withChildren);
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { playing = false; isPaused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(ps.startColorValue);
                set => ps.startColorValue = value.color;
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;

        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
