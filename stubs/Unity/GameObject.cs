// Stand-in for Unity (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject and the attributes scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _dontDestroy;
        [NonSerialized] Transform _transform;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            World.Objects.Add(this);
            _transform = new Transform();
            Attach(_transform);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        internal Transform ReplaceTransform()
        {
            var rt = new RectTransform();
            rt._gameObject = this;
            _components[_components.IndexOf(_transform)] = rt;
            foreach (Transform ch in _transform._children) { ch._parent = rt; rt._children.Add(ch); }
            if (_transform._parent != null) { var sib = _transform._parent._children; sib[sib.IndexOf(_transform)] = rt; rt._parent = _transform._parent; }
            _transform._destroyed = true;
            return _transform = rt;
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get => _tag; set => _tag = value; }
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            World.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return _transform as RectTransform ?? ReplaceTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            World.Created(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => (Component)Walk(false).SelectMany(g => g.GetComponents(type)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = _transform; t != null; t = t._parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform c in _transform._children.ToList())
                foreach (GameObject g in c.gameObject.Walk(includeInactive)) yield return g;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in World.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => World.Objects.FirstOrDefault(g => g.activeInHierarchy && g._tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => World.Objects.Where(g => g.activeInHierarchy && g._tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        [NonSerialized] internal bool _awoken, _pending;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        internal override string GetName() => _gameObject?.name ?? base.GetName();
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }
        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _gameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool _onEnabled, _started;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (_gameObject != null) World.Sync(this); }
        }
        public bool isActiveAndEnabled => _onEnabled && !_destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return World.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) World.StopCoroutines(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) World.StopCoroutines(c => c.Routine == routine); }
        public void StopAllCoroutines() => World.StopCoroutines(c => c.Owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            World.Send(so, "Awake");
            World.Send(so, "OnEnable");
            return so;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal object Wait;
        internal int SetFrame;
        internal float ResumeAt;
        internal bool Done;
        internal readonly List<Coroutine> Waiters = new List<Coroutine>();
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace Unity.VisualScripting
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class IncludeInSettingsAttribute : Attribute { public IncludeInSettingsAttribute(bool include) { } }
}

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)] public sealed class UsedImplicitlyAttribute : Attribute { }
}
