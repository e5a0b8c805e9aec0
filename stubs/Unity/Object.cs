// Stand-in for Unity (UnityEngine): Object with Unity's null for destroyed objects, Instantiate as a deep copy, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // IsNotSerialized/IsSerializable read the [NonSerialized]/[Serializable] marks the copy follows

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal int _id = ++_nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";

        public int GetInstanceID() => _id;
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);

        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Copier.NewInstance(original.GetType());
                Copier.CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy._name = original._name + "(Clone)";
                if (copy is ScriptableObject) { World.Send(copy, "Awake"); World.Send(copy, "OnEnable"); }
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            using (World.Defer())
            {
                GameObject root = CloneGo(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform))
                        Copier.CopyFields(sc, pair.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                Transform rt = root.transform;
                if (pose == null && (parent == null || worldStays)) pose = (srcGo.transform.position, srcGo.transform.rotation);
                rt.SetParent(parent, false);
                if (pose != null) { rt.position = pose.Value.Item1; rt.rotation = pose.Value.Item2; }
                foreach (var pair in map)
                    if (pair.Value is Component c && !(c is Transform)) World.Created(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneGo(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false);
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go._activeSelf = src._activeSelf;
            foreach (Component c in src._components)
            {
                if (c is Transform t)
                {
                    Transform nt = t is RectTransform ? go.ReplaceTransform() : go.transform;
                    nt.CopyLocal(t);
                    map[t] = nt;
                    continue;
                }
                var nc = (Component)Copier.NewInstance(c.GetType());
                nc._pending = true;
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform._children.ToList())
            {
                GameObject cg = CloneGo(child.gameObject, map);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        #endregion

        #region Destroy and find

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            World.PendingDestroy.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in World.Objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go._components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        #endregion
    }

    // Copies serialized fields as Unity's Instantiate does: references inside the copied hierarchy go to the copies,
    // lists/arrays and [Serializable] plain classes are copied, other Unity objects (assets) are shared.
    static class Copier
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly _self = typeof(Object).Assembly;

        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool stub = t.Assembly == _self;
                    if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!stub && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return _fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == _self) return true;
            if (t.IsInterface || t.IsAbstract && !t.IsSealed || t.IsGenericType || t == typeof(object)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return null;
            if (v is Delegate d) return RemapDelegate(d, map);
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            if (t.IsValueType && t.Assembly == _self || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            if (!t.IsValueType && t.Assembly != _self && !t.IsSerializable) return v;
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewInstance(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate np = part;
                if (part.Target is Object o && map.TryGetValue(o, out var m) && !part.Method.IsStatic)
                    np = Delegate.CreateDelegate(part.GetType(), m, part.Method);
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}
