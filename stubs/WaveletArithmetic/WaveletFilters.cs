// Stand-in part of the WaveletArithmetic library that WaveletChat (211) uses: the filter banks of
// the wavelets in WaveFilter, built from their defining polynomials (Daubechies and symlets by
// spectral factorisation, the spline biorthogonal family and CDF 9/7 from the binomial
// polynomial, coiflets from their moment conditions by Newton's method).
using System;
using System.Collections.Generic;
using System.Numerics;

namespace WaveletArithmetic
{
    /// <summary>Analysis (h) and synthesis (hr) low-pass filters in correlation form with their
    /// first index; the high-pass pair follows from them.</summary>
    internal class FilterBank
    {
        public double[] H; public int HStart;
        public double[] Hr; public int HrStart;
        public double[] G; public int GStart;
        public double[] Gr; public int GrStart;

        public FilterBank(double[] h, int hStart, double[] hr, int hrStart)
        {
            H = h; HStart = hStart; Hr = hr; HrStart = hrStart;
            // g[n] = (-1)^n hr[1-n], gr[n] = (-1)^n h[1-n]
            G = Mirror(hr, hrStart, out GStart);
            Gr = Mirror(h, hStart, out GrStart);
        }

        private static double[] Mirror(double[] f, int start, out int outStart)
        {
            int last = start + f.Length - 1;
            outStart = 1 - last;
            double[] r = new double[f.Length];
            for (int i = 0; i < f.Length; i++)
            {
                int n = outStart + i;
                r[i] = ((n & 1) == 0 ? 1 : -1) * f[1 - n - start];
            }
            return r;
        }
    }

    internal static class WaveletFilters
    {
        private static readonly Dictionary<WaveFilter, FilterBank> cache = new Dictionary<WaveFilter, FilterBank>();
        private static readonly double Sqrt2 = Math.Sqrt(2.0);

        public static FilterBank Get(WaveFilter filter)
        {
            lock (cache)
            {
                FilterBank bank;
                if (!cache.TryGetValue(filter, out bank))
                {
                    bank = Build(filter);
                    cache[filter] = bank;
                }
                return bank;
            }
        }

        private static FilterBank Build(WaveFilter filter)
        {
            string name = filter.ToString().ToLowerInvariant();
            if (name == "haar")
            {
                return Orthogonal(Daubechies(1));
            }
            if (name.StartsWith("db"))
            {
                return Orthogonal(Daubechies(int.Parse(name.Substring(2))));
            }
            if (name.StartsWith("sym"))
            {
                return Orthogonal(Symlet(int.Parse(name.Substring(3))));
            }
            if (name.StartsWith("coif"))
            {
                return Orthogonal(Coiflet(int.Parse(name.Substring(4))));
            }
            if (filter == WaveFilter.bior4_4 || filter == WaveFilter.bior9_7)
            {
                return Cdf97();
            }
            string[] orders = name.Substring(4).Split('_');
            return SplineBiorthogonal(int.Parse(orders[0]), int.Parse(orders[1]));
        }

        private static FilterBank Orthogonal(double[] h)
        {
            return new FilterBank(h, 0, h, 0);
        }

        #region Laurent polynomials (coefficient array and lowest power)
        private static double[] Mul(double[] a, double[] b)
        {
            double[] r = new double[a.Length + b.Length - 1];
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++)
                    r[i + j] += a[i] * b[j];
            return r;
        }

        private static double[] Pow(double[] a, int n)
        {
            double[] r = new double[] { 1.0 };
            for (int i = 0; i < n; i++) r = Mul(r, a);
            return r;
        }

        private static double[] Add(double[] a, int aStart, double[] b, int bStart, out int start)
        {
            start = Math.Min(aStart, bStart);
            int end = Math.Max(aStart + a.Length, bStart + b.Length);
            double[] r = new double[end - start];
            for (int i = 0; i < a.Length; i++) r[aStart - start + i] += a[i];
            for (int i = 0; i < b.Length; i++) r[bStart - start + i] += b[i];
            return r;
        }

        private static double[] Normalize(double[] a)
        {
            double s = 0;
            foreach (double v in a) s += v;
            double[] r = new double[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = a[i] * Sqrt2 / s;
            return r;
        }

        private static double Binomial(int n, int k)
        {
            double r = 1;
            for (int i = 1; i <= k; i++) r = r * (n - k + i) / i;
            return r;
        }
        #endregion

        /// <summary>Roots of the real polynomial sum c[k] y^k (Durand-Kerner, then Newton polish).</summary>
        private static Complex[] Roots(double[] c)
        {
            int n = c.Length - 1;
            Complex[] r = new Complex[n];
            Complex seed = new Complex(0.4, 0.9);
            for (int i = 0; i < n; i++) r[i] = Complex.Pow(seed, i);
            for (int iter = 0; iter < 2000; iter++)
            {
                double change = 0;
                for (int i = 0; i < n; i++)
                {
                    Complex den = c[n];
                    for (int j = 0; j < n; j++) if (j != i) den *= r[i] - r[j];
                    Complex delta = Eval(c, r[i]) / den;
                    r[i] -= delta;
                    change = Math.Max(change, delta.Magnitude);
                }
                if (change < 1e-15) break;
            }
            return r;
        }

        private static Complex Eval(double[] c, Complex y)
        {
            Complex v = 0;
            for (int k = c.Length - 1; k >= 0; k--) v = v * y + c[k];
            return v;
        }

        /// <summary>Q(y) = sum C(N-1+k, k) y^k, the Daubechies polynomial.</summary>
        private static double[] DaubechiesQ(int n)
        {
            double[] q = new double[n];
            for (int k = 0; k < n; k++) q[k] = Binomial(n - 1 + k, k);
            return q;
        }

        /// <summary>z-roots of one y-root: z + 1/z = 2 - 4y; the one inside the unit circle first.</summary>
        private static Complex InsideRoot(Complex y)
        {
            Complex b = 2.0 - 4.0 * y;
            Complex s = Complex.Sqrt(b * b / 4.0 - 1.0);
            Complex z1 = b / 2.0 + s, z2 = b / 2.0 - s;
            return z1.Magnitude < z2.Magnitude ? z1 : z2;
        }

        private static double[] FromZeros(int n, IList<Complex> zeros)
        {
            Complex[] p = new Complex[] { 1.0 };
            List<Complex> all = new List<Complex>(zeros);
            for (int i = 0; i < n; i++) all.Add(-1.0);
            foreach (Complex z in all)
            {
                Complex[] q = new Complex[p.Length + 1];
                for (int i = 0; i < p.Length; i++)
                {
                    q[i + 1] += p[i];
                    q[i] -= z * p[i];
                }
                p = q;
            }
            double[] h = new double[p.Length];
            for (int i = 0; i < p.Length; i++) h[i] = p[i].Real;
            return Normalize(h);
        }

        private static double[] Daubechies(int n)
        {
            List<Complex> zeros = new List<Complex>();
            if (n > 1)
            {
                foreach (Complex y in Roots(DaubechiesQ(n))) zeros.Add(InsideRoot(y));
            }
            return FromZeros(n, zeros);
        }

        /// <summary>Symlets: of the 2^k choices of z-roots, the one with the most linear phase.</summary>
        private static double[] Symlet(int n)
        {
            Complex[] ys = n > 1 ? Roots(DaubechiesQ(n)) : new Complex[0];
            // groups: a real y-root alone, a complex pair together
            List<Complex> groups = new List<Complex>();
            foreach (Complex y in ys)
            {
                if (Math.Abs(y.Imaginary) < 1e-9) groups.Add(new Complex(y.Real, 0));
                else if (y.Imaginary > 0) groups.Add(y);
            }
            double best = double.MaxValue;
            double[] bestH = null;
            for (int mask = 0; mask < (1 << groups.Count); mask++)
            {
                List<Complex> zeros = new List<Complex>();
                for (int g = 0; g < groups.Count; g++)
                {
                    Complex z = InsideRoot(groups[g]);
                    if ((mask & (1 << g)) != 0) z = 1.0 / z;
                    zeros.Add(z);
                    if (groups[g].Imaginary != 0) zeros.Add(Complex.Conjugate(z));
                }
                double[] h = FromZeros(n, zeros);
                double dev = PhaseNonlinearity(h);
                if (dev < best - 1e-12)
                {
                    best = dev;
                    bestH = h;
                }
            }
            return bestH;
        }

        private static double PhaseNonlinearity(double[] h)
        {
            const int count = 64;
            double[] w = new double[count], ph = new double[count];
            double prev = 0;
            for (int i = 0; i < count; i++)
            {
                w[i] = (i + 1) * 0.8 * Math.PI / count;
                Complex v = 0;
                for (int k = 0; k < h.Length; k++) v += h[k] * Complex.Exp(new Complex(0, -w[i] * k));
                double p = v.Phase;
                if (i > 0)
                {
                    while (p - prev > Math.PI) p -= 2 * Math.PI;
                    while (p - prev < -Math.PI) p += 2 * Math.PI;
                }
                ph[i] = p;
                prev = p;
            }
            double sw = 0, sp = 0, sww = 0, swp = 0;
            for (int i = 0; i < count; i++) { sw += w[i]; sp += ph[i]; sww += w[i] * w[i]; swp += w[i] * ph[i]; }
            double slope = (count * swp - sw * sp) / (count * sww - sw * sw);
            double icpt = (sp - slope * sw) / count;
            double dev = 0;
            for (int i = 0; i < count; i++) { double e = ph[i] - slope * w[i] - icpt; dev += e * e; }
            return dev;
        }

        /// <summary>Coiflet of order n (6n taps): orthonormality, sum sqrt(2), 2n vanishing wavelet
        /// moments and 2n-1 vanishing scaling moments about tap 2n, solved by Newton's method.</summary>
        private static double[] Coiflet(int n)
        {
            int len = 6 * n;
            int centre = 2 * n;
            double[] h = new double[len];
            // start from a sampled bump centred on tap 2n
            for (int k = 0; k < len; k++) h[k] = Math.Exp(-(k - centre) * (k - centre) / (0.5 * n));
            h = Normalize(h);
            Func<double[], double[]> eq = x =>
            {
                List<double> r = new List<double>();
                double s = 0;
                foreach (double v in x) s += v;
                r.Add(s - Sqrt2);
                for (int m = 0; m < len / 2; m++)
                {
                    double d = 0;
                    for (int k = 0; k + 2 * m < len; k++) d += x[k] * x[k + 2 * m];
                    r.Add(m == 0 ? d - 1 : d);
                }
                for (int p = 1; p < 2 * n; p++)
                {
                    double d = 0;
                    for (int k = 0; k < len; k++) d += Math.Pow((k - centre) / (double)len, p) * x[k];
                    r.Add(d);
                }
                for (int p = 0; p < 2 * n; p++)
                {
                    double d = 0;
                    for (int k = 0; k < len; k++) d += ((k & 1) == 0 ? 1 : -1) * Math.Pow((k - centre) / (double)len, p) * x[k];
                    r.Add(d);
                }
                return r.ToArray();
            };
            return Newton(eq, h);
        }

        private static double[] Newton(Func<double[], double[]> eq, double[] x)
        {
            int n = x.Length;
            for (int iter = 0; iter < 200; iter++)
            {
                double[] f = eq(x);
                double norm = 0;
                foreach (double v in f) norm += v * v;
                if (norm < 1e-28) break;
                int m = f.Length;
                double[,] j = new double[m, n];
                for (int c = 0; c < n; c++)
                {
                    double[] xp = (double[])x.Clone();
                    xp[c] += 1e-7;
                    double[] fp = eq(xp);
                    for (int r = 0; r < m; r++) j[r, c] = (fp[r] - f[r]) / 1e-7;
                }
                // least squares step: (J^T J + mu I) dx = -J^T f
                double[,] a = new double[n, n + 1];
                for (int r = 0; r < n; r++)
                {
                    for (int c = 0; c < n; c++)
                    {
                        double s = 0;
                        for (int k = 0; k < m; k++) s += j[k, r] * j[k, c];
                        a[r, c] = s + (r == c ? 1e-12 : 0);
                    }
                    double b = 0;
                    for (int k = 0; k < m; k++) b -= j[k, r] * f[k];
                    a[r, n] = b;
                }
                double[] dx = Solve(a, n);
                double step = 1;
                double[] next = null;
                for (int t = 0; t < 30; t++, step /= 2)
                {
                    next = new double[n];
                    for (int c = 0; c < n; c++) next[c] = x[c] + step * dx[c];
                    double nn = 0;
                    foreach (double v in eq(next)) nn += v * v;
                    if (nn < norm) break;
                }
                x = next;
            }
            return x;
        }

        private static double[] Solve(double[,] a, int n)
        {
            for (int c = 0; c < n; c++)
            {
                int p = c;
                for (int r = c + 1; r < n; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                for (int k = 0; k <= n; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
                for (int r = 0; r < n; r++)
                {
                    if (r == c || a[c, c] == 0) continue;
                    double f = a[r, c] / a[c, c];
                    for (int k = c; k <= n; k++) a[r, k] -= f * a[c, k];
                }
            }
            double[] x = new double[n];
            for (int i = 0; i < n; i++) x[i] = a[i, i] == 0 ? 0 : a[i, n] / a[i, i];
            return x;
        }

        /// <summary>Spline biorthogonal pair biorNr.Nd: synthesis sqrt2((1+w)/2)^Nr, analysis
        /// sqrt2((1+w)/2)^Nd times the Daubechies polynomial of order (Nr+Nd)/2 in y = (2-z-w)/4.</summary>
        private static FilterBank SplineBiorthogonal(int nr, int nd)
        {
            int l = (nr + nd) / 2;
            double[] y = new double[] { -0.25, 0.5, -0.25 };   // powers -1..1
            double[] q = new double[] { 1.0 };
            int qStart = 0;
            double[] yk = new double[] { 1.0 };
            for (int k = 1; k < l; k++)
            {
                yk = Mul(yk, y);
                double[] term = new double[yk.Length];
                for (int i = 0; i < yk.Length; i++) term[i] = yk[i] * Binomial(l - 1 + k, k);
                q = Add(q, qStart, term, -k, out qStart);
            }
            double[] half = new double[] { 0.5, 0.5 };
            double[] dec = Normalize(Mul(Pow(half, nd), q));
            double[] rec = Normalize(Pow(half, nr));
            return Biorthogonal(dec, qStart, rec, 0);
        }

        /// <summary>CDF 9/7: the real root of the order-4 Daubechies polynomial goes to the 7-tap
        /// synthesis filter, the complex pair to the 9-tap analysis filter.</summary>
        private static FilterBank Cdf97()
        {
            Complex[] ys = Roots(DaubechiesQ(4));
            double[] y = new double[] { -0.25, 0.5, -0.25 };
            double[] half4 = Pow(new double[] { 0.5, 0.5 }, 4);
            double[] realFactor = null, pairFactor = null;
            foreach (Complex r in ys)
            {
                if (Math.Abs(r.Imaginary) < 1e-9)
                {
                    realFactor = new double[] { y[0], y[1] - r.Real, y[2] };
                }
                else if (r.Imaginary > 0)
                {
                    double[] y2 = Mul(y, y);
                    pairFactor = new double[5];
                    for (int i = 0; i < 5; i++) pairFactor[i] = y2[i];
                    for (int i = 0; i < 3; i++) pairFactor[i + 1] += -2 * r.Real * y[i];
                    pairFactor[2] += r.Magnitude * r.Magnitude;
                }
            }
            double[] dec = Normalize(Mul(half4, pairFactor));
            double[] rec = Normalize(Mul(half4, realFactor));
            return Biorthogonal(dec, -2, rec, -1);
        }

        /// <summary>Turns an analysis filter in convolution form and a synthesis filter into a bank,
        /// placing the synthesis filter where the pair is biorthogonal at even shifts.</summary>
        private static FilterBank Biorthogonal(double[] dec, int decStart, double[] rec, int recStart)
        {
            double[] h = new double[dec.Length];
            for (int i = 0; i < dec.Length; i++) h[i] = dec[dec.Length - 1 - i];
            int hStart = -(decStart + dec.Length - 1);
            for (int o = -dec.Length - rec.Length; o <= dec.Length + rec.Length; o++)
            {
                bool ok = true;
                for (int s = -dec.Length - rec.Length; s <= dec.Length + rec.Length && ok; s += 2)
                {
                    double v = 0;
                    for (int i = 0; i < h.Length; i++)
                    {
                        int j = hStart + i - (recStart + o) - s;
                        if (j >= 0 && j < rec.Length) v += h[i] * rec[j];
                    }
                    ok = Math.Abs(v - (s == 0 ? 1 : 0)) < 1e-9;
                }
                if (ok)
                {
                    return new FilterBank(h, hStart, rec, recStart + o);
                }
            }
            throw new InvalidOperationException("no biorthogonal placement");
        }
    }
}
