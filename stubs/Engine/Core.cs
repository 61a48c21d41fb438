// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and the transform
// hierarchy, plain and in memory. The scene is not written: lookups make the blank objects it would
// have held. It renders nothing; EngineLoop drives the behaviours as the Unity player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // Destroyed at once (Unity waits for the end of the frame); a GameObject goes with its children.
        public static void Destroy(Object o)
        {
            if (o == null) return;
            if (o is GameObject g) g.Kill(true);
            else
            {
                if (o is Component c) c.gameObject.components.Remove(c);
                o.destroyed = true;
            }
        }

        // Copied with its children and their components (see GameObject.Copy).
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return original.Copy(position, rotation);
        }

        // The first live component of T on an active object.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in GameObject.all)
                if (g.activeInHierarchy) foreach (Component c in g.components) if (c is T t) return t;
            return null;
        }

        internal Object Clone() { return (Object)MemberwiseClone(); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object b ? this == b : o == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        // Called on a copy made by Instantiate, after its references were moved to the copied objects:
        // a component copies here what each instance changes on its own.
        internal virtual void Copied() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { EngineLoop.StartRoutine(this, routine); }
    }

    public class GameObject : Object
    {
        // Every live object, in creation order.
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        // A blank object standing for one the scene would hold: it gets a component on the first ask.
        internal bool sceneObject;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        internal static GameObject Blank(string name, Transform parent)
        {
            GameObject g = new GameObject(name) { sceneObject = true };
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        // Every object has a RectTransform: the stand-in cannot tell UI objects from others.
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal string path { get { return transform.parent == null ? name : transform.parent.gameObject.path + "/" + name; } }

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            EngineLoop.Log.Add((value ? "show " : "hide ") + path);
            // Shown, it shows the texts under it (set while it was hidden, so not logged)
            if (value && activeInHierarchy) foreach (UI.Text t in GetComponentsInChildren<UI.Text>()) if (t.text != "") t.Log(t.text);
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components) if (c is T t) return t;
            return sceneObject ? (T)AddComponent(typeof(T)) : null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type) return c;
            if (!sceneObject) return null;
            return AddComponent(Array.Find(typeof(GameObject).Assembly.GetTypes(), t => t.Name == type && t.IsSubclassOf(typeof(Component))));
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> l = new List<T>();
            Collect(l);
            return l.ToArray();
        }

        // Inactive objects and what is under them are left out, as in Unity.
        void Collect<T>(List<T> l) where T : Component
        {
            if (!active) return;
            foreach (Component c in components) if (c is T t) l.Add(t);
            foreach (Transform t in transform.children) t.gameObject.Collect(l);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) EngineLoop.Added(b);
            return c;
        }

        // The active object of that name, or at the end of that path ("A/B/C": C under B under A);
        // where there is none, the blank one the scene would have held (for a path, the chain).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject g in all) if (g.activeInHierarchy && g.At(parts)) return g;
            Transform t = null;
            foreach (string p in parts)
            {
                GameObject f = null;
                if (t == null) { foreach (GameObject g in all) if (g.name == p && g.activeInHierarchy) { f = g; break; } }
                else foreach (Transform c in t.children) if (c.gameObject.name == p && c.gameObject.active) { f = c.gameObject; break; }
                t = (f ?? Blank(p, t)).transform;
            }
            return t.gameObject;
        }

        bool At(string[] parts)
        {
            Transform t = transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent) if (t == null || t.gameObject.name != parts[i]) return false;
            return true;
        }

        internal void Kill(bool detach)
        {
            foreach (Transform t in transform.children) t.gameObject.Kill(false);
            if (destroyed) return;
            all.Remove(this);
            if (detach && transform.parent != null) transform.parent.children.Remove(transform);
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
        }

        // The copy of this object, its children and their components with their values, at the root.
        // References that point into the copied objects are moved to the copies, as Unity does.
        internal GameObject Copy(Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject g = Copy(null, map);
            g.name = name + "(Clone)";
            g.transform.position = position;
            g.transform.rotation = rotation;
            foreach (Object o in map.Values)
            {
                if (!(o is Component c)) continue;
                foreach (FieldInfo f in RefFields(c.GetType()))
                {
                    Object v = (Object)f.GetValue(c);
                    Object n;
                    if ((object)v != null && map.TryGetValue(v, out n)) f.SetValue(c, n);
                }
            }
            foreach (Object o in map.Values)
            {
                if (!(o is Component c)) continue;
                c.Copied();
                if (c is MonoBehaviour b) EngineLoop.Added(b);
            }
            return g;
        }

        GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = (GameObject)Clone();
            map[this] = g;
            g.components = new List<Component>();
            foreach (Component c in components)
            {
                Component k = (Component)c.Clone();
                k.gameObject = g;
                g.components.Add(k);
                map[c] = k;
            }
            g.transform = (Transform)map[transform];
            g.transform.children = new List<Transform>();
            g.transform.SetParent(parent, false);
            all.Add(g);
            foreach (Transform t in transform.children) t.gameObject.Copy(g.transform, map);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> refFields = new Dictionary<Type, List<FieldInfo>>();

        // The fields of a component type that hold an engine object (its own and its bases').
        static List<FieldInfo> RefFields(Type type)
        {
            List<FieldInfo> l;
            if (refFields.TryGetValue(type, out l)) return l;
            l = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) l.Add(f);
            refFields[type] = l;
            return l;
        }
    }

    // Local position, rotation and scale under the parent; world values are computed from the hierarchy.
    public class Transform : Component
    {
        Quaternion localRot = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, ls = lossyScale;
            Quaternion rot = rotation;
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 s = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(ls.x, s.x), Div(ls.y, s.y), Div(ls.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRot : parent.rotation * localRot; }
            set { localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        internal Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        internal Vector3 right { get { return rotation * Vector3.right; } }
        internal Vector3 up { get { return rotation * Vector3.up; } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + localRot * Vector3.Scale(localScale, p);
            return parent == null ? q : parent.TransformPoint(q);
        }
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 q = Quaternion.Inverse(localRot) * ((parent == null ? w : parent.InverseTransformPoint(w)) - localPosition);
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 o = position;
                return new Matrix4x4(TransformPoint(Vector3.right) - o, TransformPoint(Vector3.up) - o, TransformPoint(Vector3.forward) - o, o);
            }
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers.x, eulers.y, eulers.z, Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(xAngle, yAngle, zAngle, Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }

        public void Translate(float x, float y, float z) { Translate(x, y, z, Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Vector3 v = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * v : v;
        }

        // A child by name or path ("A/B"), inactive ones too; a scene object makes a blank child if absent.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform f = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { f = c; break; }
                if (f == null)
                {
                    if (!t.gameObject.sceneObject) return null;
                    f = GameObject.Blank(part, t).transform;
                }
                t = f;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal }

        // Nothing is laid out or drawn, so the size goes nowhere.
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { }
    }

    // Not in Unity: the player loop, for the player and the tests.
    public static class EngineLoop
    {
        // What changed on screen: "show Path", "hide Path", "text Path = value" (new lines as \n; a text's
        // last value, one line per object).
        public static readonly List<string> Log = new List<string>();
        // Exceptions thrown by engine-called methods (Awake, Start, FixedUpdate, Update, coroutines):
        // Unity logs them and goes on, and so does this loop.
        public static readonly List<Exception> Errors = new List<Exception>();
        internal static event Action onFixedStep, onReset;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static List<string> TakeLog()
        {
            List<string> l = new List<string>(Log);
            Log.Clear();
            return l;
        }

        // Clears the scene (every object becomes destroyed), time, input, the records and the log.
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToArray()) g.Kill(false);
            GameObject.all.Clear();
            behaviours.Clear();
            routines.Clear();
            Log.Clear();
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            if (onReset != null) onReset();
        }

        // One frame of dt seconds: the fixed steps due (FixedUpdate, then the physics hooks), Update,
        // then the coroutines. Start runs before a behaviour's first FixedUpdate or Update.
        public static void Frame(float dt)
        {
            double end = Time.now + dt;
            while (Time.fixedNow + Time.fixedDeltaTime <= end + 1e-7)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.time = (float)Time.fixedNow;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                if (onFixedStep != null) onFixedStep();
            }
            Time.now = end;
            Time.time = (float)end;
            Time.deltaTime = dt;
            Send("Update");
            List<KeyValuePair<MonoBehaviour, IEnumerator>> due = routines;
            routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> r in due)
                if (!r.Key.destroyed && r.Key.gameObject.activeInHierarchy && Step(r.Value)) routines.Add(r);
            Input.keysDown.Clear();
        }

        // Calls a method of the component by name (Unity's SendMessage), e.g. an animation event.
        // Exceptions reach the caller. Nothing happens if there is no such method.
        public static void Call(Component b, string method, params object[] args)
        {
            for (Type t = b.GetType(); t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                    {
                        try { m.Invoke(b, args); }
                        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                        return;
                    }
        }

        internal static void Added(MonoBehaviour b)
        {
            b.started = false;
            Type t = b.GetType();
            if (Method(t, "Start") != null || Method(t, "FixedUpdate") != null || Method(t, "Update") != null) behaviours.Add(b);
            Invoke(b, "Awake");
        }

        // The routine runs at once up to its first yield, then one step a frame after Update (every
        // yielded value, null, WaitForEndOfFrame or WWW, waits one frame).
        internal static void StartRoutine(MonoBehaviour b, IEnumerator e)
        {
            if (Step(e)) routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(b, e));
        }

        static bool Step(IEnumerator e)
        {
            try { return e.MoveNext(); }
            catch (Exception x) { Errors.Add(x); return false; }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if (!b.started)
                {
                    b.started = true;
                    Invoke(b, "Start");
                }
                if (!b.destroyed) Invoke(b, message);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Invoke(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Errors.Add(e.InnerException); }
        }

        // A parameterless message method declared by the type or a base under MonoBehaviour.
        static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[(type, name)] = m;
            return m;
        }
    }
}
