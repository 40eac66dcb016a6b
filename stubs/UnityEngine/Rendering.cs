// Stand-in for Unity's rendering classes (the engine does not run here): renderers, materials,
// shaders, cameras, textures, sprites, lights, particles, TextMesh, fonts and IMGUI types. They
// hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Unknown = -1,
        None = 0,
        Any = 1,
        Tex2D = 2,
        Tex3D = 3,
        Cube = 4,
        Tex2DArray = 5,
        CubeArray = 6
    }

    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        // Any name is found: a shader object of that name.
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out Shader s))
                    shaders[name] = s = new Shader { name = name };
                return s;
            }
        }

        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader;
        public int renderQueue = 2000;

        public Material()
        {
            shader = Shader.Find("Standard");
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.colors = new Dictionary<string, Color>(colors);
            copy.floats = new Dictionary<string, float>(floats);
            copy.textures = new Dictionary<string, Texture>(textures);
            return copy;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name) => colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);

        // An unset colour is white for "_Color" (the usual default), else clear black.
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetInt(string name, int value) => floats[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public void EnableKeyword(string keyword)
        {
        }
        public void DisableKeyword(string keyword)
        {
        }
    }

    public class Renderer : Component
    {
        bool m_enabled = true;
        Material[] m_sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public bool isVisible => m_enabled && gameObject.activeInHierarchy;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { m_sharedMaterials = new[] { value }; instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = (Material[])value.Clone(); instanced = false; }
        }

        // The renderer's own copy of its materials, made on first use as Unity does.
        public Material material
        {
            get { return materials[0]; }
            set { m_sharedMaterials = new[] { value }; instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    if (m_sharedMaterials.Length == 0)
                        m_sharedMaterials = new[] { new Material { name = "Default-Material" } };
                    for (int i = 0; i < m_sharedMaterials.Length; i++)
                        if (m_sharedMaterials[i] != null)
                            m_sharedMaterials[i] = new Material(m_sharedMaterials[i]) { name = m_sharedMaterials[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])m_sharedMaterials.Clone();
            }
            set { m_sharedMaterials = (Material[])value.Clone(); instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        public Mesh sharedMesh;
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public float depth;
        public bool orthographic;
        public float orthographicSize = 5;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled)
                        continue;
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                    if (first == null)
                        first = c;
                }
                return first;
            }
        }

        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera)).ConvertAll(o => (Camera)o).FindAll(c => c.enabled).ToArray();

        // A pinhole projection through the camera's transform: x, y in pixels, z the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            if (orthographic)
                return new Vector3(Screen.width / 2f + p.x / orthographicSize * Screen.height / 2f, Screen.height / 2f + p.y / orthographicSize * Screen.height / 2f, p.z);
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float z = Mathf.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(Screen.width / 2f + p.x * f / z, Screen.height / 2f + p.y * f / z, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            if (orthographic)
                return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * orthographicSize * 2 / Screen.height,
                    (position.y - Screen.height / 2f) * orthographicSize * 2 / Screen.height, position.z));
            float f = Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * position.z / f, (position.y - Screen.height / 2f) * position.z / f, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        public bool RenderToCubemap(Cubemap cubemap) => true;
        public bool RenderToCubemap(Cubemap cubemap, int faceMask) => true;
        public bool RenderToCubemap(RenderTexture cubemap) => true;
        public bool RenderToCubemap(RenderTexture cubemap, int faceMask) => true;

        public void Render()
        {
        }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1;
        public float range = 10;
        public float spotAngle = 30;
        public LightShadows shadows;
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isPaused { get; private set; }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            playing = true;
            isPaused = false;
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            playing = false;
            isPaused = false;
        }

        public void Pause()
        {
            playing = false;
            isPaused = true;
        }

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
        public Rendering.TextureDimension dimension { get; set; } = Rendering.TextureDimension.Tex2D;
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };

        public void SetPixel(int x, int y, Color color)
        {
        }

        public Color GetPixel(int x, int y) => Color.white;

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }

        // Takes the size from a PNG header; the pixels are not kept.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        public byte[] EncodeToPNG() => new byte[0];
    }

    public class Cubemap : Texture
    {
        public Cubemap()
        {
            dimension = Rendering.TextureDimension.Cube;
        }

        public Cubemap(int width, TextureFormat format, bool mipChain) : this()
        {
            this.width = height = width;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.Default;
        public bool isPowerOfTwo { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool IsCreated() => created;

        bool created;

        public bool Create() => created = true;

        public void Release() => created = false;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;

        public Sprite()
        {
            texture = new Texture2D(1, 1);
            rect = new Rect(0, 0, 1, 1);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public int fontSize;
        public Material material;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float characterSize = 1;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
    }

    // Immediate-mode GUI: nothing is drawn.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text) => false;

        public static bool Button(Rect position, string text, GUIStyle style) => false;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
