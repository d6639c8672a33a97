// Stand-in for the Unity engine (UnityEngine): shaders, materials, textures, sprites, renderers, cameras,
// particle systems, GUI and Gizmos. Nothing is drawn; the state the scripts set and read is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader() { }

        /// <summary>
        /// Unlike Unity, which returns null for a shader name it cannot find, this stub makes and
        /// caches a Shader for any name, so the result is never null.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;

        internal override Object CopyAsset() => new Material(this) { name = name + "(Clone)" };
    }

    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;

        internal Texture() { }

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        [SerializeField] private Color[] m_Pixels;

        private Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The textureFormat and mipChain arguments are ignored here. Every texture just keeps one
        /// Color per pixel, where Unity allocates storage in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Unlike Unity, which clamps or repeats out-of-range coordinates by the wrap mode, this
        /// stub indexes the array directly. An x past the width spills into the next row, and a
        /// point outside the whole texture throws.
        /// </summary>
        public void SetPixel(int x, int y, Color color) => m_Pixels[y * width + x] = color;

        // Nothing is rendered here, so the frame buffer read is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    m_Pixels[(destY + y) * width + destX + x] = Color.black;
                }
            }
        }

        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;

        private Sprite() { }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;

        /// <summary>
        /// The pivot argument is ignored and not stored, unlike in Unity's Sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Texture = texture, m_Rect = rect };
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;
        private readonly HashSet<Material> instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => SetFirst(value);
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }

        // The first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                m_Materials[0] = Own(m_Materials[0]);
                return m_Materials[0];
            }
            set => SetFirst(value);
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    m_Materials[i] = Own(m_Materials[i]);
                }
                return (Material[])m_Materials.Clone();
            }
            set => m_Materials = (Material[])value.Clone();
        }

        private Material Own(Material m)
        {
            if (m == null || instances.Contains(m))
            {
                return m;
            }
            var copy = new Material(m) { name = m.name + " (Instance)" };
            instances.Add(copy);
            return copy;
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;

        public static Camera main => Engine.AllComponents.OfType<Camera>().FirstOrDefault(c => !c.engineDestroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        // Screen pixels to the world at distance z in front of the camera (a plain perspective projection).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((2f * position.x / Screen.width - 1f) * halfWidth, (2f * position.y / Screen.height - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Unlike Unity, which draws the sphere in the editor view and logs nothing, this stub
        /// writes a Debug.Log line with the centre and radius.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) => Debug.Log("Gizmos.DrawWireSphere " + center + " " + radius);
    }

    public sealed class RenderSettings : Object
    {
        public static Material skybox { get; set; }
    }
}
