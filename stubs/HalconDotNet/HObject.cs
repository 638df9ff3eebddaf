// Stand-in for HALCON's HalconDotNet (iconic object tuples: HObject, HXLDCont, HHomMat2D), written
// for this program. An object is a tuple of immutable items (regions, images or contours), so
// copies may share items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    public class HObject : IDisposable
    {
        /// <summary>The items of the tuple; null while the object is not initialised.</summary>
        internal List<object> Items;

        public HObject() { }
        internal HObject(IEnumerable<object> items) { Items = items.ToList(); }

        public bool IsInitialized() => Items != null;

        public int CountObj() => Items?.Count ?? 0;

        internal List<object> Need()
        {
            if (Items == null) throw new HalconException("uninitialized iconic object");
            return Items;
        }

        /// <summary>Items index..index+count-1 (1-based); count -1 means up to the end.</summary>
        internal List<object> Range(int index, int count)
        {
            var items = Need();
            if (index < 1 || index > items.Count) throw new HalconException($"object index {index} out of range 1..{items.Count}");
            if (count < 0 || index - 1 + count > items.Count) count = items.Count - index + 1;
            return items.GetRange(index - 1, count);
        }

        internal List<object> Concat(HObject other) => (Items ?? new List<object>()).Concat(other?.Items ?? new List<object>()).ToList();

        public void Dispose()
        {
            Items = null;
        }

        internal static string FixPath(string path)
        {
            if (path == null) throw new HalconException("no file name given");
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }

    /// <summary>One XLD contour: points (row, col).</summary>
    internal sealed class Cont
    {
        internal readonly double[] R, C;
        internal Cont(double[] r, double[] c) { R = r; C = c; }
    }

    /// <summary>XLD contours.</summary>
    public class HXLDCont : HObject
    {
        public HXLDCont() { }
        internal HXLDCont(IEnumerable<object> items) : base(items) { }

        /// <summary>
        /// Reads contours from the stand-in's text file: one contour per line, points written as
        /// "row,col" separated by blanks, e.g. "10.5,20 10.5,40 30,40". Empty lines and lines
        /// starting with '#' are skipped.
        /// </summary>
        public void ReadObject(string fileName)
        {
            var items = new List<object>();
            foreach (var line in File.ReadAllLines(FixPath(fileName)))
            {
                string t = line.Trim();
                if (t.Length == 0 || t.StartsWith("#")) continue;
                var rows = new List<double>(); var cols = new List<double>();
                foreach (var p in t.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var rc = p.Split(',');
                    if (rc.Length != 2) throw new HalconException($"ReadObject: bad point \"{p}\" in {fileName}");
                    rows.Add(double.Parse(rc[0], CultureInfo.InvariantCulture));
                    cols.Add(double.Parse(rc[1], CultureInfo.InvariantCulture));
                }
                items.Add(new Cont(rows.ToArray(), cols.ToArray()));
            }
            Items = items;
        }

        public HXLDCont AffineTransContourXld(HHomMat2D homMat2D) => homMat2D.AffineTransContourXld(this);

        public HXLDCont CopyObj(int index, int count) => new HXLDCont(Range(index, count));
    }

    /// <summary>2D homogeneous matrix: row' = m0*row + m1*col + m2, col' = m3*row + m4*col + m5.</summary>
    public class HHomMat2D
    {
        internal double[] M = { 1, 0, 0, 0, 1, 0 };

        public HHomMat2D() { }

        /// <summary>
        /// Rigid transform that moves point (row1, col1) to (row2, col2) and turns by angle2 - angle1
        /// (radians, counter-clockwise as seen on screen).
        /// </summary>
        public void VectorAngleToRigid(HTuple row1, HTuple column1, HTuple angle1, HTuple row2, HTuple column2, HTuple angle2)
        {
            double t = angle2.D - angle1.D, cs = Math.Cos(t), sn = Math.Sin(t);
            double r1 = row1.D, c1 = column1.D;
            M = new[] { cs, -sn, row2.D - (cs * r1 - sn * c1), sn, cs, column2.D - (sn * r1 + cs * c1) };
        }

        internal (double r, double c) Apply(double r, double c) => (M[0] * r + M[1] * c + M[2], M[3] * r + M[4] * c + M[5]);

        public HXLDCont AffineTransContourXld(HXLDCont contours)
        {
            var res = new List<object>();
            foreach (var item in contours.Need())
            {
                if (!(item is Cont k)) { res.Add(item); continue; }
                var r = new double[k.R.Length]; var c = new double[k.R.Length];
                for (int i = 0; i < r.Length; i++) (r[i], c[i]) = Apply(k.R[i], k.C[i]);
                res.Add(new Cont(r, c));
            }
            return new HXLDCont(res);
        }
    }
}
