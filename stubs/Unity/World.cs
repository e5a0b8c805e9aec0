// Stand-in for Unity (UnityEngine): the player loop — lifecycle messages by reflection, coroutines, destroy queue, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> PendingDestroy = new List<(Object, float)>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Component> _deferred = new List<Component>();
        static int _deferDepth;
        static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        internal static GameObject Hovered;

        internal static void Reset()
        {
            // Objects made by OnDestroy handlers while destroying are destroyed too (a few rounds at most).
            for (int round = 0; round < 10 && Objects.Count > 0; round++)
                foreach (GameObject go in Objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            Objects.Clear();
            PendingDestroy.Clear();
            _coroutines.Clear();
            _deferred.Clear();
            _deferDepth = 0;
            _touching.Clear();
            Hovered = null;
        }

        #region [ Messages ]

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (_methods.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
            return _methods[(type, name, args)] = m;
        }

        internal static bool Has(object target, string name, int args = 0) => Method(target.GetType(), name, args) != null;

        internal static object Send(object target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        #endregion

        #region [ Lifecycle ]

        internal static IDisposable Defer() { _deferDepth++; return new Closer(); }

        sealed class Closer : IDisposable
        {
            public void Dispose()
            {
                if (--_deferDepth > 0) return;
                var list = _deferred.ToList();
                _deferred.Clear();
                foreach (Component c in list) c._pending = false;
                foreach (Component c in list) if (!c._destroyed) Sync(c);
            }
        }

        internal static void Created(Component c)
        {
            if (_deferDepth > 0) { c._pending = true; _deferred.Add(c); return; }
            c._pending = false;
            Sync(c);
        }

        // Brings a component's Awake/OnEnable/OnDisable in line with its object's active state.
        internal static void Sync(Component c)
        {
            if (c._pending || c._destroyed || c._gameObject == null) return;
            bool active = c._gameObject.activeInHierarchy;
            if (active && !c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
                if (c._destroyed) return;
                active = c._gameObject.activeInHierarchy;
            }
            if (!(c is Behaviour b)) return;
            bool on = active && b.enabled && b._awoken;
            if (on && !b._onEnabled)
            {
                b._onEnabled = true;
                Send(b, "OnEnable");
            }
            else if (!on && b._onEnabled)
            {
                b._onEnabled = false;
                Send(b, "OnDisable");
            }
            if (!active && b is MonoBehaviour mb) StopCoroutines(x => x.Owner == mb);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go._components.ToList()) Sync(c);
            foreach (Transform t in go.transform._children.ToList()) Refresh(t.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go).Reverse())
                    foreach (Component c in g._components.ToList()) Disable(c);
                foreach (GameObject g in Subtree(go).Reverse())
                {
                    foreach (Component c in g._components.ToList()) { if (c._awoken) Send(c, "OnDestroy"); c._destroyed = true; }
                    g._destroyed = true;
                    Objects.Remove(g);
                    if (Hovered == g) Hovered = null;
                }
                go.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Disable(c);
                if (c._awoken) Send(c, "OnDestroy");
                c._destroyed = true;
                c._gameObject._components.Remove(c);
            }
            else
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
                obj._destroyed = true;
            }
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b._onEnabled) { b._onEnabled = false; Send(b, "OnDisable"); }
            if (c is MonoBehaviour mb) StopCoroutines(x => x.Owner == mb);
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform._children.Select(t => t.gameObject));
            return list;
        }

        static IEnumerable<T> Live<T>() where T : class
        {
            foreach (GameObject go in Objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go._components.ToList())
                        if (c is T t && !c._destroyed && (!(c is Behaviour b) || b._onEnabled)) yield return t;
        }

        #endregion

        #region [ Coroutines ]

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine };
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(which).ToList()) { c.Done = true; _coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.Done) return;
            if (!more) { Finish(co); return; }
            object yielded = co.Routine.Current;
            co.SetFrame = Time.frameCount;
            co.Wait = yielded;
            switch (yielded)
            {
                case WaitForSeconds w: co.ResumeAt = Time.time + w.Seconds; break;
                case Coroutine child:
                    if (child.Done) co.Wait = null; else child.Waiters.Add(co);
                    break;
                case IEnumerator e when !(yielded is CustomYieldInstruction):
                    Coroutine nested = StartCoroutine(co.Owner, e);
                    co.Wait = nested;
                    if (nested.Done) co.Wait = null; else nested.Waiters.Add(co);
                    break;
            }
        }

        static void Finish(Coroutine co)
        {
            co.Done = true;
            _coroutines.Remove(co);
            foreach (Coroutine w in co.Waiters) if (!w.Done && w.Wait == co) Advance(w);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in _coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Owner._destroyed || !co.Owner._gameObject.activeInHierarchy) { co.Done = true; _coroutines.Remove(co); continue; }
                bool ready;
                switch (co.Wait)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame; break;
                    case Coroutine _: ready = false; break;
                    case WaitForSeconds _: ready = !endOfFrame && Time.frameCount > co.SetFrame && Time.time >= co.ResumeAt - 1e-5f; break;
                    case CustomYieldInstruction cy: ready = !endOfFrame && Time.frameCount > co.SetFrame && !cy.keepWaiting; break;
                    default: ready = !endOfFrame && Time.frameCount > co.SetFrame; break;
                }
                if (ready) Advance(co);
            }
        }

        #endregion

        #region [ Frame ]

        internal static void Frame()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (b._started || !b._onEnabled) continue;
                b._started = true;
                if (Method(b.GetType(), "Start", 0) is MethodInfo start && typeof(IEnumerator).IsAssignableFrom(start.ReturnType))
                {
                    if (Send(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
                else Send(b, "Start");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b._started && b._onEnabled) Send(b, "Update");
            UnityHost.RaiseFrame();
            RunCoroutines(false);
            // Trigger messages come once per frame, after Update and the coroutines; Unity sends
            // them from its physics step, which runs before Update.
            Triggers();
            if (Hovered != null && Hovered.activeInHierarchy && Hovered.GetComponent<Collider2D>() != null)
                foreach (MonoBehaviour b in Hovered.GetComponents<MonoBehaviour>()) if (b._onEnabled) Send(b, "OnMouseOver");
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b._started && b._onEnabled) Send(b, "LateUpdate");
            GUILayout.Drawn = new List<string>();
            // Each enabled behaviour's OnGUI runs once per frame here; Unity calls it several
            // times a frame, once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) if (b._onEnabled) Send(b, "OnGUI");
            GUILayout.Shown = GUILayout.Drawn;
            RunCoroutines(true);
            foreach (var p in PendingDestroy.Where(p => p.at <= Time.time + 1e-5f).ToList())
            {
                PendingDestroy.Remove(p);
                DestroyNow(p.obj);
            }
            SceneManagement.SceneManager.ApplyPending();
        }

        // OnTriggerEnter2D/Exit2D for overlapping active colliders where one side is a trigger and one side listens.
        static void Triggers()
        {
            var cols = Live<Collider2D>().ToList();
            var listening = cols.Where(c => c.gameObject.GetComponents<MonoBehaviour>().Any(b => Has(b, "OnTriggerEnter2D", 1) || Has(b, "OnTriggerExit2D", 1))).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // A pair counts here with no Rigidbody2D on either object, and OnTriggerStay2D is
            // never sent; Unity raises trigger messages only when at least one of the two
            // colliders has a Rigidbody2D, and it sends Stay while they keep overlapping.
            foreach (Collider2D a in listening)
                foreach (Collider2D b in cols)
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                        now.Add(a._id < b._id ? (a, b) : (b, a));
            foreach (var p in now) if (!_touching.Contains(p)) { Notify(p.Item1, p.Item2, "OnTriggerEnter2D"); Notify(p.Item2, p.Item1, "OnTriggerEnter2D"); }
            foreach (var p in _touching) if (!now.Contains(p)) { Notify(p.Item1, p.Item2, "OnTriggerExit2D"); Notify(p.Item2, p.Item1, "OnTriggerExit2D"); }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self._destroyed || self.gameObject == null) return;
            // Only enabled behaviours get the message here; Unity sends trigger messages to
            // disabled MonoBehaviours as well.
            foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>()) if (b._onEnabled) Send(b, message, other);
        }

        #endregion
    }
}
