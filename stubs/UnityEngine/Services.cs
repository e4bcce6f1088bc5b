// Stand-in for the Unity engine (not the engine): Time, Application, Input, Debug, PlayerPrefs,
// JsonUtility and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// A fixed step in this stub: 1 / targetFrameRate, or 1/60 when no rate is set. Unity's
        /// deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;
        public static float time => (float)EnginePlayer.clock;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Input
    {
        /// <summary>
        /// Only the left button (0) is tracked here, and any other button number gives false. Unity
        /// also reports the right and middle buttons.
        /// </summary>
        internal static bool held, down, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>True only in the frame the button went down.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        /// <summary>True only in the frame the button went up.</summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in a JSON file (EnginePlayer.prefsPath), written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            if (loadedFrom != EnginePlayer.prefsPath)
            {
                loadedFrom = EnginePlayer.prefsPath;
                values = File.Exists(loadedFrom)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                    : new Dictionary<string, string>();
            }
            return values;
        }

        /// <summary>
        /// Writes the whole file on every change, while Unity's PlayerPrefs keeps changes in memory
        /// until Save or application quit.
        /// </summary>
        static void Write() => File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            Write();
        }

        public static string GetString(string key) => Values().TryGetValue(key, out string value) ? value : "";

        public static void DeleteAll()
        {
            Values().Clear();
            Write();
        }
    }

    /// <summary>Public fields; nested classes only when [Serializable]; enums as numbers; no properties or statics.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) Write(writer, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            using JsonDocument document = JsonDocument.Parse(json);
            return (T)Read(document.RootElement, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsInitOnly && (!IsObject(f.FieldType) || Attribute.IsDefined(f.FieldType, typeof(SerializableAttribute))))
                    yield return f;
        }

        static bool IsObject(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray;

        /// <summary>
        /// Only null, strings, bools, enums, ints, lists and field objects get their own case here.
        /// Unity's JsonUtility also writes floats, doubles and longs as JSON numbers.
        /// </summary>
        static void Write(Utf8JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case int i: w.WriteNumberValue(i); break;
                case IList list:
                    w.WriteStartArray();
                    foreach (object item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStartObject();
                    foreach (FieldInfo f in Fields(value.GetType()))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(value));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type == typeof(int)) return e.GetInt32();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) array.SetValue(Read(item, type.GetElementType()), i++);
                return array;
            }
            // Fields missing from the JSON keep their initializers.
            object obj = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Fields(type))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }
    }

    public static class Resources
    {
        /// <summary>An asset that the player registered under the path, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (EnginePlayer.inConstructor)
                throw new InvalidOperationException("Load is not allowed to be called from a MonoBehaviour constructor.");
            return EnginePlayer.assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }
    }
}
