// Stand-in for the Unity engine: GameObject (components, hierarchy activity, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GameObject keeps its component list with its Transform first, registers itself with Host
    /// when constructed and works out activeInHierarchy by walking up the parents. SetActive
    /// records the activity of the whole subtree before and after the change, and from the two
    /// records decides which objects to wake and whose coroutines to stop.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // Taken out of the scene by Host.MakePrefab: never found, never started or updated.
        internal bool prefab;
        private readonly Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transformValue = new Transform();
            Attach(transformValue);
            Host.Register(this);
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformValue; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transformValue.parentValue;
                return activeSelfValue && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value != activeSelfValue)
            {
                // Wakes the objects that became active and stops the coroutines of those that
                // became inactive, but sends no OnEnable or OnDisable, which Unity sends on
                // activation changes.
                ChangeActivity(() => activeSelfValue = value);
            }
        }

        // Runs a change that may alter activeInHierarchy below this object, then wakes the objects
        // that became active and stops the coroutines of those that became inactive.
        internal void ChangeActivity(Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree, true);
            bool[] before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                before[i] = tree[i].activeInHierarchy;
            }
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !before[i])
                {
                    Host.AwakeObject(tree[i]);
                }
                else if (!now && before[i])
                {
                    foreach (MonoBehaviour mb in Host.Behaviours(tree[i]))
                    {
                        Host.StopCoroutines(mb);
                    }
                }
            }
        }

        // This object and its descendants in hierarchy order (only the active ones when all is false).
        internal void CollectTree(List<GameObject> into, bool all)
        {
            into.Add(this);
            foreach (Transform child in transformValue.children)
            {
                if (all || child.gameObject.activeSelfValue)
                {
                    child.gameObject.CollectTree(into, all);
                }
            }
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree, false);
            List<T> found = new List<T>();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        found.Add((T)c);
                    }
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && Host.InScene(this) && activeInHierarchy)
            {
                Host.Awake(mb);
            }
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
