// Stand-in for HALCON's HalconDotNet (HRegion: region tuples and their operators), written for this
// program. Each object of the tuple is an Rgn (runs); operators work object by object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    public class HRegion : HObject
    {
        public HRegion() { }

        /// <summary>Converts any iconic object: regions are kept, images become their domains.</summary>
        public HRegion(HObject obj) : base(obj.Need().Select(ToRgn)) { }

        internal HRegion(IEnumerable<object> items) : base(items) { }
        internal HRegion(Rgn single) : base(new object[] { single }) { }

        private static object ToRgn(object item)
        {
            if (item is Rgn) return item;
            if (item is ImageData im) return im.DomainOrFull;
            throw new HalconException("object cannot be converted to a region");
        }

        internal List<Rgn> Rgns => Need().ConvertAll(o => (Rgn)o);
        /// <summary>Union of all objects, merged pairwise (a balanced tree keeps it fast for many objects).</summary>
        internal Rgn Merged
        {
            get
            {
                var list = Rgns;
                while (list.Count > 1)
                {
                    var next = new List<Rgn>();
                    for (int i = 0; i < list.Count; i += 2) next.Add(i + 1 < list.Count ? Rgn.Union(list[i], list[i + 1]) : list[i]);
                    list = next;
                }
                return list.Count == 0 ? Rgn.Empty : list[0];
            }
        }
        private HRegion Each(Func<Rgn, Rgn> f) => new HRegion(Rgns.Select(r => (object)f(r)));

        // ---- creation ----
        public void GenEmptyRegion() => Items = new List<object> { Rgn.Empty };
        public void GenRectangle1(double row1, double column1, double row2, double column2) =>
            Items = new List<object> { Rgn.Rectangle(row1, column1, row2, column2) };
        public void GenRectangle2(double row, double column, double phi, double length1, double length2) =>
            Items = new List<object> { Rgn.Rectangle2(row, column, phi, length1, length2) };
        public void GenCircle(double row, double column, double radius) =>
            Items = new List<object> { Rgn.Circle(row, column, radius) };
        public void GenRegionLine(double beginRow, double beginCol, double endRow, double endCol) =>
            Items = new List<object> { Rgn.Line(beginRow, beginCol, endRow, endCol) };

        // ---- tuple handling ----
        public HRegion SelectObj(int index) => new HRegion(Range(index, 1));
        public HRegion ConcatObj(HRegion other) => new HRegion(Concat(other));
        public HRegion Clone() => new HRegion(Need());

        // ---- set operations ----
        public HRegion Union1() => new HRegion(Merged);
        public HRegion Union2(HRegion other) { var o = other.Merged; return Each(r => Rgn.Union(r, o)); }
        public HRegion Difference(HRegion other) { var o = other.Merged; return Each(r => Rgn.Difference(r, o)); }
        public HRegion Connection() => new HRegion(Rgns.SelectMany(r => r.Components(true)).Cast<object>());

        // ---- features ----
        /// <summary>Area of each object.</summary>
        public HTuple Area => HTuple.Of(Rgns.Select(r => r.Area));

        public HTuple AreaCenter(out HTuple row, out HTuple column)
        {
            var rs = Rgns;
            var rr = new double[rs.Count]; var cc = new double[rs.Count];
            for (int i = 0; i < rs.Count; i++) rs[i].Center(out rr[i], out cc[i]);
            row = new HTuple(rr); column = new HTuple(cc);
            return HTuple.Of(rs.Select(r => r.Area));
        }

        /// <summary>Area and centre of the first object.</summary>
        public double AreaCenter(out double row, out double column)
        {
            var r = Rgns.FirstOrDefault() ?? Rgn.Empty;
            r.Center(out row, out column);
            return r.Area;
        }

        /// <summary>Keeps the objects whose feature lies in [min, max]; only "area" is known.</summary>
        public HRegion SelectShape(string features, string operation, double min, double max)
        {
            if (features != "area") throw new HalconException($"SelectShape: feature \"{features}\" not supported by the stand-in");
            return new HRegion(Rgns.Where(r => r.Area >= min && r.Area <= max).Cast<object>());
        }

        /// <summary>Smallest and largest distance from the point to the pixels of all objects (0 inside).</summary>
        public void DistancePr(double row, double column, out double distanceMin, out double distanceMax)
        {
            // HALCON gives one distance pair per object of the tuple. This stub folds all objects
            // into a single minimum and maximum.
            double dmin = double.MaxValue, dmax = 0;
            foreach (var g in Rgns)
                for (int i = 0; i < g.N; i++)
                {
                    double dr = g.R[i] - row, near = Math.Min(Math.Max(column, g.C1[i]), g.C2[i]) - column;
                    double far = Math.Max(Math.Abs(g.C1[i] - column), Math.Abs(g.C2[i] - column));
                    dmin = Math.Min(dmin, Math.Sqrt(dr * dr + near * near));
                    dmax = Math.Max(dmax, Math.Sqrt(dr * dr + far * far));
                }
            distanceMin = dmin == double.MaxValue ? 0 : dmin;
            distanceMax = dmax;
        }

        // ---- morphology ----
        public HRegion DilationCircle(double radius) { var se = Rgn.CircleSE(radius); return Each(r => r.Dilate(se)); }
        public HRegion ErosionCircle(double radius) { var se = Rgn.CircleSE(radius); return Each(r => r.Erode(se)); }
        public HRegion OpeningCircle(double radius) { var se = Rgn.CircleSE(radius); return Each(r => r.Erode(se).Dilate(se)); }
        public HRegion ClosingCircle(double radius) { var se = Rgn.CircleSE(radius); return Each(r => r.Dilate(se).Erode(se)); }
        public HRegion DilationRectangle1(double width, double height)
        {
            var se = Rgn.RectSE((int)Math.Round(width), (int)Math.Round(height));
            return Each(r => r.Dilate(se));
        }

        public HRegion FillUp() => Each(r => r.FillHoles(a => true));

        /// <summary>Fills only the holes whose feature ("area") lies in [min, max].</summary>
        public HRegion FillUpShape(string feature, double min, double max)
        {
            if (feature != "area") throw new HalconException($"FillUpShape: feature \"{feature}\" not supported by the stand-in");
            return Each(r => r.FillHoles(a => a >= min && a <= max));
        }

        /// <summary>
        /// The interpolate argument is ignored here. In HALCON it chooses between the
        /// 'nearest_neighbor' and 'constant' ways of mapping the region.
        /// </summary>
        public HRegion AffineTransRegion(HHomMat2D homMat2D, string interpolate) => Each(r => r.Affine(homMat2D.M));

        /// <summary>Outer border of every connected part of every object as a closed contour.</summary>
        public HXLDCont GenContourRegionXld(string mode)
        {
            // The mode argument is ignored, and only the outer border of each part is traced. In
            // HALCON the 'border_holes' mode would also return a contour for each hole.
            var res = new List<object>();
            foreach (var g in Rgns)
                foreach (var part in g.Components(true))
                {
                    var pts = part.TraceBorder();
                    res.Add(new Cont(pts.Select(p => p.r).ToArray(), pts.Select(p => p.c).ToArray()));
                }
            return new HXLDCont(res);
        }

        // ---- files: the stand-in's own format, whatever the extension ----
        private const string Magic = "HRG1";

        public void WriteRegion(string fileName)
        {
            var rs = Rgns;
            using (var w = new BinaryWriter(File.Create(FixPath(fileName))))
            {
                w.Write(Magic.ToCharArray());
                w.Write(rs.Count);
                foreach (var r in rs) r.Write(w);
            }
        }

        public void ReadRegion(string fileName)
        {
            using (var rd = new BinaryReader(File.OpenRead(FixPath(fileName))))
            {
                if (new string(rd.ReadChars(4)) != Magic) throw new HalconException($"ReadRegion: {fileName} is not a region file of the stand-in");
                int n = rd.ReadInt32();
                var items = new List<object>(n);
                for (int i = 0; i < n; i++) items.Add(Rgn.Read(rd));
                Items = items;
            }
        }
    }
}
