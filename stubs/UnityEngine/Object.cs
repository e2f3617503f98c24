// Stand-in for the Unity engine: Object (names, null comparison of destroyed objects, Instantiate, Destroy, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object marks a removed object with a destroyed flag that makes it compare equal to null, and
    /// Destroy queues the removal with Host. Instantiate goes through Cloner, which copies a
    /// GameObject tree with fresh components, remaps references that point inside the copy, and
    /// then wakes the clone if it is active.
    /// </summary>
    public class Object
    {
        // Set once the engine has removed the object; it then compares equal to null.
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj, -1.0);
        }

        public static void Destroy(Object obj, float t)
        {
            Host.QueueDestroy(obj, Host.preciseTime + t);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
            {
                return IsNull(b);
            }
            if (ReferenceEquals(b, null))
            {
                return a.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return destroyed;
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    // Instantiate: clones a GameObject hierarchy with its components, remapping references inside it.
    internal static class Cloner
    {
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (ReferenceEquals(source, null))
            {
                // Unity can also instantiate other assets, such as materials; this stub throws for
                // anything that is neither a GameObject nor a component.
                throw new ArgumentException("The stand-in clones only GameObjects and their components.");
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> order = new List<Component>();
            GameObject root = CloneTree(source, null, map, order);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            rt.localPosition = place ? position : source.transform.position;
            rt.localRotation = place ? rotation : source.transform.rotation;

            foreach (Component c in order)
            {
                Component from = c.cloneSource;
                c.cloneSource = null;
                c.CopyFrom(from);
                if (c.GetType().Assembly != EngineAssembly)
                {
                    CopyPublicFields(from, c, map);
                }
            }
            if (root.activeInHierarchy)
            {
                Host.AwakeTree(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> order)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            if (!ReferenceEquals(parent, null))
            {
                go.transform.AttachTo(parent);
            }
            Transform st = src.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.cloneSource = c;
                go.Attach(copy);
                map[c] = copy;
                order.Add(copy);
            }
            foreach (Transform child in st.children.ToArray())
            {
                CloneTree(child.gameObject, go.transform, map, order);
            }
            return go;
        }

        // The engine copies serialised fields: for the project's components, the public instance fields
        // of serialisable types. Other fields keep the clone's initial values.
        private static void CopyPublicFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Only public fields are read, so private fields marked SerializeField are not copied,
            // though Unity copies them.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialised(f.FieldType))
                {
                    continue;
                }
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        // Values, strings, engine objects, and arrays and lists of them. Plain classes (such as a
        // manager made in a field initialiser) are not serialised by the engine.
        private static bool Serialised(Type t)
        {
            if (t.IsArray)
            {
                return Serialised(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serialised(t.GetGenericArguments()[0]);
            }
            // A plain class marked Serializable gives false here, so its field keeps the clone's
            // initial value, whereas Unity serialises it and copies it deeply.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array src = (Array)value;
                Array copy = Array.CreateInstance(src.GetType().GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    copy.SetValue(Remap(src.GetValue(i), map), i);
                }
                return copy;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
