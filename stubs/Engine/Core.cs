// Stand-in for the Unity engine (UnityEngine): objects, components and behaviours, plain and
// in memory. It renders nothing; EngineLoop drives the behaviours as the Unity player would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object o)
        {
            if (o == null) return;
            o.destroyed = true;
            if (o is GameObject g) g.components.Clear();
            else if (o is Component c && c.gameObject != null) c.gameObject.components.Remove(c);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object b ? this == b : o == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject() { name = "New Game Object"; }
        public GameObject(string n) { name = n; }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components) if (c is T t) return t;
            return null;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public static class Debug
    {
        public static void Log(object m) { }
    }

    // Not in Unity: the player loop, for the player and the tests.
    public static class EngineLoop
    {
        public static void Call(Component b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) m.Invoke(b, null);
        }
    }
}
