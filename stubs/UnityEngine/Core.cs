// Stand-in for the Unity engine's runtime core (UnityEngine.dll is not here): objects, components,
// the transform tree, the script lifecycle, Invoke, coroutines, Instantiate/Destroy and the frame loop.
// Plain and UI-only: no rendering, layout or physics. EngineLoop is this stand-in's own frame API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        public override string ToString() => name;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => instanceId;
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.destroyQueue.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
        /// <summary>
        /// The body is empty here, since this stub has no scene loading for an object to survive.
        /// In Unity, this call keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is Component sc ? sc.gameObject : original as GameObject;
            // A plain Object such as a Sprite is copied field by field, so any arrays or lists are
            // shared with the original. Unity's Instantiate copies the object's serialized data
            // instead.
            if (srcGo == null) return (Object)original.MemberwiseClone();
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (EngineLoop.Quiet())
            {
                copy = srcGo.CopyTree(map);
                copy.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                var t = copy.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) t.position = position.Value;
                else if (worldStays && parent != null) t.position = srcGo.transform.position;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            EngineLoop.Refresh(copy, false);
            return original is Component ? map[original] : copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) break;
                // Every instance field is copied, including private and non-serialized ones.
                // Object references that point inside the copied tree are redirected to their
                // copies. Unity's Instantiate copies only serialized fields and leaves the rest at
                // their defaults.
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), f.FieldType, map));
            }
            if (from is Behaviour b) ((Behaviour)to).enabledSelf = b.enabledSelf;
        }

        static object Remap(object value, Type fieldType, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), null, map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, null, map));
                return copy;
            }
            // engine-side holders (UnityEvent and the like) start fresh in a copy: runtime listeners are not copied
            if (value != null && !value.GetType().IsValueType && (value.GetType().Namespace ?? "").StartsWith("UnityEngine"))
                return Activator.CreateInstance(value.GetType(), true);
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform. This stub always makes a
            // RectTransform, so a RectTransform lookup succeeds on any object.
            transform = new RectTransform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineLoop.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            var states = EngineLoop.Snapshot(this);
            activeSelfValue = value;
            EngineLoop.Apply(states);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Here, project components get placeholder objects for their unset public Object
            // fields. In Unity, AddComponent leaves such fields null.
            if (type.Assembly != typeof(Object).Assembly) SceneFields.Fill(c);
            if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
            if (activeInHierarchy && !EngineLoop.quiet) EngineLoop.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>Calls the method by name on every MonoBehaviour of this object (private too).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                var m = EngineLoop.FindMethod(mb.GetType(), methodName, 1);
                // A behaviour without the method is skipped silently, even when no behaviour on
                // the object has it. By default, Unity's SendMessage logs an error when nothing
                // receives the message.
                if (m == null) continue;
                var ps = m.GetParameters();
                object arg = ps.Length == 1 && ps[0].ParameterType == typeof(object[]) ? new[] { value } : value;
                EngineLoop.Safe(() => m.Invoke(mb, ps.Length == 0 ? null : new[] { arg }), mb.GetType().Name + "." + methodName);
            }
        }

        /// <summary>The first active object by name (any depth) or by path ("A/B/C").</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in EngineLoop.roots.ToList())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var root in EngineLoop.roots.ToList())
            {
                var found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.activeSelfValue || go.destroyed) return null;
            if (go.name == name) return go;
            foreach (var child in go.transform.children)
            {
                var found = FindActive(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelfValue = activeSelfValue };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyValues(transform);
            foreach (var c in components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
                map[c] = cc;
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.CopyTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (activeInHierarchy && c is Behaviour b && b.enabledSelf && c is MonoBehaviour mb && mb.awoken)
                EngineLoop.Call(mb, "OnDisable");
            Drop(c);
            components.Remove(c);
        }

        /// <summary>OnDestroy, timers and coroutines gone, the component == null.</summary>
        static void Drop(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.awoken) EngineLoop.Call(m, "OnDestroy");
                EngineLoop.Forget(m);
            }
            c.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) SetActive(false);
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.ToList()) Drop(c);
            if (transform.parent != null) transform.parent.children.Remove(transform);
            EngineLoop.roots.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
        public override string ToString() => owner == null ? "null" : owner.name + " (" + GetType().Name + ")";
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!(this is MonoBehaviour mb) || gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) EngineLoop.Activate(mb);
                else { EngineLoop.Call(mb, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => enabledSelf && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking() => EngineLoop.invokes.Any(i => i.target == this);
        public bool IsInvoking(string methodName) => EngineLoop.invokes.Any(i => i.target == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                // This is logged as a plain message here, while Unity reports it as an error.
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineLoop.coroutines) if (c.Runs(routine)) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in EngineLoop.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true; }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent { get => parentValue; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform root => parentValue == null ? this : parentValue.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set
            {
                if (parentValue == null) { localPosition = value; return; }
                var s = parentValue.lossyScale;
                var d = value - parentValue.position;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);

        // rotation is kept per object and not applied to children
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.eulerAngles; }
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        /// <summary>
        /// Only the z angle counts here. Unity's up follows the full rotation, so the two agree
        /// only for rotations about z.
        /// </summary>
        public Vector3 up
        {
            get
            {
                float z = localEulerAngles.z * (float)Math.PI / 180f;
                return new Vector3(-(float)Math.Sin(z), (float)Math.Cos(z), 0);
            }
        }
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => Rotate(axis * angle);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            var world = position;
            var states = EngineLoop.Snapshot(gameObject);
            if (parentValue != null) parentValue.children.Remove(this);
            else EngineLoop.roots.Remove(gameObject);
            parentValue = p;
            if (p != null) p.children.Add(this);
            else EngineLoop.roots.Add(gameObject);
            // Only the world position is kept. With worldPositionStays, Unity also adjusts local
            // rotation and scale so that they stay the same in world space.
            if (worldPositionStays) position = world;
            EngineLoop.Apply(states);
        }

        /// <summary>A child by name or path, inactive ones too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform p) => this == p || (parentValue != null && parentValue.IsChildOf(p));

        public new T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (var c in t.children) Collect(c, list, includeInactive);
        }
        /// <summary>
        /// Inactive objects up the chain are searched too. Unity's GetComponentInParent skips
        /// inactive objects unless told to include them.
        /// </summary>
        public new T GetComponentInParent<T>()
        {
            for (var t = this; t != null; t = t.parentValue)
            {
                var c = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default;
        }

        internal virtual void CopyValues(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
            localEulerAngles = from.localEulerAngles;
        }
    }

    /// <summary>Every transform here is a RectTransform; anchoredPosition is the local x/y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyValues(Transform from)
        {
            base.CopyValues(from);
            if (from is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; anchorMin = r.anchorMin; anchorMax = r.anchorMax; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// The force goes straight into velocity, with no mass, time step or force mode. Unity
        /// applies the force over the physics step and divides by mass. Nothing in this stub moves
        /// the transform by velocity.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public enum Space { World, Self }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            methodName = routine.GetType().Name.StartsWith("<") ? routine.GetType().Name.Substring(1, routine.GetType().Name.IndexOf('>') - 1) : null;
        }

        internal bool Runs(IEnumerator e) => stack.Contains(e);
        internal bool Ready => ready();

        /// <summary>Runs the routine until its next wait.</summary>
        internal void Step()
        {
            while (!done)
            {
                if (owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case null: ready = () => true; return;
                    case WaitForSeconds w: { float until = Time.time + w.seconds; ready = () => Time.time >= until - 1e-5f; return; }
                    case WaitForSecondsRealtime w: { float until = Time.unscaledTime + w.seconds; ready = () => Time.unscaledTime >= until - 1e-5f; return; }
                    case CustomYieldInstruction c: ready = () => !c.keepWaiting; return;
                    case AsyncOperation op: ready = () => op.isDone; return;
                    case Coroutine inner: ready = () => inner.done; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: ready = () => true; return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The stand-in's frame loop (not Unity API): the example and the tests drive the scripts with it.
    /// A frame: posted actions and finished web requests, Start, Update, Invoke, coroutines,
    /// LateUpdate, OnFrame (tweens), then the destroys that are due.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Action> posted = new List<Action>();
        static readonly List<(Task task, Action done)> pending = new List<(Task, Action)>();
        static readonly object gate = new object();
        internal static bool quiet;

        /// <summary>Raised once a frame after the scripts' updates (LeanTween advances here).</summary>
        public static event Action OnFrame;
        /// <summary>Raised by Reset, for stand-ins that keep their own state.</summary>
        public static event Action OnReset;
        /// <summary>Seconds a frame waits at most for a web request to finish.</summary>
        public static float RequestTimeout = 30f;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour target; public string method; public float due; public float repeat;
        }

        /// <summary>Queues an action for the start of the next frame (how the Java side and the ad SDK call back).</summary>
        public static void Post(Action action) { lock (gate) posted.Add(action); }

        /// <summary>A background task whose result the frame loop takes up: the next frame waits for it, then runs done.</summary>
        public static void AddPending(Task task, Action done) { lock (gate) pending.Add((task, done)); }

        public static void RunFor(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += dt) RunFrame(dt);
        }

        public static void RunFrame(float dt = 1f / 30f)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;

            List<(Task task, Action done)> finished;
            lock (gate) { finished = pending.ToList(); pending.Clear(); }
            foreach (var p in finished)
            {
                try { p.task.Wait(TimeSpan.FromSeconds(RequestTimeout)); } catch (Exception) { }
                Safe(p.done, "web request");
            }
            List<Action> actions;
            lock (gate) { actions = posted.ToList(); posted.Clear(); }
            foreach (var a in actions) Safe(a, "posted action");

            foreach (var mb in behaviours.ToList())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    var r = Call(mb, "Start");
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");

            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.target == null) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                Call(inv.target, inv.method);
            }

            foreach (var co in coroutines.ToList())
            {
                if (co.done || (co.owner != null && !co.owner.gameObject.activeInHierarchy)) { co.done = true; continue; }
                if (co.Ready) Safe(co.Step, "coroutine " + co.methodName);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");

            OnFrame?.Invoke();

            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                Object.DestroyImmediate(d.obj);
            }
        }

        /// <summary>Drops every object, timer and queue, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) r.destroyed = true;
            roots.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear();
            lock (gate) { posted.Clear(); pending.Clear(); }
            Time.time = Time.unscaledTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            OnReset?.Invoke();
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });

        internal static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            invokes.RemoveAll(i => i.target == mb);
            foreach (var c in coroutines) if (c.owner == mb) c.done = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (!methods.TryGetValue((type, name, argCount), out var found))
                methods[(type, name, argCount)] = found = LookUp(type, name, argCount);
            return found;
        }

        static MethodInfo LookUp(Type type, string name, int argCount)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (argCount < 0 ? m.GetParameters().Length == 0 : m.GetParameters().Length <= argCount)) return m;
            return null;
        }

        internal static object Call(MonoBehaviour mb, string method)
        {
            var m = FindMethod(mb.GetType(), method, -1);
            if (m == null) return null;
            object result = null;
            Safe(() => result = m.Invoke(mb, null), mb.GetType().Name + "." + method);
            return result;
        }

        /// <summary>Runs a callback; an exception in it is logged and the frame goes on, as Unity does.</summary>
        public static void Safe(Action a, string what)
        {
            try { a(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Debug.LogError(what + ": " + inner);
            }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabledSelf && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static List<(GameObject go, bool active)> Snapshot(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(Transform t)
            {
                list.Add((t.gameObject, t.gameObject.activeInHierarchy));
                foreach (var c in t.children) Walk(c);
            }
            Walk(root.transform);
            return list;
        }

        internal static void Apply(List<(GameObject go, bool active)> before)
        {
            if (quiet) return;
            foreach (var (go, was) in before)
            {
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == was) continue;
                foreach (var c in go.components.ToList())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (now) Activate(mb);
                    else if (mb.awoken && mb.enabledSelf) Call(mb, "OnDisable");
                }
                if (!now) foreach (var co in coroutines) if (co.owner != null && co.owner.gameObject == go) co.done = true;
            }
        }

        /// <summary>Runs Awake/OnEnable for a tree built quietly (Instantiate).</summary>
        internal static void Refresh(GameObject root, bool wasActive)
        {
            var states = Snapshot(root).Select(s => (s.go, wasActive)).ToList();
            Apply(states);
        }

        internal static IDisposable Quiet() => new QuietScope();
        sealed class QuietScope : IDisposable
        {
            readonly bool old = quiet;
            public QuietScope() { quiet = true; }
            public void Dispose() { quiet = old; }
        }
    }

    /// <summary>
    /// What a scene would have wired: a project component's public UnityEngine.Object fields (not
    /// [HideInInspector]) that are still null get a placeholder child named after the field, a blank
    /// Sprite, or 6 of them for an array.
    /// </summary>
    static class SceneFields
    {
        [ThreadStatic] static int depth;

        internal static void Fill(Component c)
        {
            if (depth > 3) return;
            depth++;
            try
            {
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsDefined(typeof(HideInInspector), true) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                    {
                        var arr = Array.CreateInstance(ft.GetElementType(), 6);
                        for (int i = 0; i < 6; i++) arr.SetValue(Make(c, ft.GetElementType(), f.Name + i), i);
                        f.SetValue(c, arr);
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Make(c, ft, f.Name));
                }
            }
            finally { depth--; }
        }

        static object Make(Component owner, Type type, string name)
        {
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract && type != typeof(Component)) return null;
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                if (type == typeof(UI.Button)) go.AddComponent<UI.Image>();
                return go.AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// This attribute is only a marker here: AddComponent does not add the required component, as
    /// Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
