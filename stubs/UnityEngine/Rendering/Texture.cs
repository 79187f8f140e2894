// Stand-in for Unity's textures and sprites (UnityEngine.CoreModule): sizes and formats kept; a Texture2D holds real pixels, nothing is rendered into them.
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>
        /// Always writes opaque black, ignores source.x and source.y, and silently skips pixels
        /// past the texture; Unity copies from the active render target instead.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var black = new Color32(0, 0, 0, 255);
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = black;
                }
            }
        }

        public void Apply()
        {
        }
    }

    public struct RenderTextureDescriptor
    {
        public RenderTextureDescriptor(int width, int height)
        {
            this.width = width;
            this.height = height;
            graphicsFormat = GraphicsFormat.R8G8B8A8_UNorm;
        }

        public int width { get; set; }
        public int height { get; set; }
        public GraphicsFormat graphicsFormat { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(new RenderTextureDescriptor(width, height))
        {
        }

        public RenderTexture(RenderTextureDescriptor desc)
        {
            width = desc.width;
            height = desc.height;
        }

        static RenderTexture()
        {
            EngineLoop.OnReset += () => active = null;
        }

        public static RenderTexture active { get; set; }

        public bool Create() => true;

        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        R8G8B8A8_UNorm = 8
    }
}
