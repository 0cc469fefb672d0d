// Stand-in for the Unity engine's media assets: textures, sprites, image conversion, screen capture, audio clips and sources, materials and cameras.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for textures, sprites, audio and related assets without a GPU or sound device.
    /// Textures keep their pixels in memory with the bottom row first; a new texture starts blank,
    /// and a texture without alpha stores alpha 255 on every write. The encoder writes a real PNG
    /// from these pixels, emitting rows top first as zlib-compressed scanlines in CRC-checked
    /// chunks. The loader reads only the image size from PNG or JPEG headers. An AudioSource
    /// derives its position from Time.time, a start time and an offset, and MainPlaying turns a
    /// finished non-looping play off the first time it is queried after the clip's length has
    /// passed.
    /// </summary>
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Keeps its pixels in memory, row 0 at the bottom as the engine does; nothing is drawn.
    public class Texture2D : Texture
    {
        private Color32[] pixels;
        private int pixelWidth;
        private int pixelHeight;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and no mip levels exist, whereas Unity allocates a mip chain when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        public override int width
        {
            get { return pixelWidth; }
            set { throw new InvalidOperationException("Texture2D width is read-only; use Reinitialize."); }
        }

        public override int height
        {
            get { return pixelHeight; }
            set { throw new InvalidOperationException("Texture2D height is read-only; use Reinitialize."); }
        }

        internal bool HasAlpha
        {
            get { return format != TextureFormat.RGB24; }
        }

        private void Allocate(int w, int h)
        {
            if (w < 0 || h < 0)
            {
                throw new ArgumentException("Failed to create texture because of invalid parameters.");
            }
            pixelWidth = w;
            pixelHeight = h;
            pixels = new Color32[w * h];
            Color32 blank = new Color32(0, 0, 0, HasAlpha ? (byte)0 : (byte)255);
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = blank;
            }
        }

        private Color32 Stored(Color32 c)
        {
            if (!HasAlpha)
            {
                c.a = 255;
            }
            return c;
        }

        public bool Reinitialize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// This does nothing here, whereas Unity uploads the changed pixels to the GPU; the pixel
        /// array is already the only copy.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// A coordinate outside the texture is ignored here, whereas Unity clamps or repeats it
        /// according to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < pixelWidth && y < pixelHeight)
            {
                pixels[y * pixelWidth + x] = Stored(color);
            }
        }

        // Pixels of the block that lie outside the texture come back clear.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    int sx = x + col;
                    int sy = y + row;
                    if (sx >= 0 && sy >= 0 && sx < pixelWidth && sy < pixelHeight)
                    {
                        block[row * blockWidth + col] = pixels[sy * pixelWidth + sx];
                    }
                }
            }
            return block;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, pixelWidth, pixelHeight, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    SetPixel(x + col, y + row, colors[row * blockWidth + col]);
                }
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Stored(colors[i]);
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here; the sprite only records its texture, whereas
        /// Unity's sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        /// <summary>A real PNG of the pixels: 8-bit RGBA, or RGB for a texture without alpha; top row first.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width;
            int h = tex.height;
            bool alpha = tex.HasAlpha;
            int channels = alpha ? 4 : 3;
            Color32[] pixels = tex.GetPixels32();

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)w);
            WriteBigEndian(header, 4, (uint)h);
            header[8] = 8;
            header[9] = alpha ? (byte)6 : (byte)2;

            byte[] raw = new byte[h * (1 + w * channels)];
            int pos = 0;
            for (int row = h - 1; row >= 0; row--)
            {
                raw[pos++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[row * w + x];
                    raw[pos++] = c.r;
                    raw[pos++] = c.g;
                    raw[pos++] = c.b;
                    if (alpha)
                    {
                        raw[pos++] = c.a;
                    }
                }
            }
            byte[] compressed;
            using (MemoryStream packed = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                compressed = packed.ToArray();
            }

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(PngSignature, 0, PngSignature.Length);
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>No JPEG encoder is available here, so this writes the same PNG bytes as EncodeToPNG.</summary>
        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            return EncodeToPNG(tex);
        }

        /// <summary>Reads the size of a PNG (IHDR) or JPEG (SOF0/SOF2) and resizes the texture to it; the
        /// pixels are left blank. False for other data.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            int w;
            int h;
            if (!ReadPngSize(data, out w, out h) && !ReadJpegSize(data, out w, out h))
            {
                return false;
            }
            // markNonReadable is ignored here, whereas in Unity true makes the texture's pixels
            // unreadable after loading.
            tex.Reinitialize(w, h);
            return true;
        }

        private static bool ReadPngSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature))
            {
                return false;
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            w = (int)ReadBigEndian(data, 16, 4);
            h = (int)ReadBigEndian(data, 20, 4);
            return w > 0 && h > 0;
        }

        private static bool ReadJpegSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 4 <= data.Length)
            {
                if (data[pos] != 0xFF)
                {
                    return false;
                }
                byte marker = data[pos + 1];
                if (marker == 0xFF)
                {
                    pos++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    pos += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false;
                }
                int length = (int)ReadBigEndian(data, pos + 2, 2);
                if (marker == 0xC0 || marker == 0xC2)
                {
                    if (pos + 9 > data.Length)
                    {
                        return false;
                    }
                    h = (int)ReadBigEndian(data, pos + 5, 2);
                    w = (int)ReadBigEndian(data, pos + 7, 2);
                    return w > 0 && h > 0;
                }
                pos += 2 + length;
            }
            return false;
        }

        private static uint ReadBigEndian(byte[] data, int offset, int count)
        {
            uint value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        private static void WriteBigEndian(byte[] target, int offset, uint value)
        {
            target[offset] = (byte)(value >> 24);
            target[offset + 1] = (byte)(value >> 16);
            target[offset + 2] = (byte)(value >> 8);
            target[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream output, string type, byte[] body)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)body.Length);
            output.Write(length, 0, 4);
            byte[] typeAndBody = new byte[4 + body.Length];
            for (int i = 0; i < 4; i++)
            {
                typeAndBody[i] = (byte)type[i];
            }
            Array.Copy(body, 0, typeAndBody, 4, body.Length);
            output.Write(typeAndBody, 0, typeAndBody.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typeAndBody));
            output.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] bytes)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered: a blank texture of the screen's size.</summary>
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
        }
    }

    public sealed class AudioClip : Object
    {
        private float[] data;

        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create: lengthSamples, channels and frequency must be positive.");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        /// <summary>Copies interleaved samples into the clip from the given sample offset; what does not fit is dropped.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || offsetSamples < 0 || offsetSamples >= samples)
            {
                return false;
            }
            int start = offsetSamples * channels;
            int count = Math.Min(data.Length, this.data.Length - start);
            Array.Copy(data, 0, this.data, start, count);
            return true;
        }
    }

    // No sound device: a source plays for the clip's length of game time and keeps its position.
    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;
        private bool playing;
        private float playStartedAt;
        private float playStartOffset;
        private float pausedTime;
        private float oneShotEndsAt = float.NegativeInfinity;
        private AudioClip oneShotClip;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return MainPlaying() || Time.time < oneShotEndsAt; }
        }

        public float time
        {
            get
            {
                if (!MainPlaying())
                {
                    return pausedTime;
                }
                float at = playStartOffset + (Time.time - playStartedAt);
                float length = clip.length;
                return loop && length > 0f ? at % length : Math.Min(at, length);
            }
            set
            {
                float length = clip != null ? clip.length : 0f;
                float at = Math.Clamp(value, 0f, length);
                if (MainPlaying())
                {
                    playStartOffset = at;
                    playStartedAt = Time.time;
                }
                else
                {
                    pausedTime = at;
                }
            }
        }

        /// <summary>The clip the host console shows: the one-shot clip while only it plays, else the clip.</summary>
        internal AudioClip shownClip
        {
            get { return !MainPlaying() && Time.time < oneShotEndsAt ? oneShotClip : clip; }
        }

        private bool MainPlaying()
        {
            if (!playing)
            {
                return false;
            }
            if (clip == null)
            {
                playing = false;
                pausedTime = 0f;
                return false;
            }
            if (!loop && playStartOffset + (Time.time - playStartedAt) >= clip.length)
            {
                playing = false;
                pausedTime = 0f;
                return false;
            }
            return true;
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            float from = MainPlaying() ? 0f : pausedTime;
            playing = true;
            playStartOffset = from;
            playStartedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            pausedTime = 0f;
            oneShotEndsAt = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored here, since nothing is heard; in Unity it scales the one-shot's
        /// loudness.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            oneShotEndsAt = Math.Max(oneShotEndsAt, Time.time + clip.length);
            oneShotClip = clip;
        }
    }

    public class Material : Object
    {
    }

    public class Camera : Behaviour
    {
    }
}
