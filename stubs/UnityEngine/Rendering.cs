// Stand-in for UnityEngine's rendering side, plain: cameras project and cast rays but draw nothing
// except their background colour into a target texture; every Renderer is a unit cube under its
// transform; textures hold pixels (decoded and encoded through StbImageSharp/StbImageWriteSharp);
// Gizmos keeps what was drawn in a list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;

        public static Camera main =>
            Engine.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public int pixelWidth => targetTexture ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture ? targetTexture.height : Screen.height;
        float aspect => (float)pixelWidth / pixelHeight;
        float halfHeight => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>The view-space offset at screen point p, at depth 1 (or in world units when orthographic).</summary>
        Vector3 ViewOffset(Vector3 p) => new Vector3(
            (p.x / pixelWidth * 2 - 1) * halfHeight * aspect, (p.y / pixelHeight * 2 - 1) * halfHeight, 0);

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ViewOffset(p);
            if (orthographic) return new Ray(transform.position + transform.rotation * o, transform.forward);
            return new Ray(transform.position, transform.rotation * new Vector3(o.x, o.y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float d = orthographic ? 1 : v.z;
            return new Vector3((v.x / d / (halfHeight * aspect) + 1) / 2 * pixelWidth, (v.y / d / halfHeight + 1) / 2 * pixelHeight, v.z);
        }

        public void Render()
        {
            if (!targetTexture) return;
            for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
        }
    }

    public class Renderer : Behaviour
    {
        [SerializeField] Material m_Material = new Material();
        bool instanced;

        public Material sharedMaterial { get => m_Material; set { m_Material = value; instanced = false; } }
        /// <summary>As in Unity, the first use makes this renderer's own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!instanced && m_Material) { m_Material = new Material(m_Material); instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Color color = Color.white;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            color = source.color;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal Color[] pixels = new Color[0];
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
    }

    /// <summary>Pixels run from the bottom row up, as in Unity.</summary>
    public class Texture2D : Texture
    {
        readonly bool alpha = true;

        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// mipChain is ignored here; in Unity it decides whether mipmap levels are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { alpha = format != TextureFormat.RGB24; }

        /// <summary>
        /// Apply does nothing here, because the pixels array is already what later reads see; in
        /// Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            // A null RenderTexture.active is not checked here; Unity reads from the screen in that
            // case.
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    Color c = rt.pixels[((int)source.y + y) * rt.width + (int)source.x + x];
                    // A format without alpha keeps every pixel opaque.
                    if (!alpha) c.a = 1;
                    pixels[(destY + y) * width + destX + x] = c;
                }
        }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            return true;
        }

        byte[] Bytes()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = (byte)(Mathf.Clamp01(c.r) * 255); data[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255);
                    data[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255); data[i + 3] = (byte)(Mathf.Clamp01(c.a) * 255);
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var stream = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            return stream.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        /// <summary>
        /// The depth argument is ignored, since nothing is drawn; in Unity it sets the bits of the
        /// depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { Resize(width, height); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored and only the texture is kept; Unity uses rect for the
        /// sprite's area of the texture and pivot for its origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public static class Gizmos
    {
        /// <summary>Host: what was drawn this frame: a line (from, to) or a wire sphere (centre, radius in to.x).</summary>
        public static readonly List<(string shape, Color color, Vector3 from, Vector3 to)> drawn = new List<(string, Color, Vector3, Vector3)>();
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(("line", color, from, to));
        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add(("sphere", color, center, new Vector3(radius, 0, 0)));
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}
