// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and the coroutine types.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Component reaches everything through the GameObject link that Attach sets, forwarding name,
    /// tag and component lookups to it; Behaviour adds the enabled flag, MonoBehaviour hands its
    /// coroutines to Host, and Coroutine keeps the frame and time at which Host may resume a
    /// routine.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        // Set on a fresh clone while Instantiate copies the original's state into it.
        internal Component cloneSource;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return ReferenceEquals(gameObjectValue, null) ? null : gameObjectValue.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        public override string name
        {
            get { return ReferenceEquals(gameObjectValue, null) ? base.name : gameObjectValue.name; }
            set
            {
                if (ReferenceEquals(gameObjectValue, null))
                {
                    base.name = value;
                }
                else
                {
                    gameObjectValue.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObjectValue.tag; }
            set { gameObjectValue.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return ReferenceEquals(gameObjectValue, null) ? null : gameObjectValue.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObjectValue.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObjectValue.GetComponentsInChildren<T>();
        }

        // Copies the engine state of an original into this fresh clone (Instantiate).
        internal virtual void CopyFrom(Component source)
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only a stored flag here, so setting it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;

        internal override void CopyFrom(Component source)
        {
            enabled = ((Behaviour)source).enabled;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }
}
