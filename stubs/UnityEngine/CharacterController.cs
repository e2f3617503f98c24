// Stand-in for the Unity engine: CharacterController (box-shaped moves, collision flags, hit and trigger messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private const float Skin = 1e-4f;
        private List<Collider> triggersInside = new List<Collider>();

        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 center { get; set; }
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        public override Bounds bounds
        {
            // The controller is taken as an axis-aligned box whose half-size is radius across and
            // half the height (at least radius) upright, where Unity uses an upright capsule, so
            // box corners catch on edges a capsule would round past.
            get { return WorldBox(center, new Vector3(radius, Math.Max(height * 0.5f, radius), radius)); }
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            CharacterController o = (CharacterController)source;
            radius = o.radius;
            height = o.height;
            center = o.center;
        }

        // Moves along x, then y, then z, stopping flush against solid colliders ahead.
        public CollisionFlags Move(Vector3 motion)
        {
            Transform self = transform;
            int layer = gameObject.layer;
            Bounds box = bounds;
            List<Collider> solids = new List<Collider>();
            List<Collider> triggers = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
            {
                if (c.transform.IsSelfOrDescendantOf(self) || Physics.GetIgnoreLayerCollision(layer, c.gameObject.layer))
                {
                    continue;
                }
                if (c.isTrigger)
                {
                    triggers.Add(c);
                }
                else if (!c.bounds.Overlaps(box, Skin))
                {
                    solids.Add(c);
                }
            }

            CollisionFlags flags = CollisionFlags.None;
            Vector3 moved = Vector3.zero;
            List<Collider> hits = new List<Collider>();
            List<Vector3> normals = new List<Vector3>();
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0f)
                {
                    continue;
                }
                float allowed = Math.Abs(d);
                List<Collider> blockers = new List<Collider>();
                foreach (Collider c in solids)
                {
                    Bounds cb = c.bounds;
                    if (!OverlapsOtherAxes(box, cb, axis))
                    {
                        continue;
                    }
                    float gap = d > 0f ? cb.min[axis] - box.max[axis] : box.min[axis] - cb.max[axis];
                    if (gap < -Skin || gap > allowed + 1e-6f)
                    {
                        continue;
                    }
                    gap = Math.Max(gap, 0f);
                    if (gap < allowed - 1e-6f)
                    {
                        blockers.Clear();
                    }
                    allowed = Math.Min(allowed, gap);
                    blockers.Add(c);
                }
                // Each axis moves on its own and halts flush at the nearest blocker, with no step
                // offset or slope limit, where Unity's controller slides along surfaces in one
                // sweep and climbs steps up to its step offset.
                float step = d > 0f ? allowed : -allowed;
                Vector3 c0 = box.center;
                c0[axis] += step;
                box.center = c0;
                moved[axis] += step;
                if (blockers.Count == 0)
                {
                    continue;
                }
                flags |= axis != 1 ? CollisionFlags.Sides : (d < 0f ? CollisionFlags.Below : CollisionFlags.Above);
                Vector3 normal = Vector3.zero;
                normal[axis] = d > 0f ? -1f : 1f;
                foreach (Collider c in blockers)
                {
                    if (!hits.Contains(c))
                    {
                        hits.Add(c);
                        normals.Add(normal);
                    }
                }
            }

            self.position = self.position + moved;
            collisionFlags = flags;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;

            for (int i = 0; i < hits.Count; i++)
            {
                ControllerColliderHit hit = new ControllerColliderHit
                {
                    controller = this,
                    collider = hits[i],
                    point = hits[i].bounds.ClosestPoint(box.center),
                    normal = normals[i]
                };
                Host.SendToAll(gameObject, "OnControllerColliderHit", hit);
            }

            List<Collider> inside = new List<Collider>();
            foreach (Collider c in triggers)
            {
                if (c.bounds.Overlaps(box, 0f))
                {
                    inside.Add(c);
                }
            }
            List<Collider> before = triggersInside;
            triggersInside = inside;
            foreach (Collider c in before)
            {
                if (!inside.Contains(c) && !c.destroyed)
                {
                    Host.SendToAll(gameObject, "OnTriggerExit", c);
                }
            }
            foreach (Collider c in inside)
            {
                if (!before.Contains(c))
                {
                    Host.SendToAll(gameObject, "OnTriggerEnter", c);
                }
            }
            return flags;
        }

        private static bool OverlapsOtherAxes(Bounds a, Bounds b, int axis)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (i != axis && (a0[i] >= b1[i] - Skin || a1[i] <= b0[i] + Skin))
                {
                    return false;
                }
            }
            return true;
        }
    }

    // What OnControllerColliderHit receives.
    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }
}
