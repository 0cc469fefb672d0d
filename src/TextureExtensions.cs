using UnityEngine;

namespace TextureExtensionsSpace
{
    /// <summary>
    /// Helpers for textures that are about to be encoded or scaled: readable copies, resizing and
    /// aspect-ratio sums.
    /// </summary>
    public static class TextureExtensions
    {
        /// <summary>
        /// A readable, uncompressed RGBA copy of the texture with the same size and pixels.
        /// </summary>
        public static Texture2D DeCompress(Texture2D source)
        {
            Texture2D readable = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
            readable.SetPixels32(source.GetPixels32());
            readable.Apply();
            return readable;
        }

        /// <summary>
        /// The height that keeps the aspect ratio of width x height at the new width: 1000 x 500 at
        /// width 200 gives 100. A zero width gives 0.
        /// </summary>
        public static int GetHeightByWidth(int width, int height, int newWidth)
        {
            if (width == 0)
            {
                return 0;
            }
            return (int)((long)height * newWidth / width);
        }

        /// <summary>
        /// A new texture of the given size, each pixel taken from the source pixel nearest to its
        /// centre. The source is left as it is.
        /// </summary>
        public static Texture2D ResizeTo(Texture2D source, int width, int height)
        {
            Texture2D result = new Texture2D(width, height, source.format, false);
            int sourceWidth = source.width;
            int sourceHeight = source.height;
            if (width == 0 || height == 0 || sourceWidth == 0 || sourceHeight == 0)
            {
                return result;
            }

            Color32[] from = source.GetPixels32();
            Color32[] to = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int sourceY = (int)((2L * y + 1) * sourceHeight / (2L * height));
                for (int x = 0; x < width; x++)
                {
                    int sourceX = (int)((2L * x + 1) * sourceWidth / (2L * width));
                    to[y * width + x] = from[sourceY * sourceWidth + sourceX];
                }
            }
            result.SetPixels32(to);
            result.Apply();
            return result;
        }
    }
}
