// Stand-in for the Unity engine (UnityEngine.Camera, Renderer, Material, MaterialPropertyBlock, Shader, Graphics): plain C# replacement, no rendering; values are stored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// Read-only and always derived from the pixel size here, whereas Unity's Camera.aspect can
        /// also be set.
        /// </summary>
        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (!cam.enabled)
                    {
                        continue;
                    }
                    if (cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                    if (first == null)
                    {
                        first = cam;
                    }
                }
                // Falling back to the first enabled untagged camera differs from Unity, where
                // Camera.main returns null when no enabled camera is tagged "MainCamera".
                return first;
            }
        }

        private float TanHalfFov()
        {
            return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
        }

        /// <summary>Perspective ray through a pixel (z ignored), starting on the near plane.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = TanHalfFov();
            Vector3 local = new Vector3((2f * pos.x / pixelWidth - 1f) * tan * aspect, (2f * pos.y / pixelHeight - 1f) * tan, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), (rot * local).normalized);
        }

        /// <summary>Pixel position of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformDirection(position - transform.position);
            float tan = TanHalfFov();
            float x = (local.x / (local.z * tan * aspect) + 1f) * 0.5f * pixelWidth;
            float y = (local.y / (local.z * tan) + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, local.z);
        }
    }

    public class Renderer : Component
    {
        private Material _material;
        private MaterialPropertyBlock _block;

        /// <summary>The renderer's own material: the shared one is copied on first access, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (_material == null || _material.owner != this)
                {
                    _material = _material != null ? new Material(_material) : new Material();
                    _material.owner = this;
                }
                return _material;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (_block != null)
            {
                dest.CopyFrom(_block);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block = null;
            if (properties != null)
            {
                _block = new MaterialPropertyBlock();
                _block.CopyFrom(properties);
            }
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
        internal Renderer owner;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public void SetTextureOffset(string name, Vector2 value) { _offsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 offset;
            return _offsets.TryGetValue(name, out offset) ? offset : Vector2.zero;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Clear() { _values.Clear(); }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { return Read<Color>(_values, name); }
        public void SetFloat(string name, float value) { _values[name] = value; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (KeyValuePair<string, object> pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        internal static T Read<T>(Dictionary<string, object> values, string name)
        {
            object value;
            return values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> _globals = new Dictionary<int, object>();

        private Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(int nameID, float value) { _globals[nameID] = value; }
        public static float GetGlobalFloat(int nameID) { return ReadGlobal<float>(nameID); }
        public static float GetGlobalFloat(string name) { return GetGlobalFloat(PropertyToID(name)); }
        public static void SetGlobalVector(int nameID, Vector4 value) { _globals[nameID] = value; }
        public static Vector4 GetGlobalVector(int nameID) { return ReadGlobal<Vector4>(nameID); }
        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }

        /// <summary>Forgets every global value (for EngineHost.Reset); property ids stay as they are.</summary>
        internal static void ClearGlobals()
        {
            _globals.Clear();
        }

        private static T ReadGlobal<T>(int nameID)
        {
            object value;
            return _globals.TryGetValue(nameID, out value) && value is T ? (T)value : default(T);
        }
    }

    public sealed class Graphics
    {
        /// <summary>Copies the pixels of a Texture2D, RenderTexture or camera source (nearest pixel when sizes differ); other sources draw nothing.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            Color[] from = source is Texture2D ? ((Texture2D)source).pixels : source is RenderTexture ? ((RenderTexture)source).pixels
                : source is WebCamTexture ? ((WebCamTexture)source).GetPixels() : null;
            // A null dest makes the call do nothing here, whereas Unity's Graphics.Blit with a
            // null destination draws to the screen.
            if (from == null || dest == null || source.width <= 0 || source.height <= 0)
            {
                return;
            }
            if (dest.pixels == null)
            {
                dest.Create();
            }
            for (int y = 0; y < dest.height; y++)
            {
                int sy = y * source.height / dest.height;
                for (int x = 0; x < dest.width; x++)
                {
                    dest.pixels[y * dest.width + x] = from[sy * source.width + x * source.width / dest.width];
                }
            }
        }
    }
}
