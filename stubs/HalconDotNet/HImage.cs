// Stand-in for HALCON's HalconDotNet (HImage: byte images, file I/O through System.Drawing, colour
// and point operators), written for this program.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace HalconDotNet
{
    /// <summary>One image: 1 or 3 byte planes of W x H pixels and an optional reduced domain.</summary>
    internal sealed class ImageData
    {
        internal readonly int W, H;
        internal readonly byte[][] P;
        internal readonly Rgn Domain;      // null: the full image
        private GCHandle[] pins;

        internal ImageData(int w, int h, byte[][] planes, Rgn domain = null) { W = w; H = h; P = planes; Domain = domain; }

        internal Rgn DomainOrFull => Domain ?? Rgn.Rectangle(0, 0, H - 1, W - 1);

        /// <summary>Address of a plane; the plane stays pinned as long as the image lives.</summary>
        internal IntPtr Pin(int channel)
        {
            lock (P)
            {
                if (pins == null) pins = new GCHandle[P.Length];
                if (!pins[channel].IsAllocated) pins[channel] = GCHandle.Alloc(P[channel], GCHandleType.Pinned);
                return pins[channel].AddrOfPinnedObject();
            }
        }

        ~ImageData()
        {
            if (pins != null) foreach (var h in pins) if (h.IsAllocated) h.Free();
        }

        /// <summary>Mask of the domain over the full image.</summary>
        internal bool[] DomainMask() => Domain?.ToMask(0, 0, W, H);
    }

    public partial class HImage : HObject
    {
        public HImage() { }
        public HImage(string fileName) { ReadImage(fileName); }
        internal HImage(ImageData single) : base(new object[] { single }) { }
        internal HImage(IEnumerable<object> items) : base(items) { }

        internal ImageData Img
        {
            get
            {
                var items = Need();
                if (items.Count == 0 || !(items[0] is ImageData d)) throw new HalconException("object is not an image");
                return d;
            }
        }

        public HImage Clone() => new HImage(Need());

        private static HImage Plane(ImageData d, byte[] plane) => new HImage(new ImageData(d.W, d.H, new[] { plane }, d.Domain));

        // ---- files ----

        public void ReadImage(string fileName)
        {
            string path = FixPath(fileName);
            if (!File.Exists(path)) throw new HalconException($"ReadImage: file {fileName} not found");
            var bytes = File.ReadAllBytes(path);
            ImageData d;
            using (var stream = new MemoryStream(bytes))
            using (var bmp = new Bitmap(stream))
                d = FromBitmap(bmp);
            // libgdiplus hands gray PNG/JPEG files over as colour: keep one plane for them.
            if (d.P.Length == 3 && GrayFile(bytes)) d = new ImageData(d.W, d.H, new[] { d.P[0] });
            Items = new List<object> { d };
        }

        // PNG colour type 0/4, or a JPEG frame with one component.
        private static bool GrayFile(byte[] b)
        {
            if (b.Length > 25 && b[0] == 0x89 && b[1] == (byte)'P') return b[25] == 0 || b[25] == 4;
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) return false;
                int m = b[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) return b[i + 9] == 1;
                i += 2 + (b[i + 2] << 8 | b[i + 3]);
            }
            return false;
        }

        private static ImageData FromBitmap(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height, n = w * h;
            var rect = new Rectangle(0, 0, w, h);
            if (bmp.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                var pal = bmp.Palette.Entries;
                var idx = new byte[n];
                var bd = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
                for (int y = 0; y < h; y++) Marshal.Copy(bd.Scan0 + y * bd.Stride, idx, y * w, w);
                bmp.UnlockBits(bd);
                bool gray = pal.All(c => c.R == c.G && c.G == c.B);
                var planes = gray ? new[] { new byte[n] } : new[] { new byte[n], new byte[n], new byte[n] };
                for (int i = 0; i < n; i++)
                {
                    var c = idx[i] < pal.Length ? pal[idx[i]] : Color.Black;
                    planes[0][i] = c.R;
                    if (!gray) { planes[1][i] = c.G; planes[2][i] = c.B; }
                }
                return new ImageData(w, h, planes);
            }
            var row = new byte[w * 3];
            byte[] r = new byte[n], g = new byte[n], b = new byte[n];
            var d24 = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < h; y++)
            {
                Marshal.Copy(d24.Scan0 + y * d24.Stride, row, 0, row.Length);
                for (int x = 0, o = y * w; x < w; x++, o++) { b[o] = row[3 * x]; g[o] = row[3 * x + 1]; r[o] = row[3 * x + 2]; }
            }
            bmp.UnlockBits(d24);
            return new ImageData(w, h, new[] { r, g, b });
        }

        /// <summary>24-bit RGB bitmap of the image (gray images are replicated), for saving.</summary>
        internal static Bitmap ToBitmap(ImageData d)
        {
            var bmp = new Bitmap(d.W, d.H, PixelFormat.Format24bppRgb);
            var bd = bmp.LockBits(new Rectangle(0, 0, d.W, d.H), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            var row = new byte[d.W * 3];
            byte[] r = d.P[0], g = d.P[Math.Min(1, d.P.Length - 1)], b = d.P[Math.Min(2, d.P.Length - 1)];
            for (int y = 0; y < d.H; y++)
            {
                for (int x = 0, o = y * d.W; x < d.W; x++, o++) { row[3 * x] = b[o]; row[3 * x + 1] = g[o]; row[3 * x + 2] = r[o]; }
                Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
            }
            bmp.UnlockBits(bd);
            return bmp;
        }

        /// <summary>Writes "bmp" (8-bit gray or 24-bit), "jpeg"/"jpg", "png" or "tiff"/"tif".</summary>
        public void WriteImage(string format, int fillColor, string fileName)
        {
            // The fillColor argument and any reduced domain are ignored here, so the whole image
            // is written; HALCON's WriteImage fills pixels outside the domain with fillColor.
            var d = Img;
            string fmt = (format ?? "bmp").Trim().Split(' ')[0].ToLowerInvariant();
            string path = FixPath(fileName);
            if (fmt == "bmp") { WriteBmp(d, path); return; }
            // Any other format name throws here, while HALCON also writes formats such as hobj,
            // ima and jp2.
            ImageFormat f = fmt == "png" ? ImageFormat.Png : fmt == "jpeg" || fmt == "jpg" ? ImageFormat.Jpeg
                          : fmt == "tiff" || fmt == "tif" ? ImageFormat.Tiff : throw new HalconException($"WriteImage: format {format} not supported");
            using (var bmp = ToBitmap(d)) bmp.Save(path, f);
        }

        private static void WriteBmp(ImageData d, string path)
        {
            bool gray = d.P.Length == 1;
            int bpp = gray ? 1 : 3, stride = (d.W * bpp + 3) & ~3, pal = gray ? 1024 : 0, off = 54 + pal;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write((byte)'B'); w.Write((byte)'M'); w.Write(off + stride * d.H); w.Write(0); w.Write(off);
                w.Write(40); w.Write(d.W); w.Write(d.H); w.Write((short)1); w.Write((short)(bpp * 8));
                w.Write(0); w.Write(stride * d.H); w.Write(2835); w.Write(2835); w.Write(gray ? 256 : 0); w.Write(0);
                if (gray) for (int i = 0; i < 256; i++) w.Write(i | i << 8 | i << 16);
                var row = new byte[stride];
                for (int y = d.H - 1; y >= 0; y--)
                {
                    for (int x = 0, o = y * d.W; x < d.W; x++, o++)
                        if (gray) row[x] = d.P[0][o];
                        else { row[3 * x] = d.P[2][o]; row[3 * x + 1] = d.P[1][o]; row[3 * x + 2] = d.P[0][o]; }
                    w.Write(row);
                }
            }
        }

        // ---- size and raw access ----

        public void GetImageSize(out int width, out int height) { var d = Img; width = d.W; height = d.H; }
        public void GetImageSize(out HTuple width, out HTuple height) { var d = Img; width = new HTuple(d.W); height = new HTuple(d.H); }
        public int CountChannels() => Img.P.Length;

        /// <summary>Address of the first byte plane (row-major, width bytes per row).</summary>
        public IntPtr GetImagePointer1(out string type, out int width, out int height)
        {
            var d = Img; type = "byte"; width = d.W; height = d.H;
            return d.Pin(0);
        }

        /// <summary>Addresses of the R, G and B planes (a gray image gives its one plane three times).</summary>
        public void GetImagePointer3(out IntPtr pointerRed, out IntPtr pointerGreen, out IntPtr pointerBlue, out string type, out int width, out int height)
        {
            var d = Img; type = "byte"; width = d.W; height = d.H;
            pointerRed = d.Pin(0);
            pointerGreen = d.Pin(Math.Min(1, d.P.Length - 1));
            pointerBlue = d.Pin(Math.Min(2, d.P.Length - 1));
        }

        /// <summary>Makes this a 1-channel byte image filled from width*height bytes at pixelPointer.</summary>
        public void GenImage1(string type, int width, int height, IntPtr pixelPointer)
        {
            // Only the byte pixel type is accepted here; HALCON's GenImage1 also takes other types
            // such as int2, uint2 and real.
            if (type != "byte") throw new HalconException($"GenImage1: type {type} not supported by the stand-in");
            if (width <= 0 || height <= 0 || pixelPointer == IntPtr.Zero) throw new HalconException("GenImage1: bad size or pointer");
            var plane = new byte[width * height];
            Marshal.Copy(pixelPointer, plane, 0, plane.Length);
            Items = new List<object> { new ImageData(width, height, new[] { plane }) };
        }

        // ---- colour ----

        public HImage Decompose3(out HImage image2, out HImage image3)
        {
            var d = Img;
            if (d.P.Length < 3) throw new HalconException("Decompose3: image has fewer than 3 channels");
            image2 = Plane(d, d.P[1]); image3 = Plane(d, d.P[2]);
            return Plane(d, d.P[0]);
        }

        private static byte[] Gray(byte[] r, byte[] g, byte[] b)
        {
            var o = new byte[r.Length];
            for (int i = 0; i < o.Length; i++) o[i] = (byte)((299 * r[i] + 587 * g[i] + 114 * b[i] + 500) / 1000);
            return o;
        }

        public HImage Rgb1ToGray()
        {
            var d = Img;
            return d.P.Length < 3 ? Plane(d, d.P[0]) : Plane(d, Gray(d.P[0], d.P[1], d.P[2]));
        }

        /// <summary>This image is the red channel.</summary>
        public HImage Rgb3ToGray(HImage imageGreen, HImage imageBlue) => Plane(Img, Gray(Img.P[0], imageGreen.Img.P[0], imageBlue.Img.P[0]));

        /// <summary>This image is the red channel; returns H, with S and V, all scaled to 0..255 ("hsv" only).</summary>
        public HImage TransFromRgb(HImage imageGreen, HImage imageBlue, out HImage imageResult2, out HImage imageResult3, string colorSpace)
        {
            // Only "hsv" is handled here; HALCON's TransFromRgb also converts to other colour
            // spaces such as hsi, hls, yuv and cielab.
            if (colorSpace != "hsv") throw new HalconException($"TransFromRgb: colour space {colorSpace} not supported by the stand-in");
            byte[] r = Img.P[0], g = imageGreen.Img.P[0], b = imageBlue.Img.P[0];
            int n = r.Length;
            byte[] hh = new byte[n], ss = new byte[n], vv = new byte[n];
            for (int i = 0; i < n; i++)
            {
                int max = Math.Max(r[i], Math.Max(g[i], b[i])), min = Math.Min(r[i], Math.Min(g[i], b[i])), c = max - min;
                vv[i] = (byte)max;
                ss[i] = (byte)(max == 0 ? 0 : (255 * c + max / 2) / max);
                if (c == 0) continue;
                double h = max == r[i] ? (g[i] - b[i]) / (double)c : max == g[i] ? 2 + (b[i] - r[i]) / (double)c : 4 + (r[i] - g[i]) / (double)c;
                if (h < 0) h += 6;
                hh[i] = (byte)Math.Min(255, (int)Math.Round(h / 6 * 255));
            }
            imageResult2 = Plane(Img, ss); imageResult3 = Plane(Img, vv);
            return Plane(Img, hh);
        }

        // ---- segmentation ----

        /// <summary>Pixels of the first channel within [minGray, maxGray], inside the domain.</summary>
        public HRegion Threshold(double minGray, double maxGray)
        {
            var d = Img; var p = d.P[0];
            var bld = new Rgn.Builder();
            var dom = d.DomainOrFull;
            for (int i = 0; i < dom.N; i++)
            {
                int y = dom.R[i], start = -1;
                if (y < 0 || y >= d.H) continue;
                int c0 = Math.Max(0, dom.C1[i]), c1 = Math.Min(d.W - 1, dom.C2[i]);
                for (int x = c0; x <= c1 + 1; x++)
                {
                    bool inside = x <= c1 && p[y * d.W + x] >= minGray && p[y * d.W + x] <= maxGray;
                    if (inside && start < 0) start = x;
                    else if (!inside && start >= 0) { bld.Add(y, start, x - 1); start = -1; }
                }
            }
            return new HRegion(bld.Build());
        }

        /// <summary>
        /// From each seed, grows over 8-connected pixels of the first channel whose value lies within
        /// tolerance of the running mean of the region so far. Regions smaller than minSize come out empty.
        /// </summary>
        public HRegion RegiongrowingMean(HTuple startRows, HTuple startColumns, double tolerance, int minSize)
        {
            var d = Img; var p = d.P[0];
            var dom = d.DomainMask();
            var result = new List<object>();
            for (int s = 0; s < startRows.TupleLength(); s++)
            {
                int sr = (int)Math.Round(startRows.DoubleAt(s)), sc = (int)Math.Round(startColumns.DoubleAt(s));
                if (sr < 0 || sc < 0 || sr >= d.H || sc >= d.W || (dom != null && !dom[sr * d.W + sc])) { result.Add(Rgn.Empty); continue; }
                var seen = new bool[d.W * d.H];
                var queue = new Queue<int>();
                int start = sr * d.W + sc, r0 = sr, r1 = sr, c0 = sc, c1 = sc;
                seen[start] = true; queue.Enqueue(start);
                double sum = p[start]; long count = 1;
                while (queue.Count > 0)
                {
                    int q = queue.Dequeue(), qr = q / d.W, qc = q % d.W;
                    for (int dr = -1; dr <= 1; dr++)
                        for (int dc = -1; dc <= 1; dc++)
                        {
                            int nr = qr + dr, nc = qc + dc, k = nr * d.W + nc;
                            if (nr < 0 || nc < 0 || nr >= d.H || nc >= d.W || seen[k] || (dom != null && !dom[k])) continue;
                            if (Math.Abs(p[k] - sum / count) > tolerance) continue;
                            seen[k] = true; queue.Enqueue(k); sum += p[k]; count++;
                            r0 = Math.Min(r0, nr); r1 = Math.Max(r1, nr); c0 = Math.Min(c0, nc); c1 = Math.Max(c1, nc);
                        }
                }
                if (count < minSize) { result.Add(Rgn.Empty); continue; }
                var bld = new Rgn.Builder();
                for (int y = r0; y <= r1; y++)
                    for (int x = c0, st = -1; x <= c1 + 1; x++)
                    {
                        bool inside = x <= c1 && seen[y * d.W + x];
                        if (inside && st < 0) st = x;
                        else if (!inside && st >= 0) { bld.Add(y, st, x - 1); st = -1; }
                    }
                result.Add(bld.Build());
            }
            return new HRegion(result);
        }

        /// <summary>Same pixels, with the domain set to the region (clipped to the image).</summary>
        public HImage ReduceDomain(HRegion region)
        {
            var d = Img;
            var dom = Rgn.Intersect(region.Merged, Rgn.Rectangle(0, 0, d.H - 1, d.W - 1));
            return new HImage(new ImageData(d.W, d.H, d.P, dom));
        }

        // ---- scaling: box average when shrinking, bilinear when enlarging ----

        public HImage ZoomImageFactor(double scaleWidth, double scaleHeight, string interpolation)
        {
            var d = Img;
            // The interpolation argument is ignored: shrinking always averages boxes and enlarging
            // is always bilinear, unlike HALCON, where the argument selects the method (for
            // example nearest_neighbor or weighted).
            int w = Math.Max(1, (int)Math.Round(d.W * scaleWidth)), h = Math.Max(1, (int)Math.Round(d.H * scaleHeight));
            return new HImage(Resize(d, w, h));
        }

        internal static ImageData Resize(ImageData d, int w, int h)
        {
            var wx = Weights(d.W, w); var wy = Weights(d.H, h);
            var planes = new byte[d.P.Length][];
            var tmp = new float[d.H * w];
            for (int ch = 0; ch < d.P.Length; ch++)
            {
                var src = d.P[ch];
                for (int y = 0; y < d.H; y++)
                    for (int x = 0; x < w; x++)
                    {
                        float s = 0; var (st, ws) = wx[x];
                        for (int k = 0; k < ws.Length; k++) s += src[y * d.W + st + k] * ws[k];
                        tmp[y * w + x] = s;
                    }
                var dst = planes[ch] = new byte[w * h];
                for (int y = 0; y < h; y++)
                {
                    var (st, ws) = wy[y];
                    for (int x = 0; x < w; x++)
                    {
                        float s = 0;
                        for (int k = 0; k < ws.Length; k++) s += tmp[(st + k) * w + x] * ws[k];
                        dst[y * w + x] = (byte)Math.Max(0, Math.Min(255, (int)(s + 0.5f)));
                    }
                }
            }
            return new ImageData(w, h, planes);
        }

        // For each target index: first source index and the weights of the following source pixels.
        private static (int, float[])[] Weights(int src, int dst)
        {
            var res = new (int, float[])[dst];
            double scale = (double)src / dst;
            for (int i = 0; i < dst; i++)
            {
                if (scale > 1)
                {
                    double a = i * scale, b = (i + 1) * scale;
                    int s0 = (int)Math.Floor(a), s1 = Math.Min(src - 1, (int)Math.Ceiling(b) - 1);
                    var ws = new float[s1 - s0 + 1];
                    for (int k = s0; k <= s1; k++) ws[k - s0] = (float)((Math.Min(b, k + 1) - Math.Max(a, k)) / scale);
                    res[i] = (s0, ws);
                }
                else
                {
                    double x = Math.Max(0, Math.Min(src - 1, (i + 0.5) * scale - 0.5));
                    int x0 = Math.Min((int)x, Math.Max(0, src - 2));
                    float f = (float)(x - x0);
                    res[i] = src == 1 ? (0, new[] { 1f }) : (x0, new[] { 1 - f, f });
                }
            }
            return res;
        }
    }
}
