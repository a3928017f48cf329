// Stand-in for the Unity engine's object model and player loop: GameObject, Component, Transform,
// MonoBehaviour with its messages called by name, coroutines, Instantiate/Destroy, tags, scene
// loading, and the frame loop that host/ drives (Engine). Rendering and physics are not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        public string name = "";
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an == bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.RootOf(target).persistent = true; }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjectsOfType(type).FirstOrDefault(); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, inScene, persistent;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.Created(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool active
        {
            get { return activeSelf; }
            set { Engine.SetActive(this, value); }
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.SetActive(this, state);
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && Engine.TypeChain(c.GetType()).Any(t => t.Name == type));
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeSelf) Engine.Wake(c);
            return c;
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // The message goes to the behaviours whether or not the object is active. Unity sends
            // no SendMessage calls to an inactive object.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Send(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Only the object's own active flag is checked, not its parents'. Unity's tag search
            // skips objects that are inactive anywhere up their hierarchy.
            return Engine.live.FirstOrDefault(g => g.activeSelf && !g.destroyed && g.tag == tag);
        }

        public static GameObject Find(string name)
        {
            // The name must match the object's whole name, so a path containing '/' finds nothing
            // here. Unity walks the hierarchy for such a path. As with the tag search, an object
            // under an inactive parent is still found here, where Unity would skip it.
            return Engine.live.FirstOrDefault(g => g.activeSelf && !g.destroyed && g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        /// <summary>
        /// The component's name is copied once, when it is attached, so renaming the object later
        /// leaves the component's name stale. This also applies to a clone's components, which miss
        /// the "(Clone)" suffix. In Unity a component's name is always its object's name.
        /// </summary>
        public GameObject gameObject { get { return go; } internal set { go = value; name = value.name; } }
        public Transform transform { get { return go.transform; } }
        public Renderer renderer { get { return go.renderer; } }
        public Collider collider { get { return go.collider; } }
        public Animation animation { get { return go.animation; } }
        public Camera camera { get { return go.camera; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && go.activeSelf) Engine.Send(mb, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // As the engine does, an inactive object starts none.
            if (!go.activeSelf) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this)) c.done = true;
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int readyFrame;
        internal float readyTime;
        internal Coroutine waiter;
        internal bool done, endOfFrame;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulerAngles);
            else rotation = Quaternion.Euler(eulerAngles) * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// The player loop the host drives: one Frame() per fixed step of game time. Messages and
    /// coroutines run in the engine's order; an exception in one is printed and ends only that call.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        static List<GameObject> authored;

        public static TextWriter Output = Console.Out;
        public static readonly List<string> Exceptions = new List<string>();
        public static float StepTime = 0.02f;
        public static bool QuitRequested;
        public static string LoadedLevel = "", PendingLevel;
        /// <summary>Builds the named scene's objects (the host's scene table).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Hands out a prefab by Resources path, or null.</summary>
        public static Func<string, Object> PrefabLoader;
        /// <summary>Run once at the end of the current frame.</summary>
        public static Action EndOfFrame;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Print(string line) { Output.WriteLine(line); Output.Flush(); }

        /// <summary>Empties the world: for a fresh run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject g in live.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            live.Clear(); coroutines.Clear(); toDestroy.Clear(); Exceptions.Clear();
            QuitRequested = false; LoadedLevel = ""; PendingLevel = null; authored = null; EndOfFrame = null;
            Time.Reset(); Input.EndFrame(); Screen.width = 800; Screen.height = 480;
            Random.generator = new System.Random(0);
            Resources.cache.Clear(); PlayerPrefs.Reload();
        }

        /// <summary>Runs build with new objects kept out of the scene (prefabs, or a scene being
        /// built) and returns the root objects it made.</summary>
        public static List<GameObject> Author(Action build)
        {
            List<GameObject> outer = authored;
            authored = new List<GameObject>();
            try { build(); return authored.Where(g => g.transform.parent == null).ToList(); }
            finally { authored = outer; }
        }

        internal static void Created(GameObject go)
        {
            if (authored != null) { authored.Add(go); return; }
            go.inScene = true;
            live.Add(go);
        }

        /// <summary>Puts authored objects into the scene: registered, then Awake and OnEnable for the
        /// active ones, as a scene load does.</summary>
        public static void AddToScene(IEnumerable<GameObject> roots)
        {
            List<GameObject> all = roots.SelectMany(Tree).ToList();
            foreach (GameObject g in all) { g.inScene = true; live.Add(g); }
            foreach (GameObject g in all) if (g.activeSelf) foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform t in g.transform.children.ToList()) foreach (GameObject c in Tree(t.go)) yield return c;
        }

        internal static GameObject RootOf(Object o)
        {
            Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            return t.go;
        }

        internal static IEnumerable<Type> TypeChain(Type t)
        {
            for (; t != null; t = t.BaseType) yield return t;
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", null, false); }
            if (mb.isEnabled && mb.go.activeSelf && !mb.destroyed) Send(mb, "OnEnable", null, false);
        }

        internal static void SetActive(GameObject g, bool state)
        {
            if (g.activeSelf == state) return;
            g.activeSelf = state;
            if (!g.inScene) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (state) Wake(mb);
                else
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.isEnabled) Send(mb, "OnDisable", null, false);
                }
            }
        }

        static MethodInfo[] Lookup(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                found = TypeChain(type).TakeWhile(t => t != typeof(MonoBehaviour))
                    .SelectMany(t => t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name, as the engine does (any visibility, the most derived
        /// declaration). Returns whether the behaviour has such a method.</summary>
        public static bool Send(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo[] found = Lookup(mb.GetType(), name);
            if (found.Length == 0) return false;
            MethodInfo m = found.FirstOrDefault(x => x.GetParameters().Length == (withArg || arg != null ? 1 : 0)) ?? found[0];
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        public static void Report(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace;
            Exceptions.Add(text);
            Print("Exception: " + text);
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.waitFor = y;
            c.readyFrame = Time.frameCount + 1;
            c.endOfFrame = y is WaitForEndOfFrame;
            if (y is WaitForSeconds) c.readyTime = Time.time + ((WaitForSeconds)y).seconds;
            Coroutine nested = y as Coroutine;
            if (nested != null)
            {
                if (nested.done) c.readyFrame = Time.frameCount;
                else nested.waiter = c;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            Coroutine w = c.waiter;
            c.waiter = null;
            if (w != null && !w.done) Step(w);
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.endOfFrame || Time.frameCount < c.readyFrame) return false;
            if (c.waitFor is WaitForSeconds) return Time.time >= c.readyTime;
            if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
            return true;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return live.ToList().Where(g => g.activeSelf && !g.destroyed)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(mb => mb.awoken && mb.isEnabled && !mb.destroyed && mb.go.activeSelf);
        }

        static void Broadcast(string name, object arg, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Running().Where(m => m.started || !startedOnly).ToList())
                if (mb.isEnabled && mb.go.activeSelf && !mb.destroyed) Send(mb, name, arg, arg != null);
        }

        /// <summary>Sends an application message (OnApplicationPause and the like) to every
        /// running behaviour.</summary>
        public static void SendToAll(string name, object arg) { Broadcast(name, arg, false); }

        /// <summary>One frame: Start for new behaviours, FixedUpdate (not while time is stopped),
        /// Update, the coroutines, OnGUI, the end-of-frame waits, destruction and scene loading.</summary>
        public static void Frame()
        {
            Time.Advance(StepTime);
            foreach (MonoBehaviour mb in Running().Where(m => !m.started).ToList())
            {
                mb.started = true;
                Send(mb, "Start", null, false);
            }
            // FixedUpdate runs exactly once per frame here, tied to StepTime. Unity runs it zero
            // or more times per frame to keep pace with its own fixed timestep.
            if (Time.timeScale > 0) Broadcast("FixedUpdate", null, true);
            Broadcast("Update", null, true);
            foreach (Coroutine c in coroutines.ToList())
                if (Ready(c) && c.owner.go.activeSelf && !c.owner.destroyed) Step(c);
            // OnGUI is called once per frame here. Unity calls it several times per frame, once
            // for each GUI event such as layout and repaint.
            Broadcast("OnGUI", null, true);
            foreach (Coroutine c in coroutines.ToList())
                if (c.endOfFrame && !c.done) { c.endOfFrame = false; Step(c); }
            coroutines.RemoveAll(c => c.done);
            Action atEnd = EndOfFrame;
            EndOfFrame = null;
            atEnd?.Invoke();
            Input.EndFrame();
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            if (PendingLevel != null) LoadLevelNow();
        }

        /// <summary>Opens a scene at once (the start, or a test).</summary>
        public static void LoadLevelNow(string name)
        {
            PendingLevel = name;
            LoadLevelNow();
        }

        static void LoadLevelNow()
        {
            string name = PendingLevel;
            PendingLevel = null;
            foreach (GameObject g in live.Where(g => g.transform.parent == null && !RootOf(g).persistent).ToList()) DestroyNow(g);
            LoadedLevel = name;
            Print("Scene: " + name);
            List<GameObject> roots = Author(() => SceneBuilder(name));
            AddToScene(roots);
        }

        internal static void Destroy(Object o)
        {
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (g == null)
            {
                Component c = (Component)o;
                c.go.components.Remove(c);
                // Destroying a single behaviour only stops its coroutines and removes it; it is
                // sent neither OnDisable nor OnDestroy. Unity sends both to an awake behaviour
                // that is destroyed on its own.
                if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
                c.destroyed = true;
                return;
            }
            foreach (GameObject t in Tree(g).Reverse().ToList())
            {
                foreach (MonoBehaviour mb in t.components.OfType<MonoBehaviour>().ToList())
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && t.activeSelf && mb.isEnabled) Send(mb, "OnDisable", null, false);
                    if (mb.awoken) Send(mb, "OnDestroy", null, false);
                    mb.destroyed = true;
                }
                t.destroyed = true;
                live.Remove(t);
            }
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
        }

        internal static IEnumerable<Component> FindObjectsOfType(Type type)
        {
            // Only the object's own active flag is tested, so components under an inactive parent
            // are still returned. Unity's FindObjectsOfType leaves out objects that are inactive
            // in the hierarchy.
            return live.Where(g => g.activeSelf && !g.destroyed).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        /// <summary>Instantiate: a deep copy of the object, its children and components; the
        /// serialized fields (public or [SerializeField]) are copied, and references to objects
        /// inside the original point to their copies.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            List<GameObject> made = Author(() => copy = CopyTree(source, null, map));
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (authored == null) AddToScene(made);
            else authored.AddRange(Tree(copy));
            return original is GameObject ? (Object)copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            if (parent != null) { g.transform.parentTransform = parent; parent.children.Add(g.transform); }
            foreach (Transform child in source.transform.children) CopyTree(child.go, g.transform, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (Type t in TypeChain(from.GetType()).TakeWhile(t => t != typeof(Component)))
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (o is not null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(MapValue(a.GetValue(i), map), i);
                return n;
            }
            IList l = v as IList;
            if (l != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(MapValue(e, map));
                return n;
            }
            // Any other reference value is shared by reference, so a plain class held in a field
            // is the very same instance in both the original and the copy. Unity's serializer
            // gives the copy its own instance of a serializable class.
            return v;
        }
    }
}
