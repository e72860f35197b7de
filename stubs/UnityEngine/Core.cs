// Stand-in for Unity's Debug, Screen, Camera, Application, PlayerPrefs and JsonUtility, for running the game's scripts without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.WriteLine(message?.ToString() ?? "Null");

        // Counted for Engine.ExceptionCount; printed to standard error.
        public static void LogException(Exception exception)
        {
            Engine.Count(exception);
            string where = exception.StackTrace?.Split('\n')[0].Trim();
            Console.Error.WriteLine($"{exception.GetType().Name}: {exception.Message}" + (where == null ? "" : Environment.NewLine + "  " + where));
        }
    }

    public class Logger
    {
        public void Log(string tag, object message) => Console.WriteLine($"{tag}: {message}");
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here, unlike Unity, where Screen.width and Screen.height give the
        /// current window or display size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// cam is ignored here; Unity projects the point through the camera when one is given, and
        /// takes x and y as they are only when the camera is null.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }

    public static class Application
    {
        // $UNITY_PERSISTENT_DATA_PATH, else PersistentData beside the program; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    // Kept in PlayerPrefs.json in persistentDataPath, written on every set.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string folder;

        static Dictionary<string, object> Values
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (values == null || folder != dir)
                {
                    values = new Dictionary<string, object>();
                    folder = dir;
                    string file = Path.Combine(dir, "PlayerPrefs.json");
                    if (File.Exists(file))
                    {
                        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            JsonElement v = p.Value;
                            if (v.ValueKind == JsonValueKind.Number)
                            {
                                values[p.Name] = v.TryGetInt32(out int i) && !v.GetRawText().Any(ch => ch == '.' || ch == 'e' || ch == 'E') ? (object)i : v.GetSingle();
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            Values.TryGetValue(key, out object v);
            return v is float f ? f : v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        static void Set(string key, object value)
        {
            // Each set rewrites the whole file here, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Values[key] = value;
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in values)
                {
                    w.WritePropertyName(kv.Key);
                    if (kv.Value is float f)
                    {
                        // Floats keep a decimal point so they load back as floats.
                        string s = f.ToString("R", CultureInfo.InvariantCulture);
                        w.WriteRawValue(s.Any(ch => ch == '.' || ch == 'E') ? s : s + ".0");
                    }
                    else
                    {
                        JsonSerializer.Serialize(w, kv.Value);
                    }
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(Path.Combine(folder, "PlayerPrefs.json"), stream.ToArray());
        }

        internal static void Unload()
        {
            values = null;
            folder = null;
        }
    }

    // System.Text.Json over public fields, enums as numbers; as in Unity, null lists, arrays, strings and [Serializable] objects are written empty.
    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are read here, because System.Text.Json leaves out non-public ones;
        /// Unity also writes private fields marked [SerializeField].
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            foreach (JsonPropertyInfo p in info.Properties.ToList())
            {
                if (!(p.AttributeProvider is FieldInfo))
                {
                    info.Properties.Remove(p);
                    continue;
                }
                Type t = p.PropertyType;
                Func<object, object> get = p.Get;
                if (t == typeof(string))
                {
                    p.Get = o => get(o) ?? "";
                }
                else if (t.IsArray)
                {
                    p.Get = o => get(o) ?? Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (typeof(IList).IsAssignableFrom(t) || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)))
                {
                    p.Get = o => get(o) ?? Activator.CreateInstance(t);
                }
            }
        }

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);
    }
}
