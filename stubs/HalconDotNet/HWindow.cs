// Stand-in for HALCON's HalconDotNet (HWindow: a GDI+ renderer into a back buffer of the control
// size, plus the interactive draw operators), written for this program. The image part set by
// SetPart fills the whole control: image pixel (r, c) covers window pixels from
// ((c-c1)/(c2-c1+1)*W, (r-r1)/(r2-r1+1)*H) on.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace HalconDotNet
{
    public class HWindow
    {
        private readonly HWindowControl ctl;
        private Bitmap buffer;
        private int[] pix;
        private GCHandle pin;
        private const int Black = unchecked((int)0xFF000000);
        private double pr1, pc1, pr2, pc2;
        private bool partSet;
        private Color color = Color.White;
        private Color[] colored;              // null: one colour
        private bool fill;
        private float lineWidth = 1;
        private float[] dash;                 // null: solid
        private double tRow, tCol;
        private HTuple paint = new HTuple("default");
        private Font font;
        private List<PointF> overlay;         // shape shown while drawing, image coordinates

        private static readonly Color[] Palette =
        {
            Color.Red, Color.Lime, Color.Blue, Color.Cyan, Color.Magenta, Color.Yellow,
            Color.Orange, Color.MediumPurple, Color.SpringGreen, Color.DeepPink, Color.Gold, Color.DodgerBlue
        };

        internal HWindow(HWindowControl control) { ctl = control; }

        // ---- buffer and coordinates ----

        private int W => Math.Max(1, ctl.ClientSize.Width);
        private int H => Math.Max(1, ctl.ClientSize.Height);
        private double Sx => W / (pc2 - pc1 + 1);
        private double Sy => H / (pr2 - pr1 + 1);
        private float X(double col) => (float)((col - pc1) * Sx);
        private float Y(double row) => (float)((row - pr1) * Sy);

        internal (double row, double col) WindowToImage(double x, double y)
        {
            if (!partSet) return (y, x);   // the part is the window until an image or SetPart sets it
            return (pr1 + y / Sy, pc1 + x / Sx);
        }

        // The back buffer: 32-bit pixels in a pinned array, wrapped by a Bitmap for GDI+ drawing.
        private Bitmap Buffer
        {
            get
            {
                if (buffer == null || buffer.Width != W || buffer.Height != H) ResizeBuffer();
                return buffer;
            }
        }

        internal void ResizeBuffer()
        {
            int w = W, h = H;
            var npix = new int[w * h];
            for (int i = 0; i < npix.Length; i++) npix[i] = Black;
            if (pix != null)
                for (int y = 0; y < Math.Min(h, buffer.Height); y++) Array.Copy(pix, y * buffer.Width, npix, y * w, Math.Min(w, buffer.Width));
            ReleaseBuffer();
            pix = npix;
            pin = GCHandle.Alloc(pix, GCHandleType.Pinned);
            buffer = new Bitmap(w, h, w * 4, PixelFormat.Format32bppPArgb, pin.AddrOfPinnedObject());   // PArgb: libgdiplus then draws in this very memory
        }

        internal void ReleaseBuffer()
        {
            buffer?.Dispose(); buffer = null;
            if (pin.IsAllocated) pin.Free();
            pix = null;
        }

        internal void Paint(Graphics g)
        {
            g.DrawImageUnscaled(Buffer, 0, 0);
            if (overlay != null && overlay.Count > 1)
                using (var pen = new Pen(color, 1))
                    g.DrawLines(pen, overlay.Select(p => new PointF(X(p.X), Y(p.Y))).ToArray());
        }

        // Window coordinates can be far outside the window when zoomed in; keep them in int range.
        private static int Floor(double v) => (int)Math.Floor(Math.Max(-1e9, Math.Min(1e9, v)));

        private void SetDefaultPart(int h, int w) { pr1 = 0; pc1 = 0; pr2 = h - 1; pc2 = w - 1; partSet = true; }

        // ---- settings ----

        public void SetPart(HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            pr1 = row1.D; pc1 = column1.D;
            // In HALCON, the call 0, 0, -1, -1 means the part adapts to the next image shown. Here
            // it gives pr2 = max(-1, 0 + 0.001 - 1) = -0.999, a part only 0.001 rows and columns
            // wide, and partSet is true, so DispObj will not pick the image size either.
            pr2 = Math.Max(row2.D, pr1 + 1e-3 - 1); pc2 = Math.Max(column2.D, pc1 + 1e-3 - 1);
            partSet = true;
        }

        public void SetColor(string colorName) { color = ParseColor(colorName); colored = null; }

        public void SetColored(HTuple numberOfColors)
        {
            // HALCON accepts only 3, 6 or 12 colours here and raises an error otherwise. This stub
            // takes any count, raises counts below 1 to 1 and cycles its 12-colour palette, so a
            // 13th object is red again.
            int n = Math.Max(1, numberOfColors.I);
            colored = Enumerable.Range(0, n).Select(i => Palette[i % Palette.Length]).ToArray();
        }

        /// <summary>
        /// Any mode other than "fill" acts as margin here, whereas HALCON rejects unknown modes.
        /// </summary>
        public void SetDraw(string mode) => fill = mode == "fill";
        public void SetLineWidth(HTuple width) => lineWidth = (float)Math.Max(1, width.D);
        public void SetLineStyle(HTuple style) =>
            dash = style.TupleLength() == 0 ? null : style.ToDoubles().Select(v => (float)Math.Max(1, v)).ToArray();
        public void SetTposition(HTuple row, HTuple column) { tRow = row.D; tCol = column.D; }
        /// <summary>
        /// The mode is only stored and nothing in this stub reads it, so images are always drawn
        /// plainly. In HALCON the paint mode changes how gray values are shown.
        /// </summary>
        public void SetPaint(HTuple mode) => paint = mode;

        /// <summary>HALCON colour names (spaces ignored, e.g. "orange red"), .NET names or "#rrggbb"; unknown names give yellow.</summary>
        internal static Color ParseColor(string name)
        {
            string n = (name ?? "").Replace(" ", "").ToLowerInvariant();
            if (n == "green") return Color.Lime;
            if (n == "gray" || n == "grey") return Color.FromArgb(190, 190, 190);
            if (n.StartsWith("#") && n.Length >= 7)
                try { return Color.FromArgb(Convert.ToInt32(n.Substring(1, 6), 16) | unchecked((int)0xFF000000)); } catch (FormatException) { }
            // HALCON raises an error for a colour name it does not know, where this stub falls
            // back to yellow.
            var c = Color.FromName(n);
            return c.IsKnownColor ? c : Color.Yellow;
        }

        // ---- drawing ----

        public void ClearWindow()
        {
            _ = Buffer;   // makes sure pix has the control's size
            for (int i = 0; i < pix.Length; i++) pix[i] = Black;
            ctl.Invalidate();
        }

        /// <summary>Shows images, regions (one colour per object with SetColored) and XLD contours.</summary>
        public void DispObj(HObject objectVal)
        {
            if (objectVal?.Items == null) return;
            var items = objectVal.Items;
            if (!partSet)
            {
                var first = items.OfType<ImageData>().FirstOrDefault();
                if (first != null) SetDefaultPart(first.H, first.W); else SetDefaultPart(H, W);
            }
            for (int i = 0; i < items.Count; i++)
            {
                var c = colored != null ? colored[i % colored.Length] : color;
                if (items[i] is ImageData im) DrawImage(im);
                else if (items[i] is Rgn rg) DrawRegion(rg, c);
                else if (items[i] is Cont k) DrawContour(k, c);
            }
            ctl.Invalidate();
        }

        /// <summary>Nearest-neighbour sampling of the image straight into the back buffer.</summary>
        private void DrawImage(ImageData d)
        {
            int bw = Buffer.Width;
            var cx = new int[W];
            for (int x = 0; x < W; x++)
            {
                double c = pc1 + (x + 0.5) / Sx;
                cx[x] = c >= 0 && c < d.W ? (int)c : -1;
            }
            byte[] pr = d.P[0], pg = d.P[Math.Min(1, d.P.Length - 1)], pb = d.P[Math.Min(2, d.P.Length - 1)];
            for (int y = 0; y < H; y++)
            {
                double r = pr1 + (y + 0.5) / Sy;
                if (r < 0 || r >= d.H) continue;
                int ri = (int)r * d.W, o = y * bw;
                for (int x = 0; x < W; x++)
                    if (cx[x] >= 0) { int k = ri + cx[x]; pix[o + x] = Black | pr[k] << 16 | pg[k] << 8 | pb[k]; }
            }
        }

        private void DrawContour(Cont k, Color c)
        {
            if (k.R.Length == 0) return;
            var pts = k.R.Select((r, i) => new PointF(X(k.C[i] + 0.5), Y(r + 0.5))).ToArray();
            using (var g = Graphics.FromImage(Buffer))
            using (var pen = new Pen(c, lineWidth))
            {
                if (dash != null) pen.DashPattern = dash.Select(v => v / lineWidth).ToArray();
                if (pts.Length == 1) g.FillRectangle(pen.Brush, pts[0].X - lineWidth / 2, pts[0].Y - lineWidth / 2, lineWidth, lineWidth);
                else g.DrawLines(pen, pts);
            }
        }

        /// <summary>
        /// Rasterises the region at window resolution (every window pixel touched by a region pixel),
        /// then writes either all those pixels ("fill") or the ones within the line width of the edge ("margin").
        /// </summary>
        private void DrawRegion(Rgn g, Color c)
        {
            if (!g.Box(out int r0, out int c0, out int r1, out int c1)) return;
            int m = fill ? 0 : (int)Math.Ceiling(lineWidth);
            int x0 = Math.Max(-m, Floor(X(c0))), x1 = Math.Min(W - 1 + m, Floor(X(c1 + 1)) + 1);
            int y0 = Math.Max(-m, Floor(Y(r0))), y1 = Math.Min(H - 1 + m, Floor(Y(r1 + 1)) + 1);
            if (x0 > x1 || y0 > y1) return;
            int mw = x1 - x0 + 1, mh = y1 - y0 + 1;
            var mask = new bool[mw * mh];
            for (int y = y0; y <= y1; y++)
            {
                int ra = (int)Math.Floor(pr1 + y / Sy), rb = Math.Max(ra, (int)Math.Ceiling(pr1 + (y + 1) / Sy) - 1);
                int lo = 0, hi = g.N;
                while (lo < hi) { int mid = (lo + hi) >> 1; if (g.R[mid] < ra) lo = mid + 1; else hi = mid; }
                for (int i = lo; i < g.N && g.R[i] <= rb; i++)
                {
                    int xa = Floor(X(g.C1[i])), xb = Math.Max(xa, -Floor(-X(g.C2[i] + 1)) - 1);
                    for (int x = Math.Max(xa, x0); x <= Math.Min(xb, x1); x++) mask[(y - y0) * mw + x - x0] = true;
                }
            }
            bool In(int x, int y) => x >= x0 && x <= x1 && y >= y0 && y <= y1 && mask[(y - y0) * mw + x - x0];
            int lw = (int)Math.Round(lineWidth);
            int period = dash == null ? 0 : (int)Math.Max(2, dash.Sum());
            // Write straight into the pixels of the back buffer.
            int bw = Buffer.Width, argb = c.ToArgb() | Black;
            for (int y = Math.Max(0, y0); y <= Math.Min(H - 1, y1); y++)
                for (int x = Math.Max(0, x0); x <= Math.Min(W - 1, x1); x++)
                {
                    if (!mask[(y - y0) * mw + x - x0]) continue;
                    bool draw = fill;
                    for (int d = 1; !draw && d <= lw; d++) draw = !In(x - d, y) || !In(x + d, y) || !In(x, y - d) || !In(x, y + d);
                    if (draw && period > 0 && (x + y) % period >= dash[0]) draw = false;
                    if (draw) pix[y * bw + x] = argb;
                }
        }

        /// <summary>Draws the text at the position set by SetTposition (top-left corner, image coordinates).</summary>
        public void WriteString(HTuple @string)
        {
            string text = @string.TupleLength() == 1 ? @string.S : string.Concat(Enumerable.Range(0, @string.TupleLength()).Select(i => @string[i].S));
            if (font == null) font = PickFont();
            using (var g = Graphics.FromImage(Buffer))
            using (var brush = new SolidBrush(color))
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.DrawString(text, font, brush, X(tCol), Y(tRow));
            }
            ctl.Invalidate();
        }

        private static Font PickFont()
        {
            var names = new InstalledFontCollection().Families.Select(f => f.Name).ToList();
            foreach (var n in new[] { "Microsoft YaHei", "WenQuanYi Micro Hei", "Noto Sans CJK SC", "Droid Sans Fallback", "SimSun" })
                if (names.Contains(n)) return new Font(n, 10f);
            return new Font(FontFamily.GenericSansSerif, 10f);
        }

        // ---- interactive drawing: wait for one left press-drag-release; a right click cancels ----

        /// <summary>Returns the points (image row in Y, column in X) from press to release, or null when cancelled.</summary>
        private List<PointF> Track(Func<PointF, PointF, List<PointF>, List<PointF>> shape, bool freehand)
        {
            List<PointF> path = null;
            bool done = false, cancelled = false;
            PointF At(MouseEventArgs e) { var (r, c) = WindowToImage(e.X, e.Y); return new PointF((float)c, (float)r); }
            ctl.DrawHook = (kind, e) =>
            {
                // In HALCON the right mouse button ends drawing and returns the shape. Here a
                // right press cancels instead: Track returns null, the Draw* methods then give all
                // zeros and DrawRegion gives null. The left release finishes drawing.
                if (kind == 0 && e.Button == MouseButtons.Right) { cancelled = done = true; return; }
                if (kind == 0 && e.Button == MouseButtons.Left) path = new List<PointF> { At(e) };
                else if (path != null && kind == 1)
                {
                    if (freehand) path.Add(At(e)); else path = new List<PointF> { path[0], At(e) };
                    overlay = shape(path[0], path[path.Count - 1], path);
                    ctl.Invalidate();
                }
                else if (path != null && kind == 2 && e.Button == MouseButtons.Left) { path.Add(At(e)); done = true; }
            };
            try
            {
                while (!done && !ctl.IsDisposed)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
            finally
            {
                ctl.DrawHook = null;
                overlay = null;
                if (!ctl.IsDisposed) ctl.Invalidate();
            }
            return cancelled || path == null ? null : path;
        }

        private static List<PointF> Box(PointF a, PointF b) =>
            new List<PointF> { a, new PointF(b.X, a.Y), b, new PointF(a.X, b.Y), a };

        public void DrawRectangle1(out double row1, out double column1, out double row2, out double column2)
        {
            var p = Track((a, b, _) => Box(a, b), false);
            row1 = column1 = row2 = column2 = 0;
            if (p == null) return;
            PointF a = p[0], b = p[p.Count - 1];
            row1 = Math.Min(a.Y, b.Y); row2 = Math.Max(a.Y, b.Y);
            column1 = Math.Min(a.X, b.X); column2 = Math.Max(a.X, b.X);
        }

        /// <summary>Centre at the press point, phi 0, half lengths from the drag.</summary>
        public void DrawRectangle2(out double row, out double column, out double phi, out double length1, out double length2)
        {
            // HALCON also lets the user turn the rectangle. Here phi stays 0 and the drag only
            // sets the half lengths: a press at row 10, column 10 and a release at row 13, column
            // 16 give length1 6 and length2 3.
            var p = Track((a, b, _) => Box(new PointF(2 * a.X - b.X, 2 * a.Y - b.Y), b), false);
            row = column = phi = length1 = length2 = 0;
            if (p == null) return;
            PointF a = p[0], b = p[p.Count - 1];
            row = a.Y; column = a.X;
            length1 = Math.Abs(b.X - a.X); length2 = Math.Abs(b.Y - a.Y);
        }

        /// <summary>Centre at the press point, radius = drag distance.</summary>
        public void DrawCircle(out double row, out double column, out double radius)
        {
            var p = Track((a, b, _) =>
            {
                double rad = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                return Enumerable.Range(0, 65).Select(i => new PointF((float)(a.X + rad * Math.Cos(i * Math.PI / 32)), (float)(a.Y + rad * Math.Sin(i * Math.PI / 32)))).ToList();
            }, false);
            row = column = radius = 0;
            if (p == null) return;
            PointF c = p[0], e = p[p.Count - 1];
            row = c.Y; column = c.X;
            radius = Math.Sqrt((e.X - c.X) * (e.X - c.X) + (e.Y - c.Y) * (e.Y - c.Y));
        }

        public void DrawLine(out double row1, out double column1, out double row2, out double column2)
        {
            var p = Track((a, b, _) => new List<PointF> { a, b }, false);
            row1 = column1 = row2 = column2 = 0;
            if (p == null) return;
            row1 = p[0].Y; column1 = p[0].X; row2 = p[p.Count - 1].Y; column2 = p[p.Count - 1].X;
        }

        /// <summary>The dragged path closed as a filled polygon; null when cancelled with the right button.</summary>
        public HRegion DrawRegion()
        {
            var p = Track((a, b, path) => path.Concat(new[] { path[0] }).ToList(), true);
            if (p == null) return null;
            return new HRegion(Rgn.Polygon(p.Select(q => (double)q.Y).ToList(), p.Select(q => (double)q.X).ToList()));
        }
    }
}
