// Stand-in for the Unity engine's object model, lifecycle and coroutines (Unity is not on this
// machine). Not a rebuild of Unity: only what the game's scripts and player/ call, behaving as Unity
// does where the game relies on it. Host, at the end, is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool IsDead { get { return destroyed; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.IsDead, bNull = b is null || b.IsDead;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object target) { Host.toDestroy.Add(target); }

        public static void DontDestroyOnLoad(Object target) { Host.GameObjectOf(target).keepOnLoad = true; }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        /// <summary>Copies the whole hierarchy; references into it point to the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object {
            GameObject source = Host.GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            foreach (var pair in map) {
                if (pair.Key is Component && !(pair.Key is Transform)) {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Host.Refresh(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(source.name) { activeSelfValue = source.activeSelf };
            go.transform.Attach(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1)) {
                map[c] = go.Attach(c.GetType());
            }
            foreach (Transform child in source.transform.children) {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        // Unity copies the serialized fields: public ones and [SerializeField] ones.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute))) {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o) {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Object[] array) {
                var newArray = (Object[])array.Clone();
                for (int i = 0; i < newArray.Length; i++) {
                    newArray[i] = (Object)Remap(newArray[i], map);
                }
                return newArray;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0])) {
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) {
                    newList.Add(Remap(item, map));
                }
                return newList;
            }
            // Other values, such as arrays or lists of non-Object types and serializable class
            // instances, end up shared by reference between original and copy in this stub,
            // whereas Unity's Instantiate gives the copy its own copies of them.
            return value;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, isPrefab, keepOnLoad;

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy {
            get { return activeSelfValue && !isPrefab && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value) {
            if (activeSelfValue != value) {
                activeSelfValue = value;
                Host.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component {
            Component component = Attach(typeof(T));
            Host.Refresh(this);
            return (T)component;
        }

        internal Component Attach(Type type) {
            var component = (Component)Activator.CreateInstance(type, true);
            component.go = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive) {
            if (includeInactive || activeInHierarchy) {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children) {
                    child.gameObject.Collect(found, includeInactive);
                }
            }
        }

        /// <summary>
        /// This stub checks every parent whether or not it is active, unlike Unity, which by
        /// default returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (Transform t = transform; !(t is null); t = t.parent) {
                T component = t.gameObject.GetComponent<T>();
                if (component != null) {
                    return component;
                }
            }
            return default(T);
        }
    }

    public class Component : Object {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        internal override bool IsDead { get { return destroyed || go.destroyed; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public enum Space { World, Self }

    /// <summary>World position = parent's position + parent's scale x local position; no rotation.</summary>
    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } }

        internal Vector3 lossyScale {
            get { return parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position {
            get { return parent is null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set {
                if (parent is null) {
                    localPosition = value;
                } else {
                    Vector3 scale = parent.lossyScale, offset = value - parent.position;
                    localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
                }
            }
        }

        public void SetParent(Transform newParent) {
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent) {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// This stub has an empty body and keeps no rotation, so nothing turns, whereas Unity
        /// rotates the transform.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
        }
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set { m_Enabled = value; Host.Refresh(gameObject); }
        }
    }

    /// <summary>Awake, OnEnable, Start, Update and OnDisable are called by reflection, as Unity does.</summary>
    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, isOn;

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            Host.routines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopAllCoroutines() {
            foreach (Coroutine coroutine in Host.routines.Where(c => c.owner == this)) {
                coroutine.done = true;
            }
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class WaitForEndOfFrame {
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine; nested IEnumerators run on its stack.</summary>
    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal float resumeAt;
        internal bool done;

        internal bool Ready(bool endOfFrame) {
            if (done || owner == null) {
                return false;
            }
            if (waitFor is WaitForEndOfFrame) {
                return endOfFrame;
            }
            if (endOfFrame) {
                return false;
            }
            if (waitFor is Coroutine other) {
                return other.done;
            }
            return waitFor is WaitForSeconds ? Time.time >= resumeAt : frame < Host.frame;
        }

        internal void Run() {
            try {
                while (stack.Count > 0) {
                    if (!stack.Peek().MoveNext()) {
                        stack.Pop();
                    } else if (stack.Peek().Current is IEnumerator nested) {
                        stack.Push(nested);
                    } else {
                        waitFor = stack.Peek().Current;
                        frame = Host.frame;
                        resumeAt = Time.time + (waitFor is WaitForSeconds wait ? wait.seconds : 0);
                        return;
                    }
                }
            } catch (Exception e) {
                Debug.LogException(e);
            }
            done = true;
        }
    }

    /// <summary>
    /// The host's part, what the Unity player does around the scripts: loads a scene from a build
    /// method, steps frames, queues touches, registers Resources assets and prefabs.
    /// </summary>
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<Touch> touches = new List<Touch>();
        static List<Touch> nextTouches = new List<Touch>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static Action buildScene;
        static bool building;
        internal static bool reloadPending;
        internal static string sceneName;
        internal static int frame;

        /// <summary>A launch: every object goes, the scene is built whole, then Awake runs.</summary>
        public static void LoadScene(string name, Action build) {
            Unload(true);
            routines.Clear();
            nextTouches.Clear();
            reloadPending = false;
            sceneName = name;
            buildScene = build;
            Build();
        }

        public static void Step(int frames = 1) {
            for (int i = 0; i < frames; i++) {
                Frame();
            }
        }

        static void Frame() {
            frame++;
            Time.time += Time.deltaTime;
            touches = nextTouches;
            nextTouches = new List<Touch>();
            MonoBehaviour[] live = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in live.Where(b => b.isOn && !b.started && !b.IsDead)) {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Only Start and Update are called from the frame loop in this stub; FixedUpdate and
            // LateUpdate, which Unity also calls, never run.
            foreach (MonoBehaviour behaviour in live.Where(b => b.isOn && b.started && !b.IsDead)) {
                Call(behaviour, "Update");
            }
            Resume(false);
            // Physics is stepped once per frame here, after Update and the coroutines; Unity runs
            // its fixed-step physics before Update, and a frame may have several steps or none.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
                body.Simulate();
            }
            Resume(true);
            DestroyPending();
            if (reloadPending) {
                reloadPending = false;
                Unload(false);
                Build();
                DestroyPending();
            }
        }

        public static void Touch(int fingerId, TouchPhase phase, Vector2 position) {
            nextTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
        }

        public static void Register(string path, Object asset) {
            resources[path] = asset;
        }

        /// <summary>Keeps the object out of the scene: no lifecycle runs on it, its copies join the scene.</summary>
        public static GameObject Prefab(GameObject prefab) {
            prefab.isPrefab = true;
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) {
                objects.Remove(t.gameObject);
            }
            return prefab;
        }

        internal static GameObject GameObjectOf(Object target) {
            return target as GameObject ?? ((Component)target).gameObject;
        }

        static void Build() {
            building = true;
            resources.Clear();
            buildScene();
            building = false;
            foreach (GameObject root in objects.Where(o => o.transform.parent is null).ToArray()) {
                Refresh(root);
            }
        }

        static void Unload(bool all) {
            foreach (GameObject root in objects.Where(o => o.transform.parent is null && (all || !o.keepOnLoad)).ToArray()) {
                Remove(root);
            }
        }

        static void Resume(bool endOfFrame) {
            foreach (Coroutine coroutine in routines.ToArray()) {
                if (coroutine.Ready(endOfFrame)) {
                    coroutine.Run();
                }
            }
            routines.RemoveAll(c => c.done || c.owner == null);
        }

        /// <summary>Runs Awake, OnEnable and OnDisable for what the object's state now calls for.</summary>
        internal static void Refresh(GameObject root) {
            if (building) {
                return;
            }
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true)) {
                bool active = behaviour.gameObject.activeInHierarchy;
                if (active && !behaviour.awoken) {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                bool on = active && behaviour.enabled && !behaviour.IsDead;
                if (on != behaviour.isOn) {
                    behaviour.isOn = on;
                    Call(behaviour, on ? "OnEnable" : "OnDisable");
                }
                if (!active) {
                    behaviour.StopAllCoroutines();
                }
            }
        }

        static void DestroyPending() {
            while (toDestroy.Count > 0) {
                Object target = toDestroy[0];
                toDestroy.RemoveAt(0);
                Remove(target);
            }
        }

        static void Remove(Object target) {
            if (target.destroyed) {
                return;
            }
            if (target is GameObject go) {
                foreach (Transform child in go.transform.children.ToArray()) {
                    Remove(child.gameObject);
                }
                foreach (Component component in go.components.ToArray()) {
                    Remove(component);
                }
                go.destroyed = true;
                objects.Remove(go);
                go.transform.parent?.children.Remove(go.transform);
                return;
            }
            // This stub calls OnDisable but never OnDestroy, whereas Unity calls OnDestroy on a
            // destroyed behaviour that had awoken.
            if (target is MonoBehaviour behaviour) {
                if (behaviour.isOn) {
                    behaviour.isOn = false;
                    Call(behaviour, "OnDisable");
                }
                behaviour.StopAllCoroutines();
            }
            target.destroyed = true;
            if (target is Component c && !(c is Transform)) {
                c.go.components.Remove(c);
            }
        }

        static void Call(MonoBehaviour behaviour, string methodName) {
            string key = behaviour.GetType().FullName + "." + methodName;
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType) {
                    method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = method;
            }
            try {
                method?.Invoke(behaviour, null);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
