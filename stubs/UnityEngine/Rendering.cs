// Stand-in for the Unity engine: drawing state only (Renderer, Material, Mesh, Camera, Light, text, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Unity has no public parameterless Material constructor; its constructors take a Shader
        /// or another Material. This stub's materials carry no shader.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            scales[propertyName] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 v;
            return scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
        }
    }

    public class Renderer : Component
    {
        private Material shared;
        // True once this renderer owns its material (after the first read of material).
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced || shared == null)
                {
                    if (shared == null)
                    {
                        shared = new Material();
                    }
                    else
                    {
                        shared = new Material(shared);
                        shared.name = shared.name + " (Instance)";
                    }
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }

        internal override void CopyFrom(Component source)
        {
            Renderer o = (Renderer)source;
            shared = o.shared;
            enabled = o.enabled;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// The getter returns the stored reference as is, unlike Unity, whose MeshFilter.mesh hands
        /// back a per-filter copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get; set; }

        internal override void CopyFrom(Component source)
        {
            mesh = ((MeshFilter)source).mesh;
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// A fixed default here, unlike Unity, where the aspect follows the screen or target size.
        /// </summary>
        public float aspect { get; set; } = 16f / 9f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        // The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (c.tag == "MainCamera" && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // x and y from 0 to 1 across the view, z the distance along the view direction.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfHeight = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            if (halfHeight == 0f)
            {
                return new Vector3(0.5f, 0.5f, p.z);
            }
            return new Vector3(p.x / (2f * halfHeight * aspect) + 0.5f, p.y / (2f * halfHeight) + 0.5f, p.z);
        }

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Camera o = (Camera)source;
            rect = o.rect;
            aspect = o.aspect;
            orthographic = o.orthographic;
            orthographicSize = o.orthographicSize;
            fieldOfView = o.fieldOfView;
        }
    }

    public class Light : Behaviour
    {
        public float spotAngle { get; set; } = 30f;
        public float intensity { get; set; } = 1f;

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            Light o = (Light)source;
            spotAngle = o.spotAngle;
            intensity = o.intensity;
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source)
        {
            text = ((TextMesh)source).text;
        }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            text = ((GUIText)source).text;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only set the flag on this system. Unity's versions also act on child
        /// systems by default and emit or halt particles.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
