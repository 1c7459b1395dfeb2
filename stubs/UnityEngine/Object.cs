// Stand-in for Unity's engine API: UnityEngine.Object (Unity's null rules, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }

        /// <summary>False for null and for destroyed objects, like Unity.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.ScheduleDestroy(obj);

        /// <summary>Keeps the object's root through EngineLoop.Unload (scene changes).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            var t = go?.transform;
            while (t?.parent != null) t = t.parent;
            if (t != null) t.gameObject.m_DontDestroy = true;
        }

        // ---- Instantiate: a deep copy of the hierarchy, serialized fields copied, references into it remapped.

        /// <summary>Without a parent the copy keeps the original's world position; with one, its local values.</summary>
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Anything that is not a GameObject or Component is copied shallowly here: every
                // field, serialized or not, and arrays and lists stay shared with the original.
                // Unity copies only serialized data.
                var asset = (Object)original.MemberwiseClone();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            var copy = CloneHierarchy(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component) CopySerializedFields(kv.Key, kv.Value, map, 0);
            var t = copy.transform;
            if (parent != null) t.SetParentRaw(parent);
            if (parent == null || position.HasValue) t.position = position ?? srcGo.transform.position;
            if (rotation.HasValue) t.rotation = rotation.Value;
            copy.ActivateNew();
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), true);
            go.tag = src.tag;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
                if (!(c is Transform)) map[c] = go.AddComponentRaw(c.GetType());
            foreach (var child in src.transform.m_Children)
                CloneHierarchy(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        internal static void CopySerializedFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var type = src.GetType(); type != typeof(Object) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerializedField(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                    return nl;
            }
            var type = v.GetType();
            // Past ten levels of nesting the original value is shared here, while Unity stops
            // serializing at that depth, so its copy would not carry the value.
            if (type.IsPrimitive || type.IsEnum || depth >= 10) return v;
            var copy = type.IsValueType ? v : CreateInstance(type);
            CopySerializedFields(v, copy, map, depth + 1);
            return copy;
        }

        internal static object CreateInstance(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Unity's serialization rule: public or [SerializeField], not [NonSerialized], of a serializable type.</summary>
        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);
            return !t.IsGenericType && !t.IsAbstract && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    /// <summary>AddComponent adds the required components first, like Unity.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
}
