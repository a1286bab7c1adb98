// Stand-in for the Unity engine (GameObject, Transform, RectTransform): not the engine, only what the
// project calls of it. Every object carries a RectTransform; rotation is kept as Euler angles and
// does not turn positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new RectTransform()) { }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            t.children = new List<Transform>();
            t.parentT = null;
            t.Attach(this);
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is sent on activation. Unity also sends OnEnable to enabled scripts here,
            // and OnDisable when an object is turned off, which this stub does not do.
            if (value) AwakeTree();
        }

        /// <summary>Awake for every script of this tree that is active and has not woken yet.</summary>
        internal void AwakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !m.hasAwoken && !m.destroyed)
                {
                    m.hasAwoken = true;
                    m.Send("Awake");
                }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.AwakeTree();
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            Engine.roots.Remove(this);
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.Attach(this);
            AwakeTree();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        /// <summary>This object's and its active children's components, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return list.ToArray();
        }

        /// <summary>
        /// A name finds the first active object of that name; a path with '/' names objects from the
        /// root and tries every sibling of a name until the rest of the path is found.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains("/"))
            {
                foreach (GameObject go in Engine.ActiveObjects())
                    if (go.name == name) return go;
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject found = FindPath(root, parts, 0);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindPath(GameObject go, string[] parts, int i)
        {
            if (!go.activeSelf || go.name != parts[i]) return null;
            if (i == parts.Length - 1) return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindPath(child.gameObject, parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
            // Only the world position is kept here. Unity also keeps the world rotation and scale
            // when worldPositionStays is true.
            if (worldPositionStays) position = world;
            gameObject.AwakeTree();
        }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Rotation is ignored: the point is only scaled by lossyScale and offset by the position.
        /// Unity also rotates it by the transform's world rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }

    /// <summary>anchoredPosition is localPosition's x and y; the offsets follow from size and pivot.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += Vector2.Scale(change, pivot);
            }
        }
    }
}
