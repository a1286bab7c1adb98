// Stand-in for the Unity engine's player loop, scene loading, pointer events and Application paths:
// not the engine. Engine is the host's side: the start program and the tests run frames, clicks and
// drags through it. A scene NAME is built by the static Build() of a class named NAMEScene.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int frameCount;
        public const float Step = 1 / 30f;

        /// <summary>Active objects, depth first from the roots in the order they were made.</summary>
        public static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in ActiveObjects())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour m) list.Add(m);
            return list;
        }

        static bool Runs(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

        /// <summary>One frame: a pending scene, Start, Update, coroutines, LateUpdate, then destroys.</summary>
        public static void Frame(float dt = Step)
        {
            SceneManagement.SceneManager.LoadPending();
            frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            // Scripts made during Start start in the same frame.
            List<MonoBehaviour> toStart;
            while ((toStart = Scripts().FindAll(m => !m.hasStarted && Runs(m))).Count > 0)
                foreach (MonoBehaviour m in toStart) { m.hasStarted = true; m.Send("Start"); }
            foreach (MonoBehaviour m in Scripts())
                if (m.hasStarted && Runs(m)) m.Send("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (frameCount >= co.resumeFrame && Time.time >= co.resumeAt) co.Step();
            }
            coroutines.RemoveAll(co => co.done);
            foreach (MonoBehaviour m in Scripts())
                if (m.hasStarted && Runs(m)) m.Send("LateUpdate");
            foreach (Object o in toDestroy.ToArray()) Object.DestroyImmediate(o);
            toDestroy.Clear();
        }

        /// <summary>Frames of the fixed step for that many seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
        }

        /// <summary>Empties the scene, persistent objects too, and sets the clock back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) go.DestroyTree();
            coroutines.Clear();
            toDestroy.Clear();
            SceneManagement.SceneManager.pending = null;
            Time.time = 0;
        }

        /// <summary>
        /// A pointer click: it goes to the clicked object or its nearest parent that has a click
        /// handler, and to every enabled handler there.
        /// </summary>
        public static bool Click(GameObject go)
        {
            var data = new PointerEventData { pointerEnter = go };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = Handlers<IPointerClickHandler>(t.gameObject);
                if (handlers.Length == 0) continue;
                foreach (IPointerClickHandler h in handlers) h.OnPointerClick(data);
                return true;
            }
            return false;
        }

        /// <summary>Drags the first object and drops it on the second (null: on nothing).</summary>
        public static bool Drag(GameObject from, GameObject to)
        {
            var data = new PointerEventData();
            for (Transform t = from.transform; t != null; t = t.parent)
            {
                IBeginDragHandler[] begin = Handlers<IBeginDragHandler>(t.gameObject);
                if (begin.Length == 0) continue;
                foreach (IBeginDragHandler h in begin) h.OnBeginDrag(data);
                data.pointerEnter = to;
                foreach (IEndDragHandler h in Handlers<IEndDragHandler>(t.gameObject)) h.OnEndDrag(data);
                return true;
            }
            return false;
        }

        static T[] Handlers<T>(GameObject go)
        {
            if (!go.activeInHierarchy) return new T[0];
            return Array.FindAll(go.GetComponents<T>(), h => !(h is Behaviour b && !b.enabled));
        }
    }

    public static class Application
    {
        /// <summary>The folder named by the setting GAME_DATA_DIR, else "spider-data" in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "spider-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    /// <summary>Sound is a device: the source only takes the clip.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string pending;

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Type scene = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                scene = scene ?? asm.GetType(name + "Scene");
            if (scene == null) throw new ArgumentException("no scene named " + name);
            foreach (GameObject go in Engine.roots.ToArray())
                if (!go.persistent) go.DestroyTree();
            Engine.coroutines.RemoveAll(co => co.owner.destroyed);
            scene.GetMethod("Build").Invoke(null, null);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerEnter;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
