// Stand-in for HALCON's HalconDotNet (control tuples: HTuple, HalconException), written for this
// program. Only the members its callers use are provided.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>Error raised by the stand-in operators.</summary>
    public class HalconException : Exception
    {
        public HalconException(string message) : base(message) { }
    }

    /// <summary>
    /// A tuple of control values. Each element is a long (integer), a double or a string.
    /// </summary>
    public class HTuple
    {
        internal readonly List<object> V;

        public HTuple() { V = new List<object>(); }
        public HTuple(int value) : this() { V.Add((long)value); }
        public HTuple(long value) : this() { V.Add(value); }
        public HTuple(double value) : this() { V.Add(value); }
        public HTuple(string value) : this() { V.Add(value ?? ""); }
        public HTuple(double[] values) : this() { foreach (var d in values) V.Add(d); }
        internal HTuple(IEnumerable<object> values) { V = new List<object>(values); }

        internal static HTuple Of(IEnumerable<double> values) => new HTuple(values.Select(d => (object)d));
        internal static HTuple Of(IEnumerable<long> values) => new HTuple(values.Select(d => (object)d));

        /// <summary>Element i as a one-element tuple; writing past the end extends the tuple with zeros.</summary>
        public HTuple this[int index]
        {
            get
            {
                if (index < 0 || index >= V.Count) throw new HalconException($"HTuple index {index} out of range (length {V.Count})");
                return new HTuple(new[] { V[index] });
            }
            set
            {
                if (index < 0) throw new HalconException("negative HTuple index");
                while (V.Count <= index) V.Add(0L);
                V[index] = value.First();
            }
        }

        public int TupleLength() => V.Count;

        public HTuple TupleConcat(HTuple other) => new HTuple(V.Concat(other.V));

        /// <summary>Degrees to radians, element by element.</summary>
        public HTuple TupleRad() => Of(V.Select(o => Num(o) * Math.PI / 180.0));

        public double D => Num(First());
        public int I => checked((int)L);
        public long L
        {
            get
            {
                object o = First();
                if (o is long l) return l;
                if (o is double d) return (long)d;
                return long.Parse((string)o, CultureInfo.InvariantCulture);
            }
        }
        public string S => First() is string s ? s : Format(First());

        internal double DoubleAt(int i) => Num(V[i]);
        internal double[] ToDoubles() => V.Select(Num).ToArray();

        private object First()
        {
            if (V.Count == 0) throw new HalconException("empty HTuple has no value");
            return V[0];
        }

        private static double Num(object o)
        {
            if (o is long l) return l;
            if (o is double d) return d;
            if (double.TryParse((string)o, NumberStyles.Float, CultureInfo.InvariantCulture, out double p)) return p;
            throw new HalconException($"HTuple element \"{o}\" is not a number");
        }

        private static string Format(object o)
        {
            if (o is double d)
            {
                string s = d.ToString("R", CultureInfo.InvariantCulture);
                return (s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) ? s + ".0" : s;
            }
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        /// <summary>A one-element tuple prints its element; otherwise [a,b,...].</summary>
        public override string ToString()
        {
            if (V.Count == 1) return Format(V[0]);
            return "[" + string.Join(",", V.Select(o => o is string s ? "\"" + s + "\"" : Format(o))) + "]";
        }

        public static implicit operator HTuple(int v) => new HTuple(v);
        public static implicit operator HTuple(long v) => new HTuple(v);
        public static implicit operator HTuple(double v) => new HTuple(v);
        public static implicit operator HTuple(string v) => new HTuple(v);
        public static implicit operator double(HTuple t) => t.D;
        public static implicit operator long(HTuple t) => t.L;

        // Element-wise product; a one-element operand is applied to every element of the other.
        private static HTuple Mul(HTuple a, HTuple b)
        {
            // HALCON raises an error when both tuples have more than one element and their lengths
            // differ. This stub instead multiplies only the first min(length) pairs, so lengths 3
            // and 2 give a 2-element result.
            int n = (a.V.Count == 1 || b.V.Count == 1) ? Math.Max(a.V.Count, b.V.Count) : Math.Min(a.V.Count, b.V.Count);
            if (a.V.Count == 0 || b.V.Count == 0) n = 0;
            var r = new List<object>(n);
            for (int i = 0; i < n; i++)
            {
                object x = a.V[a.V.Count == 1 ? 0 : i], y = b.V[b.V.Count == 1 ? 0 : i];
                if (x is long lx && y is long ly) r.Add(lx * ly);
                else r.Add(Num(x) * Num(y));
            }
            return new HTuple(r);
        }
        public static HTuple operator *(HTuple a, double b) => Mul(a, b);

        // Comparisons use the lexicographic order of the elements.
        private static int Cmp(HTuple a, HTuple b)
        {
            for (int i = 0; i < Math.Min(a.V.Count, b.V.Count); i++)
            {
                object x = a.V[i], y = b.V[i];
                int c = (x is string sx && y is string sy) ? string.CompareOrdinal(sx, sy) : Num(x).CompareTo(Num(y));
                if (c != 0) return c;
            }
            return a.V.Count.CompareTo(b.V.Count);
        }
        public static bool operator >(HTuple a, int b) => Cmp(a, b) > 0;
        public static bool operator <(HTuple a, int b) => Cmp(a, b) < 0;
    }
}
