// Stand-in for the Unity engine: colliders as axis-aligned boxes, Physics queries, layers, Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // World axis-aligned bounding box.
        public abstract Bounds bounds { get; }

        internal override void CopyFrom(Component source)
        {
            Collider o = (Collider)source;
            enabled = o.enabled;
            isTrigger = o.isTrigger;
        }

        // The box of a local centre and half size, placed, rotated and scaled by the transform.
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localExtents)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 e = Vector3.Scale(localExtents, s);
            Vector3 ax = r * new Vector3(e.x, 0f, 0f);
            Vector3 ay = r * new Vector3(0f, e.y, 0f);
            Vector3 az = r * new Vector3(0f, 0f, e.z);
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.position + r * Vector3.Scale(localCenter, s), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }

        public override Bounds bounds
        {
            get { return WorldBox(center, size * 0.5f); }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            BoxCollider o = (BoxCollider)source;
            size = o.size;
            center = o.center;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }

        internal override void CopyFrom(Component source)
        {
            isKinematic = ((Rigidbody)source).isKinematic;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// Returns the collider's transform even when a Rigidbody sits on a parent object, unlike
        /// Unity, which gives the Rigidbody's transform.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this stub, unlike Unity, which reads them from the project's
        /// layer settings.
        /// </summary>
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Level", "Yellow", "Cyan", "Magenta", "Accessory", "GUI", "Player1", "Player2",
            "Player3", "Player4", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? names[layer] : "";
        }
    }

    public static class Physics
    {
        private static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                Debug.LogError("Layer numbers must be between 0 and 31 (got " + layer1 + ", " + layer2 + ").");
                return;
            }
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return layer1 >= 0 && layer1 < 32 && layer2 >= 0 && layer2 < 32 && ignored[layer1, layer2];
        }

        internal static void ResetLayerMatrix()
        {
            Array.Clear(ignored, 0, ignored.Length);
        }

        // Enabled colliders of active scene objects, in scene order.
        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider col in Object.FindObjectsOfType(typeof(Collider)))
            {
                if (col.enabled)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        private static bool InMask(int layer, int layerMask)
        {
            return ((1 << layer) & layerMask) != 0;
        }

        /// <summary>
        /// The sphere is tested against the collider's world bounding box rather than its own
        /// shape, so a rotated box can be found where Unity, which tests the real shape, would not
        /// find it.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (InMask(c.gameObject.layer, layerMask) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        // Nearest collider along the ray (colliders containing the origin are not hit). The default mask leaves out "Ignore Raycast".
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~(1 << 2))
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f)
            {
                return false;
            }
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c.gameObject.layer, layerMask))
                {
                    continue;
                }
                // The ray is tested against the world bounding box, unlike Unity, which tests the
                // oriented box. For a rotated BoxCollider, the point, distance and normal
                // therefore belong to the enclosing box, and the normal always lies along one
                // world axis.
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        miss = origin[i] < lo[i] || origin[i] > hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - origin[i]) / d[i], t2 = (hi[i] - origin[i]) / d[i];
                    if (t1 > t2)
                    {
                        float tmp = t1;
                        t1 = t2;
                        t2 = tmp;
                    }
                    if (t1 > near)
                    {
                        near = t1;
                        axis = i;
                    }
                    far = Math.Min(far, t2);
                }
                if (miss || near > far || near < 0f || near > best)
                {
                    continue;
                }
                best = near;
                found = true;
                Vector3 normal = Vector3.zero;
                normal[axis] = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit { collider = c, point = origin + d * near, normal = normal, distance = near };
            }
            return found;
        }
    }
}
