// Stand-in for the engine's assets: Resources (files under src/Resources copied next to the build),
// TextAsset, ScriptableObject and JsonUtility (ENGINE.md, "Host services").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        /// <summary>
        /// Unlike Unity, whose bytes are the file's raw contents, this stub re-encodes the text as
        /// UTF-8, so a binary file does not round-trip.
        /// </summary>
        public byte[] bytes => Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.InitSerializedFields(so);
            return so;
        }
    }

    /// <summary>
    /// Asset name = file name without extension. By extension: .prefab is a brick placeholder (JSON box
    /// "center"/"size", loaded as a GameObject prefab), .mat a Material (JSON "color"), .asset a
    /// ScriptableObject stored as JSON, anything else a TextAsset. Sprites and audio clips are blank
    /// placeholders made by name.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            // A Sprite or AudioClip load always returns a new blank placeholder named after the
            // path, even when no such file exists; Unity returns null for a missing asset.
            if (type == typeof(Sprite)) return Sprite.Placeholder(Path.GetFileName(path));
            if (type == typeof(AudioClip)) return AudioClip.Create(Path.GetFileName(path), 0, 1, 44100, false);
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Select(f => LoadFile(f, type)).FirstOrDefault(o => o != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Nothing is freed and the returned operation is already done, whereas Unity unloads
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        static Object LoadFile(string file, Type type)
        {
            if (cache.TryGetValue(file, out var cached)) return type.IsInstanceOfType(cached) ? cached : null;
            var name = Path.GetFileNameWithoutExtension(file);
            var text = File.ReadAllText(file);
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    var box = JsonUtility.FromJson<BoxData>(text);
                    asset = EngineHost.Prefab(name, go =>
                    {
                        go.AddComponent<MeshFilter>().sharedMesh = Mesh.Box(name, box.center, box.size);
                        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                    });
                    break;
                case ".mat":
                    asset = new Material(Shader.Find("Standard")) { name = name, color = JsonUtility.FromJson<MaterialData>(text).color };
                    break;
                case ".asset":
                    if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = name;
                    JsonUtility.FromJsonOverwrite(text, so);
                    asset = so;
                    break;
                default:
                    asset = new TextAsset(text) { name = name };
                    break;
            }
            cache[file] = asset;
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        [Serializable]
        class MaterialData
        {
            public Color color = Color.white;
        }

        [Serializable]
        class BoxData
        {
            public Vector3 center;
            public Vector3 size;
        }
    }

    /// <summary>Public and [SerializeField] fields of [Serializable] types, as the engine's serializer maps them;
    /// an asset reference is written as its name and read back through Resources' placeholders.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            object target = Activator.CreateInstance(type, true);
            // Unity's FromJson throws for MonoBehaviour and ScriptableObject types and requires
            // FromJsonOverwrite. This stub creates and fills the instance instead.
            if (target is Object) Engine.InitSerializedFields(target);
            return Fill(JsonDocument.Parse(json).RootElement, target);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) Fill(JsonDocument.Parse(json).RootElement, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Engine.IsSerialized(f)) yield return f;
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                // An engine object is written as its name string, where Unity writes an
                // instance-ID object. Read maps that name back through Resources.Load.
                case Object o: w.WriteStringValue(o.name); break;
                case IConvertible c when v.GetType().IsPrimitive: w.WriteNumberValue(c.ToDecimal(null)); break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var item in list) WriteValue(w, item);
                    w.WriteEndArray();
                    break;
                default: WriteObject(w, v); break;
            }
        }

        static object Fill(JsonElement json, object target)
        {
            if (json.ValueKind != JsonValueKind.Object) return target;
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetProperty(f.Name, out var value))
                    f.SetValue(target, Read(value, f.FieldType));
            return target;
        }

        static object Read(JsonElement v, Type type)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : v.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type))
                return v.ValueKind == JsonValueKind.String ? Resources.Load(v.GetString(), type) : null;
            if (type.IsArray)
            {
                var element = type.GetElementType();
                var items = v.EnumerateArray().Select(e => Read(e, element)).ToArray();
                var array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in v.EnumerateArray()) list.Add(Read(e, type.GetGenericArguments()[0]));
                return list;
            }
            return Fill(v, Activator.CreateInstance(type, true));
        }
    }
}
