// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): plain C# replacement, pixels kept in memory, no GPU.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        /// <summary>Row by row from the bottom left, width * height colours.</summary>
        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>Uploads to the GPU in Unity; nothing to do here.</summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool generateMips { get; set; }
        public int antiAliasing { get; set; } = 1;

        public bool Create()
        {
            if (pixels == null)
            {
                pixels = new Color[width * height];
            }
            return true;
        }

        public void Release() { pixels = null; }

        public void DiscardContents()
        {
            if (pixels != null)
            {
                Array.Clear(pixels, 0, pixels.Length);
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }
}
