// Stand-in for the game engine's API (UnityEngine): input, screen, saves, JSON, attributes and plain components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Mouse0 = 323, Mouse1 = 324 }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Set by the start from its typed commands.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis name other than these two gives 0 here, whereas Unity throws for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? mouseX : axis == "Mouse Y" ? mouseY : 0f;

        /// <summary>A finger held on the point, seen as a touch and as the left mouse button; null lifts it.</summary>
        public static void SetTouch(Vector2? point)
        {
            touches.Clear();
            if (point.HasValue)
            {
                touches.Add(new Touch { position = point.Value });
                mousePosition = point.Value;
            }
            SetKey(KeyCode.Mouse0, point.HasValue);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed) held.Remove(key);
        }

        /// <summary>Mouse movement for the next frame.</summary>
        public static void SetMouseMove(float dx, float dy) { mouseX = dx; mouseY = dy; }

        internal static void EndFrame() { down.Clear(); mouseX = mouseY = 0; }
        internal static void Clear() { touches.Clear(); held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width is read-only and gives the real window width; here it is a settable
        /// value that starts at 720.
        /// </summary>
        public static int width { get; set; } = 720;
    }

    /// <summary>Kept in a JSON file: the path is the setting UNITY_SAVE_FILE, or FilePath, or playerprefs.json here.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }
        static string path = Environment.GetEnvironmentVariable("UNITY_SAVE_FILE") ?? "playerprefs.json";
        static Store store;

        public static string FilePath
        {
            get => path;
            set { path = value; store = null; }
        }
        static Store Data => store ??= File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();

        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Data.strings[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data.ints[key] = value;
        public static bool HasKey(string key) => Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key);
        public static void DeleteAll() { Data.strings.Clear(); Data.ints.Clear(); }
        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }

    /// <summary>Public fields only (no properties, no [NonSerialized], no engine objects); Newtonsoft.Json does the JSON.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                type.GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();

            /// <summary>As the engine writes them: a null array as [], a null string as "".</summary>
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var field = (FieldInfo)member;
                if (field.FieldType.IsArray || field.FieldType == typeof(string))
                    property.ValueProvider = new Defaulted(property.ValueProvider, field.FieldType);
                return property;
            }

            class Defaulted : IValueProvider
            {
                readonly IValueProvider inner;
                readonly Type type;
                public Defaulted(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
                public object GetValue(object target) => inner.GetValue(target) ?? (type == typeof(string) ? "" : Array.CreateInstance(type.GetElementType(), 0));
                public void SetValue(object target, object value) => inner.SetValue(target, value);
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var contract = base.CreateObjectContract(type);
                contract.OverrideCreator = null;
                contract.CreatorParameters.Clear();
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }

    public class TextAreaAttribute : Attribute { }

    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    /// <summary>A blank placeholder: no art is shipped.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool mute;
    }

    /// <summary>Keeps what it was told and plays nothing.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string lastTrigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => lastTrigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }
}
