// Stand-in for UnityEngine rendering: cameras, renderers, materials, textures, meshes, lights, particles. Keeps values, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns whatever FindObjectOfType gives for Camera, without the MainCamera tag check by
        /// which Unity's Camera.main picks its camera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        public float fieldOfView = 60f, depth, orthographicSize = 5f;
        public bool orthographic;
        public int eventMask = -1;
        public RenderTexture targetTexture;
        public void Render() { }
        /// <summary>
        /// Copies only these five fields, whereas Unity's CopyFrom copies all the other camera's
        /// settings and also moves this camera's transform to match it.
        /// </summary>
        public void CopyFrom(Camera other) { fieldOfView = other.fieldOfView; depth = other.depth; orthographicSize = other.orthographicSize; orthographic = other.orthographic; targetTexture = other.targetTexture; }
        // Pixel (x, y) at distance z in front of the camera, through the camera's own transform.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = Screen.width / (float)Screen.height;
            return transform.position + transform.rotation * new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool instanced;
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
        // As in Unity, the first read gives this renderer its own copies (a blank one when it has none).
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterials = sharedMaterials.Length == 0 ? new[] { new Material((Shader)null) }
                        : System.Array.ConvertAll(sharedMaterials, m => m ? new Material(m) { name = m.name + " (Instance)" } : m);
                    instanced = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
        }
        public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader with the asked name, unlike Unity's Shader.Find, which returns
        /// null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalInt(string name, int value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST", Vector2.zero); } set { props["_MainTex_ST"] = value; } }
        T Get<T>(string name, T fallback) => props.TryGetValue(name, out object v) ? (T)v : fallback;
        /// <summary>
        /// True only for properties set on this material, whereas Unity's HasProperty asks whether
        /// the shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) => Get<Texture>(name, null);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Always an empty array here, unlike Unity, which returns the texture encoded as JPG
        /// bytes.
        /// </summary>
        public byte[] EncodeToJPG() => new byte[0];
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTextureFormat format;
        public int depth;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public bool Create() => true;
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty body: nothing is copied into dest, whereas Unity draws source through the material
        /// into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Flare : Object { }

    public class Light : Behaviour
    {
        public Flare flare;
    }

    public class LensFlare : Behaviour { }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public Font font;
        public int fontSize;
    }

    public class Font : Object { }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rate { get { return new MinMaxCurve(system.emissionRate); } set { system.emissionRate = value.constant; } }
        }
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public EmissionModule emission => new EmissionModule { system = this };
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
        public void Emit(int count) { }
    }
}
