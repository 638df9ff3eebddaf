// Stand-in for HALCON's HalconDotNet (internal run-length region engine behind HRegion), written
// for this program. Regions are runs (row, colStart, colEnd), sorted by row then column, never
// overlapping or touching within a row.
using System;
using System.Collections.Generic;

namespace HalconDotNet
{
    internal sealed class Rgn
    {
        internal readonly int[] R, C1, C2;
        internal readonly int N;
        internal static readonly Rgn Empty = new Rgn(new int[0], new int[0], new int[0], 0);

        private Rgn(int[] r, int[] c1, int[] c2, int n) { R = r; C1 = c1; C2 = c2; N = n; }

        /// <summary>Collects runs given in (row, colStart) order and merges overlapping/touching ones.</summary>
        internal sealed class Builder
        {
            int[] r = new int[16], a = new int[16], b = new int[16];
            int n;
            public void Add(int row, int c1, int c2)
            {
                if (c2 < c1) return;
                if (n > 0 && r[n - 1] == row && c1 <= b[n - 1] + 1)
                {
                    if (c2 > b[n - 1]) b[n - 1] = c2;
                    return;
                }
                if (n == r.Length)
                {
                    Array.Resize(ref r, n * 2); Array.Resize(ref a, n * 2); Array.Resize(ref b, n * 2);
                }
                r[n] = row; a[n] = c1; b[n] = c2; n++;
            }
            public Rgn Build() => n == 0 ? Empty : new Rgn(r, a, b, n);
        }

        internal static Rgn FromUnsorted(List<(int r, int c1, int c2)> runs)
        {
            runs.Sort((x, y) => x.r != y.r ? x.r.CompareTo(y.r) : x.c1.CompareTo(y.c1));
            var bld = new Builder();
            foreach (var t in runs) bld.Add(t.r, t.c1, t.c2);
            return bld.Build();
        }

        internal long Area
        {
            get { long s = 0; for (int i = 0; i < N; i++) s += C2[i] - C1[i] + 1; return s; }
        }

        internal void Center(out double row, out double col)
        {
            double sr = 0, sc = 0, a = 0;
            for (int i = 0; i < N; i++)
            {
                double len = C2[i] - C1[i] + 1;
                a += len; sr += R[i] * len; sc += (C1[i] + C2[i]) * 0.5 * len;
            }
            row = a > 0 ? sr / a : 0; col = a > 0 ? sc / a : 0;
        }

        /// <summary>Bounding box; false when empty.</summary>
        internal bool Box(out int r0, out int c0, out int r1, out int c1)
        {
            r0 = c0 = r1 = c1 = 0;
            if (N == 0) return false;
            r0 = R[0]; r1 = R[N - 1]; c0 = int.MaxValue; c1 = int.MinValue;
            for (int i = 0; i < N; i++) { if (C1[i] < c0) c0 = C1[i]; if (C2[i] > c1) c1 = C2[i]; }
            return true;
        }

        // ---- set operations (linear merges) ----

        internal static Rgn Union(Rgn a, Rgn b)
        {
            if (a.N == 0) return b;
            if (b.N == 0) return a;
            var bld = new Builder();
            int i = 0, j = 0;
            while (i < a.N || j < b.N)
            {
                bool takeA = j >= b.N || (i < a.N && (a.R[i] < b.R[j] || (a.R[i] == b.R[j] && a.C1[i] <= b.C1[j])));
                if (takeA) { bld.Add(a.R[i], a.C1[i], a.C2[i]); i++; }
                else { bld.Add(b.R[j], b.C1[j], b.C2[j]); j++; }
            }
            return bld.Build();
        }

        internal static Rgn Intersect(Rgn a, Rgn b)
        {
            var bld = new Builder();
            int i = 0, j = 0;
            while (i < a.N && j < b.N)
            {
                if (a.R[i] != b.R[j]) { if (a.R[i] < b.R[j]) i++; else j++; continue; }
                int lo = Math.Max(a.C1[i], b.C1[j]), hi = Math.Min(a.C2[i], b.C2[j]);
                if (lo <= hi) bld.Add(a.R[i], lo, hi);
                if (a.C2[i] < b.C2[j]) i++; else j++;
            }
            return bld.Build();
        }

        internal static Rgn Difference(Rgn a, Rgn b)
        {
            var bld = new Builder();
            int k = 0;
            for (int i = 0; i < a.N; i++)
            {
                int row = a.R[i], s = a.C1[i], e = a.C2[i];
                while (k < b.N && (b.R[k] < row || (b.R[k] == row && b.C2[k] < s))) k++;
                int m = k;
                while (m < b.N && b.R[m] == row && b.C1[m] <= e)
                {
                    if (b.C1[m] > s) bld.Add(row, s, b.C1[m] - 1);
                    s = Math.Max(s, b.C2[m] + 1);
                    m++;
                }
                if (s <= e) bld.Add(row, s, e);
            }
            return bld.Build();
        }

        /// <summary>Runs mapped to (row+dr, c1+d1, c2+d2); dropped when they become empty.</summary>
        internal Rgn Shift(int dr, int d1, int d2)
        {
            var bld = new Builder();
            for (int i = 0; i < N; i++) bld.Add(R[i] + dr, C1[i] + d1, C2[i] + d2);
            return bld.Build();
        }

        /// <summary>The pixels of the box [r0..r1]x[c0..c1] not in this region.</summary>
        internal Rgn Complement(int r0, int c0, int r1, int c1)
        {
            var bld = new Builder();
            int i = 0;
            for (int row = r0; row <= r1; row++)
            {
                while (i < N && R[i] < row) i++;
                int s = c0;
                for (; i < N && R[i] == row; i++)
                {
                    if (C1[i] > s) bld.Add(row, s, Math.Min(C1[i] - 1, c1));
                    s = Math.Max(s, C2[i] + 1);
                }
                if (s <= c1) bld.Add(row, s, c1);
            }
            return bld.Build();
        }

        // ---- morphology; a structuring element is a list of rows (dr, lo, hi): column offsets lo..hi ----

        internal static List<(int dr, int lo, int hi)> CircleSE(double radius)
        {
            var se = new List<(int, int, int)>();
            if (radius < 0.5) radius = 0.5;
            int n = (int)Math.Floor(radius);
            for (int dr = -n; dr <= n; dr++)
            {
                int w = (int)Math.Floor(Math.Sqrt(radius * radius - dr * dr) + 1e-9);
                se.Add((dr, -w, w));
            }
            return se;
        }

        internal static List<(int dr, int lo, int hi)> RectSE(int width, int height)
        {
            width = Math.Max(1, width); height = Math.Max(1, height);
            var se = new List<(int, int, int)>();
            for (int dr = -(height / 2); dr <= (height - 1) / 2; dr++) se.Add((dr, -(width / 2), (width - 1) / 2));
            return se;
        }

        internal Rgn Dilate(List<(int dr, int lo, int hi)> se)
        {
            Rgn res = Empty;
            foreach (var s in se) res = Union(res, Shift(s.dr, s.lo, s.hi));
            return res;
        }

        internal Rgn Erode(List<(int dr, int lo, int hi)> se)
        {
            Rgn res = null;
            foreach (var s in se)
            {
                var part = Shift(-s.dr, -s.lo, -s.hi);
                res = res == null ? part : Intersect(res, part);
                if (res.N == 0) break;
            }
            return res ?? Empty;
        }

        // ---- components ----

        internal List<Rgn> Components(bool eightConnected)
        {
            var parent = new int[N];
            for (int i = 0; i < N; i++) parent[i] = i;
            int Find(int x) { while (parent[x] != x) { parent[x] = parent[parent[x]]; x = parent[x]; } return x; }
            int k = eightConnected ? 1 : 0;
            int prevS = 0, prevE = 0, cur = 0;
            while (cur < N)
            {
                int curE = cur;
                while (curE < N && R[curE] == R[cur]) curE++;
                if (prevE > prevS && R[prevS] == R[cur] - 1)
                {
                    int i = prevS, j = cur;
                    while (i < prevE && j < curE)
                    {
                        if (C1[j] <= C2[i] + k && C1[i] <= C2[j] + k)
                        {
                            int a = Find(i), b = Find(j);
                            if (a != b) parent[Math.Max(a, b)] = Math.Min(a, b);
                        }
                        if (C2[i] + k < C2[j]) i++; else j++;
                    }
                }
                prevS = cur; prevE = curE; cur = curE;
            }
            var index = new Dictionary<int, int>();
            var builders = new List<Builder>();
            for (int i = 0; i < N; i++)
            {
                int root = Find(i);
                if (!index.TryGetValue(root, out int c)) { c = builders.Count; index[root] = c; builders.Add(new Builder()); }
                builders[c].Add(R[i], C1[i], C2[i]);
            }
            return builders.ConvertAll(b => b.Build());
        }

        /// <summary>Fills the holes (4-connected background parts enclosed by the region) whose area passes the test.</summary>
        internal Rgn FillHoles(Func<long, bool> accept)
        {
            if (!Box(out int r0, out int c0, out int r1, out int c1)) return this;
            r0--; c0--; r1++; c1++;
            var holes = new List<(int, int, int)>();
            foreach (var part in Complement(r0, c0, r1, c1).Components(false))
            {
                part.Box(out int pr0, out int pc0, out int pr1, out int pc1);
                if (pr0 == r0 || pc0 == c0 || pr1 == r1 || pc1 == c1 || !accept(part.Area)) continue;
                for (int i = 0; i < part.N; i++) holes.Add((part.R[i], part.C1[i], part.C2[i]));
            }
            var res = Union(this, FromUnsorted(holes));
            return res;
        }

        // ---- generators ----

        internal static int Rnd(double v) => (int)Math.Floor(v + 0.5);

        internal static Rgn Rectangle(double r1, double c1, double r2, double c2)
        {
            var bld = new Builder();
            int a = Rnd(Math.Min(c1, c2)), b = Rnd(Math.Max(c1, c2));
            for (int r = Rnd(Math.Min(r1, r2)); r <= Rnd(Math.Max(r1, r2)); r++) bld.Add(r, a, b);
            return bld.Build();
        }

        internal static Rgn Circle(double row, double col, double radius)
        {
            var bld = new Builder();
            radius = Math.Max(radius, 0.5);
            for (int r = (int)Math.Ceiling(row - radius); r <= (int)Math.Floor(row + radius); r++)
            {
                double dx = Math.Sqrt(Math.Max(0, radius * radius - (r - row) * (r - row)));
                bld.Add(r, (int)Math.Ceiling(col - dx - 1e-9), (int)Math.Floor(col + dx + 1e-9));
            }
            return bld.Build();
        }

        /// <summary>Rotated rectangle: |along phi| &lt;= len1 and |across| &lt;= len2 around the centre.</summary>
        internal static Rgn Rectangle2(double row, double col, double phi, double len1, double len2)
        {
            double cs = Math.Cos(phi), sn = Math.Sin(phi);
            double ext = Math.Abs(len1 * sn) + Math.Abs(len2 * cs);
            var bld = new Builder();
            for (int r = (int)Math.Ceiling(row - ext - 1e-9); r <= (int)Math.Floor(row + ext + 1e-9); r++)
            {
                double dr = r - row, lo = double.NegativeInfinity, hi = double.PositiveInfinity;
                // along = dc*cos - dr*sin, across = dc*sin + dr*cos
                if (!Slab(cs, -dr * sn, len1, ref lo, ref hi) || !Slab(sn, dr * cs, len2, ref lo, ref hi)) continue;
                bld.Add(r, (int)Math.Ceiling(col + lo - 1e-9), (int)Math.Floor(col + hi + 1e-9));
            }
            return bld.Build();
        }

        // Narrows [lo,hi] to the x with |a*x + b| <= len; false when nothing is left.
        private static bool Slab(double a, double b, double len, ref double lo, ref double hi)
        {
            if (Math.Abs(a) < 1e-12) return Math.Abs(b) <= len + 1e-9;
            double x1 = (-len - b) / a, x2 = (len - b) / a;
            lo = Math.Max(lo, Math.Min(x1, x2)); hi = Math.Min(hi, Math.Max(x1, x2));
            return lo <= hi + 1e-9;
        }

        internal static Rgn Line(double r1, double c1, double r2, double c2)
        {
            int x0 = Rnd(c1), y0 = Rnd(r1), x1 = Rnd(c2), y1 = Rnd(r2);
            int dx = Math.Abs(x1 - x0), dy = -Math.Abs(y1 - y0), sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1, err = dx + dy;
            var runs = new List<(int, int, int)>();
            while (true)
            {
                runs.Add((y0, x0, x0));
                if (x0 == x1 && y0 == y1) break;
                int e2 = 2 * err;
                if (e2 >= dy) { err += dy; x0 += sx; }
                if (e2 <= dx) { err += dx; y0 += sy; }
            }
            return FromUnsorted(runs);
        }

        /// <summary>Pixels whose centres lie inside the closed polygon (even-odd rule), plus its outline.</summary>
        internal static Rgn Polygon(IList<double> rows, IList<double> cols)
        {
            int n = rows.Count;
            if (n == 0) return Empty;
            var runs = new List<(int, int, int)>();
            double minR = double.MaxValue, maxR = double.MinValue;
            for (int i = 0; i < n; i++) { minR = Math.Min(minR, rows[i]); maxR = Math.Max(maxR, rows[i]); }
            var xs = new List<double>();
            for (int r = (int)Math.Ceiling(minR); r <= (int)Math.Floor(maxR); r++)
            {
                xs.Clear();
                for (int i = 0, j = n - 1; i < n; j = i++)
                {
                    double ya = rows[j], yb = rows[i];
                    if ((ya <= r && yb > r) || (yb <= r && ya > r))
                        xs.Add(cols[j] + (r - ya) / (yb - ya) * (cols[i] - cols[j]));
                }
                xs.Sort();
                for (int k = 0; k + 1 < xs.Count; k += 2)
                    if (Math.Ceiling(xs[k]) <= Math.Floor(xs[k + 1])) runs.Add((r, (int)Math.Ceiling(xs[k]), (int)Math.Floor(xs[k + 1])));
            }
            var res = FromUnsorted(runs);
            for (int i = 0, j = n - 1; i < n; j = i++) res = Union(res, Line(rows[j], cols[j], rows[i], cols[i]));
            return res;
        }

        /// <summary>Affine transform of pixel centres (row' = m0*row + m1*col + m2, col' = m3*row + m4*col + m5), nearest neighbour.</summary>
        internal Rgn Affine(double[] m)
        {
            if (!Box(out int r0, out int c0, out int r1, out int c1)) return this;
            if (m[0] == 1 && m[1] == 0 && m[3] == 0 && m[4] == 1 && m[2] == Math.Round(m[2]) && m[5] == Math.Round(m[5]))
                return Shift((int)m[2], (int)m[5], (int)m[5]);
            double det = m[0] * m[4] - m[1] * m[3];
            if (Math.Abs(det) < 1e-12) throw new HalconException("AffineTransRegion: matrix is singular");
            double i0 = m[4] / det, i1 = -m[1] / det, i3 = -m[3] / det, i4 = m[0] / det;
            int w = c1 - c0 + 1, h = r1 - r0 + 1;
            var mask = ToMask(r0, c0, w, h);
            double tr0 = double.MaxValue, tr1 = double.MinValue, tc0 = double.MaxValue, tc1 = double.MinValue;
            foreach (var (pr, pc) in new[] { (r0 - 0.5, c0 - 0.5), (r0 - 0.5, c1 + 0.5), (r1 + 0.5, c0 - 0.5), (r1 + 0.5, c1 + 0.5) })
            {
                double tr = m[0] * pr + m[1] * pc + m[2], tc = m[3] * pr + m[4] * pc + m[5];
                tr0 = Math.Min(tr0, tr); tr1 = Math.Max(tr1, tr); tc0 = Math.Min(tc0, tc); tc1 = Math.Max(tc1, tc);
            }
            var bld = new Builder();
            for (int r = (int)Math.Floor(tr0); r <= (int)Math.Ceiling(tr1); r++)
            {
                double dr = r - m[2];
                int start = int.MinValue;
                int cEnd = (int)Math.Ceiling(tc1);
                for (int c = (int)Math.Floor(tc0); c <= cEnd + 1; c++)
                {
                    bool inside = false;
                    if (c <= cEnd)
                    {
                        double dc = c - m[5];
                        int sr = Rnd(i0 * dr + i1 * dc) - r0, sc = Rnd(i3 * dr + i4 * dc) - c0;
                        inside = sr >= 0 && sr < h && sc >= 0 && sc < w && mask[sr * w + sc];
                    }
                    if (inside && start == int.MinValue) start = c;
                    else if (!inside && start != int.MinValue) { bld.Add(r, start, c - 1); start = int.MinValue; }
                }
            }
            return bld.Build();
        }

        internal bool[] ToMask(int r0, int c0, int w, int h)
        {
            var mask = new bool[w * h];
            for (int i = 0; i < N; i++)
            {
                int rr = R[i] - r0;
                if (rr < 0 || rr >= h) continue;
                for (int c = Math.Max(C1[i], c0); c <= Math.Min(C2[i], c0 + w - 1); c++) mask[rr * w + c - c0] = true;
            }
            return mask;
        }

        /// <summary>Outer border of one 8-connected component through its border pixel centres (Moore tracing), closed.</summary>
        internal List<(double r, double c)> TraceBorder()
        {
            var pts = new List<(double, double)>();
            if (!Box(out int r0, out int c0, out int r1, out int c1)) return pts;
            int w = c1 - c0 + 3, h = r1 - r0 + 3;
            var mask = ToMask(r0 - 1, c0 - 1, w, h);
            int[] dr = { 0, -1, -1, -1, 0, 1, 1, 1 }, dc = { -1, -1, 0, 1, 1, 1, 0, -1 };
            int start = (R[0] - r0 + 1) * w + (C1[0] - c0 + 1);
            int cur = start, back = start - 1, second = -1;
            pts.Add((R[0], C1[0]));
            for (int guard = 0; guard < 4 * (w * h) + 16; guard++)
            {
                int br = back / w - cur / w, bc = back % w - cur % w, k = 0;
                while (dr[k] != br || dc[k] != bc) k++;
                int next = -1, prev = back;
                for (int i = 1; i <= 8; i++)
                {
                    int d = (k + i) % 8, p = cur + dr[d] * w + dc[d];
                    if (mask[p]) { next = p; break; }
                    prev = p;
                }
                if (next < 0) break;
                if (cur == start && next == second) break;
                if (second < 0) second = next;
                back = prev; cur = next;
                pts.Add((cur / w + r0 - 1, cur % w + c0 - 1));
            }
            return pts;
        }

        // ---- file format: "HRG1", int32 run count, then int32 triples (row, colStart, colEnd) ----
        internal void Write(System.IO.BinaryWriter w)
        {
            w.Write(N);
            for (int i = 0; i < N; i++) { w.Write(R[i]); w.Write(C1[i]); w.Write(C2[i]); }
        }

        internal static Rgn Read(System.IO.BinaryReader rd)
        {
            int n = rd.ReadInt32();
            var runs = new List<(int, int, int)>(n);
            for (int i = 0; i < n; i++) runs.Add((rd.ReadInt32(), rd.ReadInt32(), rd.ReadInt32()));
            return FromUnsorted(runs);
        }
    }
}
