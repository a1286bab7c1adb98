// Stand-in for the Unity engine (UnityEngine.Object, Component, Behaviour, MonoBehaviour): not the
// engine, only what the project calls of it, so that its scripts run on this machine. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        // As in the engine, a destroyed object compares equal to null.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : IsNull(this) && o == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Copies a GameObject with its children and components (or a component with its object).
        /// Fields that point inside the copied tree are pointed at the copies; the copy is a root
        /// named "NAME(Clone)".
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component comp) Remap(comp, map);
            copy.AwakeTree();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, (Transform)src.transform.MemberwiseClone());
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field as it stands, so a list or array field is
                // shared with the original and private non-serialized fields keep their values;
                // the engine copies through serialization, which gives new serialized lists and
                // leaves non-serialized fields at their defaults.
                var cc = (Component)c.MemberwiseClone();
                cc.Attach(go);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    // Only a field that itself holds an Object is repointed; Objects inside a list
                    // or array field keep pointing at the originals, where the engine repoints
                    // those too.
                    if (v is Object o && map.TryGetValue(o, out Object to)) f.SetValue(c, to);
                }
            }
        }

        /// <summary>Destroys at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object o)
        {
            if (!ReferenceEquals(o, null)) Engine.toDestroy.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c && !c.destroyed)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.ActiveObjects())
                foreach (Component c in go.components)
                    if (c is T t && !(c is Behaviour b && !b.enabled)) return t;
            return null;
        }

        /// <summary>Keeps a root object when another scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            go.persistent = true;
        }

        public override string ToString() { return name; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal virtual void Attach(GameObject go)
        {
            gameObject = go;
            destroyed = false;
            go.components.Add(this);
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool hasAwoken, hasStarted;

        internal override void Attach(GameObject go)
        {
            hasAwoken = hasStarted = false;
            base.Attach(go);
        }

        /// <summary>Runs the routine to its first yield now, then on the frame clock.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Step();
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message such as Awake or Update, private or inherited, when the script has it.</summary>
        internal void Send(string message)
        {
            Type type = GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            // An exception from the message goes on to the caller with its own stack trace, where
            // the engine logs it and goes on with the other scripts.
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal void Step()
        {
            if (!routine.MoveNext()) { done = true; return; }
            resumeFrame = Engine.frameCount + 1;
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SerializeField : Attribute { }
}
