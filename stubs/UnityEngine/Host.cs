// Stand-in for the Unity engine: Host is NOT an engine API. It is the host program's hand on the stand-in:
// it registers and loads scenes, makes prefabs and steps the frame loop (Start, Update, coroutines, destroys, loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host keeps the added scenes, every created GameObject, the running coroutines and the queued
    /// destroys in static lists. Step runs one frame in a fixed order: it advances time, starts the
    /// behaviours not yet started, sends Update, resumes the due coroutines, runs the due destroys,
    /// then performs a requested scene load and keeps the input state for the next frame's edge
    /// checks. Messages are found by reflection and cached per type and name. LoadScene and Reset
    /// empty the shared object, coroutine and destroy lists.
    /// </summary>
    public static class Host
    {
        // Called after every scene load with the scene's name (may be null).
        public static Action<string> SceneLoaded;

        private class PendingDestroy
        {
            public Object target;
            public double due;
        }

        private static readonly List<string> sceneNames = new List<string>();
        private static readonly List<Action> sceneBuilders = new List<Action>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingLoad;
        // Game time kept in double so that waits over many frames do not drift.
        internal static double preciseTime;

        public static void AddScene(string name, Action build)
        {
            int index = sceneNames.IndexOf(name);
            if (index >= 0)
            {
                sceneBuilders[index] = build;
                return;
            }
            sceneNames.Add(name);
            sceneBuilders.Add(build);
        }

        internal static int SceneIndex(string name)
        {
            return sceneNames.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null;
        }

        internal static void RequestLoad(string name)
        {
            pendingLoad = name;
        }

        // Loads a scene now: drops every object of the current scene, then runs the scene's builder.
        public static void LoadScene(string name)
        {
            int index = sceneNames.IndexOf(name);
            if (index < 0)
            {
                throw new ArgumentException("No scene named '" + name + "' was added with Host.AddScene.");
            }
            // Every object of the scene goes, including any that Unity would keep with
            // DontDestroyOnLoad, and no OnDisable or OnDestroy is sent.
            ClearObjects();
            Application.loadedLevelName = name;
            Application.loadedLevel = index;
            sceneBuilders[index]();
            if (SceneLoaded != null)
            {
                SceneLoaded(name);
            }
        }

        // Takes go and its children out of the scene so that it serves as a template for Instantiate.
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetPrefab(true);
            return go;
        }

        /// <summary>
        /// The frame sends only Awake, Start and Update, with no FixedUpdate or LateUpdate as in
        /// Unity's loop, and destroyed objects get no OnDestroy.
        /// </summary>
        public static void Step(float dt)
        {
            float scaled = dt * Time.timeScale;
            Time.deltaTime = scaled;
            preciseTime += scaled;
            Time.time = (float)preciseTime;
            Time.frameCount++;

            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    if (!mb.started && mb.enabled && Live(mb))
                    {
                        if (!mb.awoken)
                        {
                            Awake(mb);
                        }
                        mb.started = true;
                        IEnumerator routine = Send(mb, "Start", null) as IEnumerator;
                        if (routine != null)
                        {
                            StartCoroutine(mb, routine);
                        }
                    }
                }
            }

            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    if (mb.started && mb.enabled && Live(mb))
                    {
                        Send(mb, "Update", null);
                    }
                }
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.owner.destroyed)
                {
                    co.done = true;
                }
                if (!co.done && Time.frameCount >= co.resumeFrame && preciseTime + 1e-6 >= co.resumeTime)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (PendingDestroy pd in destroys.ToArray())
            {
                if (pd.due <= preciseTime + 1e-6)
                {
                    destroys.Remove(pd);
                    DestroyNow(pd.target);
                }
            }

            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
            Input.EndFrame();
        }

        // Forgets all scenes, objects, coroutines, pending loads, input and the layer matrix; time starts again.
        public static void Reset()
        {
            ClearObjects();
            sceneNames.Clear();
            sceneBuilders.Clear();
            pendingLoad = null;
            Input.ResetState();
            Physics.ResetLayerMatrix();
            preciseTime = 0.0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
        }

        private static void ClearObjects()
        {
            foreach (GameObject go in objects)
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static bool InScene(GameObject go)
        {
            return !go.prefab && !go.destroyed;
        }

        // Live scene objects (not prefabs, not destroyed), in creation order; a snapshot.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (InScene(go))
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static List<MonoBehaviour> Behaviours(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour)
                {
                    list.Add((MonoBehaviour)c);
                }
            }
            return list;
        }

        private static bool Live(MonoBehaviour mb)
        {
            GameObject go = mb.gameObjectValue;
            return !mb.destroyed && InScene(go) && go.activeInHierarchy;
        }

        // ---- Messages ----

        internal static void Awake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake", null);
            }
        }

        // Wakes the not yet awoken behaviours of one object (when it is an active scene object).
        internal static void AwakeObject(GameObject go)
        {
            if (InScene(go) && go.activeInHierarchy)
            {
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    Awake(mb);
                }
            }
        }

        internal static void AwakeTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree, false);
            foreach (GameObject go in tree)
            {
                AwakeObject(go);
            }
        }

        // Sends a message to every MonoBehaviour on the object, enabled or not.
        internal static void SendToAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                if (!mb.destroyed)
                {
                    Send(mb, message, arg);
                }
            }
        }

        // Calls a message method by name (private or public, with no parameter or one); exceptions are logged.
        internal static object Send(MonoBehaviour target, string message, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string message)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, message), out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == message && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, message)] = found;
            return found;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was given no routine.");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs a coroutine to its next yield and records when it may resume.
        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            // Only WaitForSeconds delays a resume. A yielded Coroutine or any other value resumes
            // on the next frame, whereas Unity waits until a yielded Coroutine has finished.
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = wait == null ? 0.0 : preciseTime + wait.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object target, double due)
        {
            if (!ReferenceEquals(target, null) && !target.destroyed)
            {
                destroys.Add(new PendingDestroy { target = target, due = due });
            }
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject)
            {
                GameObject go = (GameObject)target;
                go.transform.Detach();
                MarkDestroyed(go);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (target is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + target.name + "'. Destroy the GameObject instead.");
            }
            else if (target is Component)
            {
                Component c = (Component)target;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
