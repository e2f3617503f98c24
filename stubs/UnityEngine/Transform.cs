// Stand-in for the Unity engine: Transform (hierarchy; world values composed from local position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Transform, this stub does not implement IEnumerable, so foreach over a
    /// transform's children does not compile.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Transform p = value == null ? null : value;
                if (ReferenceEquals(p, parentValue))
                {
                    return;
                }
                if (!ReferenceEquals(p, null) && p.IsSelfOrDescendantOf(this))
                {
                    Debug.LogError("Cannot parent " + name + " under itself or one of its children.");
                    return;
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                gameObject.ChangeActivity(() =>
                {
                    Detach();
                    if (!ReferenceEquals(p, null))
                    {
                        AttachTo(p);
                        SetPrefab(p.gameObject.prefab);
                    }
                });
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
        }

        internal void AttachTo(Transform p)
        {
            parentValue = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            if (!ReferenceEquals(parentValue, null))
            {
                parentValue.children.Remove(this);
                parentValue = null;
            }
        }

        internal void SetPrefab(bool value)
        {
            gameObject.prefab = value;
            foreach (Transform child in children)
            {
                child.SetPrefab(value);
            }
        }

        internal bool IsSelfOrDescendantOf(Transform t)
        {
            for (Transform x = this; !ReferenceEquals(x, null); x = x.parentValue)
            {
                if (ReferenceEquals(x, t))
                {
                    return true;
                }
            }
            return false;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws the List's ArgumentOutOfRangeException here, unlike
            // Unity, which throws a UnityException saying the child is out of bounds.
            return children[index];
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentValue, null) ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(parentValue, null) ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentValue, null) ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = ReferenceEquals(parentValue, null) ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(parentValue, null) ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        // Moves in local space (Space.Self): by rotation * translation.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return ReferenceEquals(parentValue, null) ? p : parentValue.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = ReferenceEquals(parentValue, null) ? point : parentValue.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            Vector3 s = localScale;
            return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
