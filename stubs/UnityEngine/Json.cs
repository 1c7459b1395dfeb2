// Stand-in for Unity's engine API: JsonUtility (Unity's rules: serialized fields only, never properties).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Public fields and [SerializeField] private fields of serializable types (no properties, no
    /// [NonSerialized], no references to engine objects); nested [Serializable] classes, arrays,
    /// List&lt;T&gt;, enums as ints. A class without a parameterless constructor is made uninitialized.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };
        static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions(s_Options) { WriteIndented = true };

        static void UnityFields(JsonTypeInfo info)
        {
            // Only object kinds are rewritten, so Dictionary fields still go through
            // System.Text.Json here, while Unity's JsonUtility does not serialize dictionaries.
            if (info.Kind != JsonTypeInfoKind.Object) return;
            var type = info.Type;
            info.Properties.Clear();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Object.IsSerializedField(f) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            if (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null)
                info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(type);
        }

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);

        /// <summary>
        /// A top-level array or primitive parses here through System.Text.Json, while Unity's
        /// JsonUtility accepts only an object at the top.
        /// </summary>
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, s_Options);

        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, s_Options);

        /// <summary>Sets only the fields the text names.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            var info = s_Options.GetTypeInfo(objectToOverwrite.GetType());
            foreach (var member in doc.RootElement.EnumerateObject())
                foreach (var p in info.Properties)
                    if (p.Name == member.Name)
                        p.Set(objectToOverwrite, member.Value.Deserialize(p.PropertyType, s_Options));
        }
    }
}
