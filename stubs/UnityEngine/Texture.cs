// Stand-in for the Unity engine (not the engine itself): textures with their pixels kept in
// memory, bottom row first as in Unity; LoadImage decodes PNG or JPEG with StbImageSharp, and
// EncodeToPNG writes with StbImageWriteSharp. WebCamTexture is a device stand-in: its frames are
// the image file named by WEBCAM_IMAGE when set, else a blank frame.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        int w, h;
        public TextureFormat format { get; private set; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
        }
        void Allocate(int width, int height)
        {
            w = width; h = height;
            // a new texture's content is undefined in Unity; here it is opaque white
            pixels = Enumerable.Repeat(new Color(1, 1, 1, 1), width * height).ToArray();
        }

        bool EightBit => format != TextureFormat.RGBAFloat && format != TextureFormat.RGBAHalf && format != TextureFormat.RFloat && format != TextureFormat.RHalf && format != TextureFormat.RGFloat && format != TextureFormat.RGHalf;
        Color Store(Color c)
        {
            if (EightBit) c = (Color32)c;
            if (format == TextureFormat.RGB24 || format == TextureFormat.RGB565) c.a = 1f;
            if (format == TextureFormat.Alpha8) c = new Color(1, 1, 1, c.a);
            return c;
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = Store(c); }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// The mip level is ignored here and the full-size pixels come back. Unity returns the
        /// smaller array of the given mip level for a texture with mipmaps.
        /// </summary>
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * w + x + i];
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length < pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array passed in");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Store(colors[i]);
        }
        /// <summary>
        /// The mip level is ignored, so the full-size array is written. Unity fills only the given
        /// mip level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) => SetPixels(colors.Select(c => (Color)c).ToArray());
        /// <summary>
        /// Apply does nothing here, since these pixels are the only copy. Unity uploads them to the
        /// GPU on Apply, and with makeNoLongerReadable true it drops the readable CPU copy.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { Allocate(width, height); return true; }

        /// <summary>Decodes a PNG or JPEG into this texture, which takes the image's size (RGBA32).</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                format = TextureFormat.RGBA32;
                w = img.Width; h = img.Height;
                pixels = new Color[w * h];
                // the file's rows run top to bottom; Unity's run bottom to top
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        int s = ((h - 1 - y) * w + x) * 4;
                        pixels[y * w + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// markNonReadable is ignored here, so the pixels stay readable. In Unity, passing true
        /// leaves the texture unreadable by GetPixels after loading.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);

        byte[] TopDownRgba()
        {
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x]; int d = ((h - 1 - y) * w + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
    }

    /// <summary>The camera: a device stand-in whose frames come from the file WEBCAM_IMAGE names.</summary>
    public class WebCamTexture : Texture
    {
        Texture2D frame;
        public WebCamTexture() { }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; }
        public string deviceName { get; set; } = "Camera";
        public bool isPlaying { get; private set; }
        public override int width { get { return Frame.width; } set { } }
        public override int height { get { return Frame.height; } set { } }
        Texture2D Frame
        {
            get
            {
                if (frame != null) return frame;
                string file = Environment.GetEnvironmentVariable("WEBCAM_IMAGE");
                frame = new Texture2D(640, 480);
                if (!string.IsNullOrEmpty(file) && File.Exists(file)) frame.LoadImage(File.ReadAllBytes(file));
                return frame;
            }
        }
        public void Play() { isPlaying = true; frame = null; }
        public void Stop() { isPlaying = false; }
        public Color GetPixel(int x, int y) => Frame.GetPixel(x, y);
        public Color[] GetPixels() => Frame.GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) => Frame.GetPixels(x, y, blockWidth, blockHeight);
        public Color32[] GetPixels32() => Frame.GetPixels32();
    }
}
