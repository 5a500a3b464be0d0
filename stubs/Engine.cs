// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, coroutines and the frame loop (Host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal int id = ++ids;
        internal bool dead;
        string nm;
        public virtual string name { get => nm; set => nm = value; }

        internal Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++ids; return o; }

        static bool Gone(Object o) => (object)o == null || o.dead;
        public static bool operator ==(Object a, Object b) => (object)a == null || (object)b == null ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        /// <summary>
        /// Plain reference comparison, so a destroyed object's Equals(null) is false here. In
        /// Unity, Equals uses the same destroyed-is-null check as ==. List.Remove and Contains rely
        /// on this.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) { if (obj) Host.doomed.Add(obj); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position, rotation);
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag, and FindGameObjectWithTag returns null for an unknown
        /// one; Unity throws for tags not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        internal List<Component> comps = new List<Component>();
        internal bool self = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            Host.objs.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            self = value;
            // Activation only runs Awake on components not yet awoken. Unlike Unity, no OnEnable
            // is sent here or in AddComponent, and deactivation sends no OnDisable.
            if (!was && activeInHierarchy && !Host.Building) Host.Wake(Tree());
        }

        internal List<GameObject> Tree()
        {
            var l = new List<GameObject> { this };
            foreach (var k in transform.kids.ToArray()) l.AddRange(k.gameObject.Tree());
            return l;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            comps.Add(c);
            if (!Host.Building) Host.Wake(new List<GameObject> { this });
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }

        /// <summary>
        /// The object's own component is returned even when that object is inactive. Unity's
        /// GetComponentInChildren without includeInactive returns only components on active
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var r = GetComponent<T>();
            foreach (var k in transform.kids)
                if (r == null && k.gameObject.activeInHierarchy) r = k.gameObject.GetComponentInChildren<T>();
            return r;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.objs.Find(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objs.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal virtual void Fresh() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override void Fresh() => awoken = started = false;
        /// <summary>
        /// Starts even on an inactive object, where Unity refuses with an error. The routine runs
        /// to its first yield and is ended at the next resume.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double at;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    // World positions; the parent only forms the hierarchy, and children move along when the parent's position is set.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 pos;
        internal Transform par;
        internal List<Transform> kids = new List<Transform>();
        /// <summary>
        /// Setting rotation leaves the children's positions and rotations unchanged, unlike Unity,
        /// where children turn with their parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => pos;
            set { var d = value - pos; pos = value; foreach (var k in kids) k.position += d; }
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent
        {
            get => par;
            set { par?.kids.Remove(this); par = value; value?.kids.Add(this); }
        }
        public Transform root => par == null ? this : par.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/')) if ((t = t.kids.Find(k => k.name == n)) == null) return null;
            return t;
        }

        public void LookAt(Vector3 target) { var d = target - pos; if (d.magnitude > 0) rotation = Quaternion.LookRotation(d); }
        public void LookAt(Transform target) => LookAt(target.position);
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // The host's side: scene layouts, the frame loop and resets.
    public static class Host
    {
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Action<string> Output = Console.WriteLine;
        public static bool Quit;

        internal static List<GameObject> objs = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string scene = "", next;
        static bool building;
        static double now, fixedNow, acc, clock;
        static List<(BoxCollider, BoxCollider)> pairs = new List<(BoxCollider, BoxCollider)>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const double Fixed = 0.02;

        // While true, new objects and components wait; setting it false runs Awake on every active object.
        public static bool Building
        {
            get => building;
            set { building = value; if (!value) Wake(objs.ToList()); }
        }

        static int Rate => Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * Rate); i > 0 && !Quit; i--) Frame();
        }

        public static void Load(string scene)
        {
            foreach (var g in objs.ToArray()) Kill(g);
            routines.Clear(); loads.Clear(); pairs.Clear(); doomed.Clear();
            Host.scene = scene;
            Building = true;
            try
            {
                if (Scenes.TryGetValue(scene, out var build)) build();
                else Debug.Log("No layout for scene " + scene + ": empty scene");
            }
            finally { Building = false; }
        }

        public static void Reset()
        {
            foreach (var g in objs.ToArray()) Kill(g);
            routines.Clear(); loads.Clear(); pairs.Clear(); doomed.Clear();
            scene = ""; next = null; building = false; Quit = false;
            now = fixedNow = acc = clock = 0;
            Time.time = Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            Application.targetFrameRate = -1;
            QualitySettings.SetQualityLevel(2);
            Random.InitState(0);
            PlayerPrefs.Clear();
            CrossPlatformInputManager.Reset();
        }

        /// <summary>
        /// Sends Start, FixedUpdate, Update and trigger messages and resumes coroutines. Unlike
        /// Unity's loop, it never sends LateUpdate, OnEnable, OnDisable or OnDestroy.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            double real = 1.0 / Rate, dt = real * Time.timeScale;
            CrossPlatformInputManager.NewFrame();
            Starts();
            for (acc += dt; acc >= Fixed - 1e-9; acc -= Fixed)
            {
                fixedNow += Fixed;
                SetTime(fixedNow, (float)Fixed);
                Starts();
                Each("FixedUpdate");
                Physics();
            }
            now += dt;
            SetTime(now, (float)dt);
            Time.unscaledDeltaTime = (float)real;
            Starts();
            Each("Update");
            Resume(false);
            foreach (var g in objs.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is Behaviour b && b.isActiveAndEnabled) Try(b.Tick);
            Resume(true);
            CrossPlatformInputManager.EndFrame();
            // Async loads gain a fixed 0.3 per frame, reaching 0.9 on their third frame, and
            // finish on a later frame once allowSceneActivation is true. In Unity, progress
            // follows the actual loading.
            foreach (var op in loads)
                if (op.progress < .9f) op.progress = Math.Min(.9f, op.progress + .3f);
                else if (op.allowSceneActivation && !op.isDone) { op.progress = 1; op.isDone = true; next = op.scene; }
            foreach (var o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            if (next != null) { var s = next; next = null; Load(s); }
        }

        static void SetTime(double t, float dt) { clock = t; Time.time = (float)t; Time.deltaTime = dt; }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
                foreach (var c in g.comps) c.dead = true;
                g.transform.parent = null;
                objs.Remove(g);
            }
            else if (o is Component c) c.gameObject.comps.Remove(c);
            o.dead = true;
        }

        internal static void Wake(List<GameObject> list)
        {
            foreach (var g in list)
                if (g.activeInHierarchy && !g.dead)
                    foreach (var c in g.comps.ToArray())
                        if (c is MonoBehaviour m && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
        }

        static void Starts()
        {
            foreach (var g in objs.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour m && m.awoken && !m.started && m.isActiveAndEnabled) { m.started = true; Call(m, "Start"); }
        }

        static void Each(string method)
        {
            foreach (var g in objs.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour m && m.started && !m.dead && m.isActiveAndEnabled) Call(m, method);
        }

        static MethodInfo Find(Type t, string n, int argc)
        {
            if (methods.TryGetValue((t, n, argc), out var m)) return m;
            for (var k = t; m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == n && x.GetParameters().Length == argc);
            return methods[(t, n, argc)] = m;
        }

        // Calls a message method of any access level; one that returns IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour o, string method, params object[] args)
        {
            var m = Find(o.GetType(), method, args.Length);
            if (m != null)
                Try(() => { if (m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) o.StartCoroutine(e); });
            return m != null;
        }

        internal static bool Send(GameObject g, string method, params object[] args)
        {
            bool any = false;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m) any |= Call(m, method, args);
            return any;
        }

        internal static void Try(Action a)
        {
            try { a(); } catch (Exception e) { Output("Exception: " + e); }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Output("Exception: " + x); break; }
                if (!more) { c.stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = e.Current;
                c.frame = Time.frameCount;
                c.at = clock + (c.wait is WaitForSeconds w ? w.seconds : 0);
                return;
            }
            c.done = true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && (c.frame >= Time.frameCount || clock < c.at - 1e-6 || c.wait is Coroutine o && !o.done)) continue;
                Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // Each fixed step: boxes that begin or stop to overlap send OnTriggerEnter / OnTriggerExit to both objects.
        // A pair whose collider is disabled, inactive or destroyed is forgotten without an exit.
        static void Physics()
        {
            var cols = new List<BoxCollider>();
            foreach (var g in objs)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is BoxCollider b && b.enabled) cols.Add(b);
            var hit = new List<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    BoxCollider a = cols[i], b = cols[j];
                    // Overlap alone raises the messages: neither isTrigger nor a Rigidbody is
                    // checked, unlike Unity, which needs a trigger and a Rigidbody in the pair. A
                    // collider never pairs with one on its own ancestor.
                    if (!Above(a.transform, b.transform) && !Above(b.transform, a.transform) && a.Overlaps(b)) hit.Add((a, b));
                }
            var old = pairs;
            pairs = hit;
            foreach (var (a, b) in hit)
                if (!old.Contains((a, b))) { Send(a.gameObject, "OnTriggerEnter", b); Send(b.gameObject, "OnTriggerEnter", a); }
            foreach (var (a, b) in old)
                if (!hit.Contains((a, b)) && cols.Contains(a) && cols.Contains(b)) { Send(a.gameObject, "OnTriggerExit", b); Send(b.gameObject, "OnTriggerExit", a); }
        }

        static bool Above(Transform a, Transform b)
        {
            for (; b != null; b = b.parent) if (a == b) return true;
            return false;
        }

        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var g = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var n = Copy(g, null, map);
            n.name += "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            n.transform.rotation = rotation;
            n.transform.position = position;
            if (!building) Wake(n.Tree());
            return (T)map[original];
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name) { tag = g.tag, self = g.self };
            n.transform.pos = g.transform.pos;
            n.transform.rotation = g.transform.rotation;
            n.transform.parent = parent;
            map[g] = n;
            map[g.transform] = n.transform;
            foreach (var c in g.comps)
                if (!(c is Transform)) { var k = (Component)c.Copy(); k.Fresh(); n.comps.Add(k); map[c] = k; }
            foreach (var k in g.transform.kids) Copy(k.gameObject, n.transform, map);
            return n;
        }

        // References into the cloned hierarchy point at the clones; arrays, lists and dictionaries are copied.
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var b = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) b.Add(Remap(x, map));
                return b;
            }
            if (v is IDictionary d)
            {
                var b = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry x in d) b[x.Key] = x.Value;
                return b;
            }
            return v;
        }
    }
}
