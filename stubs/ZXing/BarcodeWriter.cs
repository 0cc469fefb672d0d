// Stand-in for the engine-specific barcode writer of the barcode library, which gives pixel colours for a texture.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    /// <summary>Writes a barcode as width*height colours, row 0 at the bottom as a texture keeps them.</summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    /// <summary>Black for set modules, white for the rest.</summary>
    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        private static readonly Color32 Black = new Color32(0, 0, 0, 255);
        private static readonly Color32 White = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[row + x] = matrix[x, y] ? Black : White;
                }
            }
            return pixels;
        }
    }
}
