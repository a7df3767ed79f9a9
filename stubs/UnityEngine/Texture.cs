// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D): textures that keep their pixels in memory,
// with PNG encoding and decoding and atlas packing done for real. Nothing is drawn. The engine itself is not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        /// <summary>Pixels row by row, the bottom row first, as the engine counts them.</summary>
        private Color[] m_Pixels;

        public TextureFormat format { get; private set; }

        /// <summary>A blank 8 by 8 texture: what stands for a texture that was art (Resources gives these).</summary>
        public Texture2D() : this(8, 8) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        /// <summary>
        /// The mipmap argument is ignored in this stub, so only the full-size pixels exist. In the
        /// engine, passing true gives the texture a chain of smaller mip levels as well.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            m_Pixels = new Color[width * height];
            // A new texture is not blank in the engine but undefined; a plain opaque white stands for it.
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
        }

        public override int width { get { return m_Width; } set { throw new InvalidOperationException("Can't set the width of a Texture2D: use Resize"); } }
        public override int height { get { return m_Height; } set { throw new InvalidOperationException("Can't set the height of a Texture2D: use Resize"); } }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(m_Pixels, (y + row) * m_Width + x, result, row * blockWidth, blockWidth);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        /// <summary>Writes a block; a block that runs past the texture's edge throws, as in the engine.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(colors, row * blockWidth, m_Pixels, (y + row) * m_Width + x, blockWidth);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = colors[i];
        }

        /// <summary>Sends the pixels to the graphics card in the engine; here the pixels are already where they are read.</summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Here makeNoLongerReadable is ignored, so GetPixels keeps working afterwards. In the
        /// engine, passing true releases the in-memory copy of the pixels, and reading them after
        /// that fails.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>
        /// In this stub, every pixel after Resize is a zeroed Color, which is transparent black. In
        /// the engine the contents after Resize are undefined, so callers should write the pixels
        /// again before reading them.
        /// </summary>
        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
            return true;
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + w + " > " + m_Width + " or " + y + " + " + h + " > " + m_Height + ")");
        }

        // ---- PNG ----

        /// <summary>The texture as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new byte[(m_Width * 4 + 1) * m_Height];
            int p = 0;
            for (int row = m_Height - 1; row >= 0; row--) // PNG stores the top row first
            {
                raw[p++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[row * m_Width + x];
                    raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b; raw[p++] = c.a;
                }
            }
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, m_Width); WriteBE(ihdr, 4, m_Height);
            ihdr[8] = 8; ihdr[9] = 6; // 8 bits, RGBA
            WriteChunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            WriteChunk(ms, "IDAT", z.ToArray());
            WriteChunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        /// <summary>Replaces the texture with a PNG image (the size follows the image). False, and the texture
        /// unchanged, when the data is no PNG that this reads (8-bit grey, RGB, palette, grey+alpha, RGBA, not interlaced).</summary>
        public bool LoadImage(byte[] data)
        {
            Color[] pixels; int w, h;
            // This stub reads only PNG. JPG data, which the engine's LoadImage also decodes,
            // returns false here and leaves the texture unchanged.
            if (!DecodePNG(data, out pixels, out w, out h)) return false;
            m_Width = w; m_Height = h; m_Pixels = pixels;
            return true;
        }

        /// <summary>The engine's mark of an image that could not be read: 8 by 8, red.</summary>
        internal void MarkFailedLoad()
        {
            m_Width = m_Height = 8;
            m_Pixels = new Color[64];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.red;
        }

        private static bool DecodePNG(byte[] data, out Color[] pixels, out int w, out int h)
        {
            pixels = null; w = h = 0;
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int len = ReadBE(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (len < 0 || start + len > data.Length) return false;
                if (type == "IHDR") { w = ReadBE(data, start); h = ReadBE(data, start + 4); depth = data[start + 8]; colorType = data[start + 9]; interlace = data[start + 12]; }
                else if (type == "PLTE") { palette = new byte[len]; Array.Copy(data, start, palette, 0, len); }
                else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, start, trns, 0, len); }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            if (w <= 0 || h <= 0 || depth != 8 || interlace != 0) return false;
            int channels;
            switch (colorType) { case 0: channels = 1; break; case 2: channels = 3; break; case 3: channels = 1; break; case 4: channels = 2; break; case 6: channels = 4; break; default: return false; }
            if (colorType == 3 && palette == null) return false;
            int stride = w * channels;
            var raw = new byte[(stride + 1) * h];
            try
            {
                idat.Position = 0;
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = zs.Read(raw, read, raw.Length - read)) > 0) read += n;
                    if (read < raw.Length) return false;
                }
            }
            catch (InvalidDataException) { return false; }
            var prev = new byte[stride];
            var cur = new byte[stride];
            pixels = new Color[w * h];
            for (int row = 0; row < h; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    switch (filter)
                    {
                        case 1: cur[i] = (byte)(cur[i] + a); break;
                        case 2: cur[i] = (byte)(cur[i] + b); break;
                        case 3: cur[i] = (byte)(cur[i] + ((a + b) >> 1)); break;
                        case 4:
                            int pp = a + b - c, pa = Math.Abs(pp - a), pb = Math.Abs(pp - b), pc = Math.Abs(pp - c);
                            cur[i] = (byte)(cur[i] + (pa <= pb && pa <= pc ? a : (pb <= pc ? b : c)));
                            break;
                    }
                }
                int target = (h - 1 - row) * w; // bottom row first
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    Color32 px;
                    switch (colorType)
                    {
                        case 0: px = new Color32(cur[o], cur[o], cur[o], 255); break;
                        case 2: px = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                        case 3:
                            int k = cur[o];
                            byte alpha = trns != null && k < trns.Length ? trns[k] : (byte)255;
                            px = 3 * k + 2 < palette.Length ? new Color32(palette[3 * k], palette[3 * k + 1], palette[3 * k + 2], alpha) : new Color32(0, 0, 0, 255);
                            break;
                        case 4: px = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                        default: px = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                    }
                    pixels[target + x] = px;
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        private static readonly uint[] s_Crc = MakeCrcTable();
        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = s_Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in body) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            WriteBE(tail, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }

        private static void WriteBE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        private static int ReadBE(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        // ---- atlas ----

        /// <summary>Packs the textures into this one, row by row with the padding between them, and gives each
        /// one's place as a rectangle in 0..1 texture coordinates. The atlas takes the smallest power-of-two size
        /// that holds them, at most maximumAtlasSize a side; when they do not fit, they are scaled down until they do.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            if (textures == null) throw new ArgumentNullException("textures");
            int n = textures.Length;
            for (float scale = 1f; ; scale *= 0.5f)
            {
                var sizes = new int[n, 2];
                for (int i = 0; i < n; i++)
                {
                    sizes[i, 0] = textures[i] == null ? 0 : Math.Max(1, (int)(textures[i].width * scale));
                    sizes[i, 1] = textures[i] == null ? 0 : Math.Max(1, (int)(textures[i].height * scale));
                }
                var places = new int[n, 2];
                int x = 0, y = 0, rowH = 0, usedW = 0, usedH = 0;
                bool fits = true;
                for (int i = 0; i < n && fits; i++)
                {
                    int tw = sizes[i, 0], th = sizes[i, 1];
                    if (tw == 0) continue;
                    if (x > 0 && x + tw > maximumAtlasSize) { x = 0; y += rowH + padding; rowH = 0; }
                    if (x + tw > maximumAtlasSize || y + th > maximumAtlasSize) fits = false;
                    places[i, 0] = x; places[i, 1] = y;
                    x += tw + padding;
                    rowH = Math.Max(rowH, th);
                    usedW = Math.Max(usedW, x - padding);
                    usedH = Math.Max(usedH, y + th);
                }
                if (!fits && scale > 1f / 4096f) continue;
                int aw = NextPowerOfTwo(Math.Max(1, usedW)), ah = NextPowerOfTwo(Math.Max(1, usedH));
                aw = Math.Min(aw, maximumAtlasSize); ah = Math.Min(ah, maximumAtlasSize);
                m_Width = aw; m_Height = ah;
                m_Pixels = new Color[aw * ah];
                var rects = new Rect[n];
                for (int i = 0; i < n; i++)
                {
                    int tw = sizes[i, 0], th = sizes[i, 1];
                    if (tw == 0) continue;
                    int px = places[i, 0], py = places[i, 1];
                    Texture2D src = textures[i];
                    for (int ty = 0; ty < th && py + ty < ah; ty++)
                        for (int tx = 0; tx < tw && px + tx < aw; tx++)
                            m_Pixels[(py + ty) * aw + px + tx] = src.m_Pixels[(ty * src.m_Height / th) * src.m_Width + tx * src.m_Width / tw];
                    rects[i] = new Rect((float)px / aw, (float)py / ah, (float)tw / aw, (float)th / ah);
                }
                return rects;
            }
        }

        private static int NextPowerOfTwo(int v)
        {
            int p = 1;
            while (p < v) p <<= 1;
            return p;
        }
    }
}
