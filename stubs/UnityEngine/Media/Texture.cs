// Stand-in for the Unity engine: textures. Texture2D keeps its pixels in memory (bottom row first, as in Unity); there is no GPU.
// LoadImage reads only the size from a PNG/JPEG header and keeps the file bytes; it does not decode pixels. EncodeToJPG has a small baseline JPEG encoder.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        // No graphics device: there is no native texture.
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        bool m_Mips;
        byte[] m_Encoded;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Init(width, height, textureFormat, mipChain);

        void Init(int w, int h, TextureFormat f, bool mips)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Failed to create texture because of invalid parameters.");
            m_Width = w; m_Height = h; format = f; m_Mips = mips;
            m_Pixels = new Color32[w * h];
            m_Encoded = null;
        }

        public int mipmapCount { get { if (!m_Mips) return 1; int n = 1, s = Math.Max(m_Width, m_Height); while (s > 1) { s >>= 1; n++; } return n; } }

        public bool Resize(int width, int height) => Resize(width, height, format, m_Mips);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Init(width, height, format, hasMipMap); return true; }

        /// <summary>
        /// Does nothing, unlike Unity, where Apply uploads the pixels to the GPU and, with
        /// updateMipmaps, rebuilds the mip levels.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        Color32 Fit(Color32 c) => format == TextureFormat.RGB24 ? new Color32(c.r, c.g, c.b, 255) : c;

        public void SetPixels32(Color32[] colors, int miplevel = 0)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            for (int i = 0; i < colors.Length; i++) m_Pixels[i] = Fit(colors[i]);
            m_Encoded = null;
        }

        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            for (int i = 0; i < colors.Length; i++) m_Pixels[i] = Fit(colors[i]);
            m_Encoded = null;
        }

        public Color32[] GetPixels32(int miplevel = 0)
        {
            if (miplevel == 0) return (Color32[])m_Pixels.Clone();
            if (miplevel < 0 || miplevel >= mipmapCount) throw new ArgumentException("Invalid mip level");
            // Lower mip levels are computed on each call by averaging blocks of top-level pixels,
            // whether or not Apply ran, while Unity returns what was last built or set for that
            // level; for a 10×6 texture, level 1 comes out 5×3, each value the mean of a 2×2
            // block.
            int w = Math.Max(1, m_Width >> miplevel), h = Math.Max(1, m_Height >> miplevel);
            int bw = Math.Max(1, m_Width / w), bh = Math.Max(1, m_Height / h);
            var r = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sr = 0, sg = 0, sb = 0, sa = 0, n = 0;
                    for (int j = y * bh; j < Math.Min(m_Height, (y + 1) * bh); j++)
                        for (int i = x * bw; i < Math.Min(m_Width, (x + 1) * bw); i++)
                        {
                            var c = m_Pixels[j * m_Width + i];
                            sr += c.r; sg += c.g; sb += c.b; sa += c.a; n++;
                        }
                    if (n > 0) r[y * w + x] = new Color32((byte)(sr / n), (byte)(sg / n), (byte)(sb / n), (byte)(sa / n));
                }
            return r;
        }

        public Color[] GetPixels(int miplevel = 0) => Array.ConvertAll(GetPixels32(miplevel), c => (Color)c);

        // Nothing is rendered, so there is nothing to read back: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4;
            if (data == null || data.Length < m_Pixels.Length * bpp) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0, o = 0; i < m_Pixels.Length; i++, o += bpp)
                m_Pixels[i] = format switch
                {
                    TextureFormat.Alpha8 => new Color32(255, 255, 255, data[o]),
                    TextureFormat.RGB24 => new Color32(data[o], data[o + 1], data[o + 2], 255),
                    TextureFormat.ARGB32 => new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]),
                    TextureFormat.BGRA32 => new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]),
                    _ => new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]),
                };
            m_Encoded = null;
        }

        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (!ReadImageSize(data, out int w, out int h, out bool png)) return false;
            Init(w, h, png ? TextureFormat.ARGB32 : TextureFormat.RGB24, m_Mips);
            m_Encoded = (byte[])data.Clone();
            return true;
        }

        static int BE16(byte[] d, int o) => d[o] << 8 | d[o + 1];

        static bool ReadImageSize(byte[] d, out int w, out int h, out bool png)
        {
            w = h = 0; png = false;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = BE16(d, 16) << 16 | BE16(d, 18);
                h = BE16(d, 20) << 16 | BE16(d, 22);
                png = true;
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int p = 2;
            while (p + 9 < d.Length)
            {
                if (d[p] != 0xFF) return false;
                byte m = d[p + 1];
                if (m == 0xFF) { p++; continue; }
                if (m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { p += 2; continue; }
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = BE16(d, p + 5);
                    w = BE16(d, p + 7);
                    return w > 0 && h > 0;
                }
                if (m == 0xDA || m == 0xD9) return false;
                p += 2 + BE16(d, p + 2);
            }
            return false;
        }

        // Pixels of a loaded image are not decoded, so the file given to LoadImage is returned as it was (PNG or JPEG).
        public byte[] EncodeToPNG() => m_Encoded != null ? (byte[])m_Encoded.Clone() : EncodePng();

        // A loaded JPEG is returned as it was; otherwise the pixels are encoded as a baseline JFIF JPEG (4:4:4 YCbCr,
        // the standard tables of the JPEG specification, Annex K, scaled by quality). A loaded PNG's pixels are not decoded.
        public byte[] EncodeToJPG(int quality = 75) => m_Encoded != null && m_Encoded[0] == 0xFF ? (byte[])m_Encoded.Clone() : EncodeJpg(quality);

        static readonly byte[] StdQ = {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99,
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99 }; // the rest of the chroma table is 99
        // Huffman tables: code counts per length 1..16, then the symbols. The AC lists give the symbols of the shorter codes;
        // the 16-bit codes take every other (run, size) symbol in ascending order.
        static readonly byte[][] HuffBits = {
            new byte[] { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 }, new byte[] { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 125 },
            new byte[] { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 }, new byte[] { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 119 } };
        static readonly byte[][] HuffHead = {
            null, new byte[] { 0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07, 0x22, 0x71, 0x14,
                0x32, 0x81, 0x91, 0xA1, 0x08, 0x23, 0x42, 0xB1, 0xC1, 0x15, 0x52, 0xD1, 0xF0, 0x24, 0x33, 0x62, 0x72, 0x82 },
            null, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71, 0x13, 0x22, 0x32,
                0x81, 0x08, 0x14, 0x42, 0x91, 0xA1, 0xB1, 0xC1, 0x09, 0x23, 0x33, 0x52, 0xF0, 0x15, 0x62, 0x72, 0xD1, 0x0A, 0x16, 0x24, 0x34, 0xE1, 0x25, 0xF1 } };

        static byte[] HuffVals(int t)
        {
            if (HuffHead[t] == null) return new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
            var v = new System.Collections.Generic.List<byte>(HuffHead[t]);
            for (int r = 0; r < 16; r++)
                for (int sz = 1; sz <= 10; sz++)
                    if (!v.Contains((byte)(r << 4 | sz))) v.Add((byte)(r << 4 | sz));
            return v.ToArray();
        }

        static int[] ZigZag()
        {
            var z = new int[64];
            for (int s = 0, n = 0; s < 15; s++)
                for (int i = 0; i <= s; i++)
                {
                    int r = s % 2 == 0 ? s - i : i, c = s - r;
                    if (r < 8 && c < 8) z[n++] = r * 8 + c;
                }
            return z;
        }

        byte[] EncodeJpg(int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            int[] zig = ZigZag();
            var o = new MemoryStream();
            // SOI and a JFIF APP0 segment (version 1.1, 1:1 aspect, no thumbnail).
            o.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, 0x4A, 0x46, 0x49, 0x46, 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            var q = new int[2, 64];
            for (int t = 0; t < 2; t++)
            {
                o.Write(new byte[] { 0xFF, 0xDB, 0, 67, (byte)t });
                for (int i = 0; i < 64; i++) { int std = t * 64 + zig[i] < StdQ.Length ? StdQ[t * 64 + zig[i]] : 99; q[t, zig[i]] = Math.Clamp((std * scale + 50) / 100, 1, 255); o.WriteByte((byte)q[t, zig[i]]); }
            }
            o.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(m_Height >> 8), (byte)m_Height, (byte)(m_Width >> 8), (byte)m_Width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            var code = new int[4, 256];
            var size = new int[4, 256];
            for (int t = 0; t < 4; t++)
            {
                byte[] vals = HuffVals(t);
                o.Write(new byte[] { 0xFF, 0xC4, (byte)((19 + vals.Length) >> 8), (byte)(19 + vals.Length), (byte)((t & 1) << 4 | t >> 1) });
                o.Write(HuffBits[t]); o.Write(vals);
                for (int len = 1, k = 0, c = 0; len <= 16; len++, c <<= 1)
                    for (int i = 0; i < HuffBits[t][len - 1]; i++, k++, c++) { code[t, vals[k]] = c; size[t, vals[k]] = len; }
            }
            o.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            int bitBuf = 0, bitCnt = 0;
            void Put(int bits, int n)
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    bitBuf = bitBuf << 1 | (bits >> i & 1);
                    if (++bitCnt == 8) { o.WriteByte((byte)bitBuf); if (bitBuf == 0xFF) o.WriteByte(0); bitBuf = 0; bitCnt = 0; }
                }
            }
            void PutValue(int t, int run, int v)
            {
                int a = Math.Abs(v), n = 0;
                while (a >> n != 0) n++;
                int sym = run << 4 | n;
                Put(code[t, sym], size[t, sym]);
                if (n > 0) Put(v < 0 ? v + (1 << n) - 1 : v, n);
            }

            var cosT = new double[64];
            for (int x = 0; x < 8; x++)
                for (int u = 0; u < 8; u++) cosT[x * 8 + u] = Math.Cos((2 * x + 1) * u * Math.PI / 16) * (u == 0 ? Math.Sqrt(0.5) : 1) / 2;
            var blk = new double[3, 64];
            var tmp = new double[64];
            var dc = new int[3];
            for (int by = 0; by < m_Height; by += 8)
                for (int bx = 0; bx < m_Width; bx += 8)
                {
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                        {
                            // Rows are stored bottom first; JPEG rows run top down. Edge pixels fill partial blocks.
                            var c = m_Pixels[(m_Height - 1 - Math.Min(by + y, m_Height - 1)) * m_Width + Math.Min(bx + x, m_Width - 1)];
                            blk[0, y * 8 + x] = 0.299 * c.r + 0.587 * c.g + 0.114 * c.b - 128;
                            blk[1, y * 8 + x] = -0.168736 * c.r - 0.331264 * c.g + 0.5 * c.b;
                            blk[2, y * 8 + x] = 0.5 * c.r - 0.418688 * c.g - 0.081312 * c.b;
                        }
                    for (int ch = 0; ch < 3; ch++)
                    {
                        int t = ch == 0 ? 0 : 1;
                        for (int y = 0; y < 8; y++)
                            for (int u = 0; u < 8; u++) { double s = 0; for (int x = 0; x < 8; x++) s += blk[ch, y * 8 + x] * cosT[x * 8 + u]; tmp[y * 8 + u] = s; }
                        var zz = new int[64];
                        for (int v = 0; v < 8; v++)
                            for (int u = 0; u < 8; u++)
                            {
                                double s = 0;
                                for (int y = 0; y < 8; y++) s += tmp[y * 8 + u] * cosT[y * 8 + v];
                                blk[ch, v * 8 + u] = Math.Round(s / q[t, v * 8 + u]);
                            }
                        for (int i = 0; i < 64; i++) zz[i] = (int)blk[ch, zig[i]];
                        PutValue(t * 2, 0, zz[0] - dc[ch]);
                        dc[ch] = zz[0];
                        int run = 0;
                        for (int i = 1; i < 64; i++)
                        {
                            if (zz[i] == 0) { run++; continue; }
                            while (run > 15) { Put(code[t * 2 + 1, 0xF0], size[t * 2 + 1, 0xF0]); run -= 16; }
                            PutValue(t * 2 + 1, run, zz[i]);
                            run = 0;
                        }
                        if (run > 0) Put(code[t * 2 + 1, 0], size[t * 2 + 1, 0]);
                    }
                }
            if (bitCnt > 0) Put(0x7F, 8 - bitCnt);
            o.Write(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }

        byte[] EncodePng()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + m_Width * 4];
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        var c = m_Pixels[y * m_Width + x];
                        int o = 1 + x * 4;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, m_Width); WriteBE(ihdr, 4, m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static readonly uint[] CrcTable = MakeCrcTable();
        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
            return t;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = CrcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (var b in data) crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            WriteBE(tail, 0, (int)~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Only stored here: setting it redirects no rendering and changes nothing ReadPixels
        /// reads, as it would in Unity.
        /// </summary>
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }
        /// <summary>
        /// Each call makes a new texture and ignores readWrite and antiAliasing, while Unity's
        /// GetTemporary hands back a released texture from its pool when one matches.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default,
            RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
        /// <summary>
        /// Create always reports success without allocating anything, and Release frees nothing,
        /// unlike Unity, where they make and free the GPU resource.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public struct WebCamDevice
    {
        public WebCamDevice(string name, bool isFrontFacing = false) { this.name = name; this.isFrontFacing = isFrontFacing; }
        public string name { get; }
        public bool isFrontFacing { get; }
    }

    // There is no camera hardware here. A tester gives the cameras in the folder $WEBCAM_DIR: each subfolder is a
    // camera named after it (in name order), and its PNG/JPEG files (in name order) are the frames it delivers while
    // it plays, the next one each engine frame, from the first again after the last. As with LoadImage, a frame
    // gives its size; its pixels are not decoded.
    public class WebCamTexture : Texture
    {
        static string Dir => Environment.GetEnvironmentVariable("WEBCAM_DIR") ?? "";
        public static WebCamDevice[] devices => Directory.Exists(Dir) ? Array.ConvertAll(Sorted(Directory.GetDirectories(Dir)), d => new WebCamDevice(Path.GetFileName(d))) : new WebCamDevice[0];

        static string[] Sorted(string[] paths) { Array.Sort(paths, StringComparer.Ordinal); return paths; }

        public string deviceName { get; set; }
        public bool isPlaying { get; private set; }

        public WebCamTexture() : this(devices.Length > 0 ? devices[0].name : "", 640, 480) { }
        public WebCamTexture(string deviceName) : this(deviceName, 640, 480) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.deviceName = deviceName; m_Width = requestedWidth; m_Height = requestedHeight;
        }

        Texture2D m_Frame;
        int m_FrameCount = -1;
        Texture2D Frame
        {
            get
            {
                string dir = Path.Combine(Dir, deviceName ?? "");
                if (isPlaying && m_FrameCount != Time.frameCount && Dir != "" && Directory.Exists(dir))
                {
                    m_FrameCount = Time.frameCount;
                    string[] files = Array.FindAll(Sorted(Directory.GetFiles(dir)), f => f.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
                        || f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase));
                    var frame = new Texture2D(2, 2);
                    if (files.Length > 0 && frame.LoadImage(File.ReadAllBytes(files[Time.frameCount % files.Length]))) m_Frame = frame;
                }
                return m_Frame;
            }
        }
        public override int width { get => Frame?.width ?? m_Width; set => m_Width = value; }
        public override int height { get => Frame?.height ?? m_Height; set => m_Height = value; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Frames are never decoded, so LoadImage leaves a frame's pixels all zero; with or without
        /// a frame this returns zeroed pixels, where Unity gives the camera image.
        /// </summary>
        public Color32[] GetPixels32() => Frame?.GetPixels32() ?? new Color32[width * height];
        public Color[] GetPixels() => Frame?.GetPixels() ?? new Color[width * height];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }
}
