// Stand-in for the engine's textures and sprites (UnityEngine): Texture, Texture2D and Sprite keep their size and pixels and draw nothing.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        private byte[] m_Data;

        public Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            // Any non-empty data counts as success here; the bytes are kept without decoding, and
            // width, height and pixels stay as they were, while the engine decodes the image and
            // resizes the texture.
            m_Data = (byte[])data.Clone();
            return true;
        }

        public byte[] EncodeToPNG()
        {
            // Gives back the loaded bytes, or an empty array, instead of encoding the pixels as
            // the engine does.
            return m_Data != null ? (byte[])m_Data.Clone() : new byte[0];
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            // Any array length is accepted here; the engine needs one colour per pixel.
            m_Pixels = (Color[])colors.Clone();
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
            rect = new Rect(0f, 0f, 100f, 100f);
            pivot = new Vector2(50f, 50f);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "Sprite";
            return s;
        }
    }
}
