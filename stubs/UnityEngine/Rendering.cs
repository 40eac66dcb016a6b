// Stand-in for Unity's rendering classes (the engine does not run here): renderers, materials,
// shaders, cameras, textures, sprites, TextMesh, fonts and GUIStyle. They hold the values the
// code reads back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Tex2D = 2,
        Cube = 4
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
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader shader = Shader.Find("Standard");

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
        }

        internal override Object CloneAsset() => new Material(this);

        // An unset colour is white for "_Color" (the usual default), else clear black.
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetColor(string name, Color value) => colors[name] = value;

        // Floats and textures are taken and not kept: nothing reads them back.
        public void SetFloat(string name, float value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        [NonSerialized] bool instanced;

        // The renderer's own copy of its material, made on first use as Unity does.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    m_material = m_material == null ? new Material { name = "Default-Material (Instance)" }
                        : new Material(m_material) { name = m_material.name + " (Instance)" };
                    instanced = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                instanced = true;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        // A pinhole projection through the camera's transform: x, y in pixels, z the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
            return new Vector3(Screen.width / 2f + p.x * f / z, Screen.height / 2f + p.y * f / z, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * position.z / f, (position.y - Screen.height / 2f) * position.z / f, position.z));
        }

        public bool RenderToCubemap(RenderTexture cubemap, int faceMask) => true;
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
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

        // Takes the size from a PNG header; the pixels are not kept.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Cubemap : Texture
    {
        public Cubemap()
        {
            dimension = Rendering.TextureDimension.Cube;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTextureFormat format = RenderTextureFormat.Default;
        public bool isPowerOfTwo { get; set; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { name = texture != null ? texture.name : "" };
    }

    public class Font : Object
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    [Serializable]
    public class GUIStyle
    {
    }
}
