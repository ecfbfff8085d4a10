/*
 * Designs a Chebyshev IIR filter as a set of low-order digital sections. Design estimates the
 * order from the band edges and checks it. It then prewarps the normalized edges and derives the
 * prototype stopband ratio. For each section, chebsh fills the analog coefficient arrays, fblt
 * maps them to the requested band, and bilinear converts them to z-domain coefficients. The
 * per-section results are collected into t and u and passed to GetSysCoief.
 */
using System;
namespace Algorithm
{
    public class ChebshFilter : SutraIIRFilter
    {
        /// <summary>
        /// Computes acosh(sqrt(b1/a1)) / acosh(1/p) + 0.9 using log forms. For example, b1/a1 = 100
        /// and p = 0.5 give 2.993 / 1.317 + 0.9 ≈ 3.17.
        /// </summary>
        public override double GetMorderb(double a1, double b1, double p)
        {
            return Math.Log(Math.Sqrt(b1 / a1) + Math.Sqrt(b1 / a1 - 1)) / Math.Log(1 / p + Math.Sqrt(1 / Math.Pow(p, 2) - 1)) + 0.9;
        }

        /// <summary>
        /// Design relies on this virtual hook to fill d with one section's analog numerator and c
        /// with its denominator. The section index k selects the section.
        /// </summary>
        public virtual void chebsh(int ln, int k, int n, double dpara1, double dpara2, ref double[] d, ref double[] c)
        {
        }

        public override int Design()
        {
            int knSch, nSec, nOrd, i, j, v, w;
            double om1, om2, om3, om4, om, eps, fl, fh, Atten;
            double[] d, c, b, a;
            double[][] t, u;

            knSch = 0;
            om1 = m_df1;
            om2 = m_df2;
            om3 = m_df3;
            om4 = m_df4;
            // knSch is filled with the estimated order. Bands 1 and 2 accept only 3 to 10. The
            // other bands accept 3 to 12. Anything else sets error 31051 and returns -1.
            morderb(ref om1, ref om2, ref om3, ref om4, m_dfN, m_dPassFlat, m_dStopAtten, ref knSch, m_nBand);
            if (m_nBand == 1 || m_nBand == 2)
            {
                if (knSch <= 2 || knSch > 10)
                {
                    m_FilterUser.m_bStability = false;
                    m_FilterUser.m_StrError = 31051;
                    return -1;
                }
            }
            else if (knSch <= 2 || knSch >= 13)
            {
                m_FilterUser.m_bStability = false;
                m_FilterUser.m_StrError = 31051;
                return -1;
            }

            // Bands 3 and 4 turn each prototype section into a fourth-order section, so nOrd is 4;
            // the other bands stay second order. For example, knSch = 5 with band 3 gives nSec = 3
            // and m_nKsection = 12.
            nOrd = m_nBand >= 3 ? 4 : 2;
            if (knSch % 2 != 0)
                nSec = (knSch + 1) / 2;
            else
                nSec = knSch / 2;
            m_nKsection = nSec * nOrd;

            j = 3;
            om = 0.0;
            fl = 0.0;
            fh = 0.0;
            Atten = m_dStopAtten;
            d = new double[5];
            c = new double[5];
            b = new double[20];
            a = new double[20];

            // The edges are divided by m_dfN so that warp can apply tan(pi*f).
            om2 = m_df2 / m_dfN;
            om1 = m_df1 / m_dfN;
            om3 = m_df3 / m_dfN;
            om4 = m_df4 / m_dfN;

            // fl and fh are the band limits used by the band transform. Bands 2 and 3 use edge 2
            // as the lower limit, and band 4 uses edge 4 as the upper one.
            if (m_nBand == 1 || m_nBand == 4)
                fl = om1;
            else if (m_nBand == 2 || m_nBand == 3)
                fl = om2;

            if (m_nBand <= 3)
                fh = om3;
            else if (m_nBand == 4)
                fh = om4;

            // om is the stopband edge of the normalized prototype. Bands 1 and 2 take the ratio of
            // warped edges. Bands 3 and 4 map both stopband edges through bpsub and keep the
            // smaller magnitude.
            switch (m_nBand)
            {
                case 1:
                case 2:
                    om = warp(om2) / warp(om1);
                    break;
                case 3:
                    om = omin(bpsub(warp(om1), fh, fl), bpsub(warp(om4), fh, fl));
                    break;
                case 4:
                    om = omin(1.0 / bpsub(warp(om2), fh, fl), 1.0 / bpsub(warp(om3), fh, fl));
                    break;
            }

            // The attenuation in dB becomes an amplitude ratio, so 40 dB gives eps = 100.
            eps = Math.Pow(10.0, Atten / 20.0);
            // j is the number of coefficients per section: 3 for second order and 5 for fourth
            // order.
            if (m_nBand == 3 || m_nBand == 4)
                j = 5;

            t = new double[nSec][];
            u = new double[nSec][];
            for (w = 0; w < nSec; w++)
            {
                t[w] = new double[j];
                u[w] = new double[j];
            }

            // Each pass reuses d, c, b and a, so their values are copied into row i before the
            // next section overwrites them.
            for (i = 0; i < nSec; i++)
            {
                chebsh(2 * nSec, i, 4, om, eps, ref d, ref c);
                fblt(d, c, nOrd, m_nBand, fl, fh, b, a);
                for (v = 0; v < j; v++)
                {
                    t[i][v] = a[v];
                    u[i][v] = b[v];
                }
            }

            GetSysCoief(t, u, nSec, j);
            m_order = m_nKsection + 1;
            return m_nKsection;
        }

        public double warp(double f)
        {
            double m = Math.Tan(3.141592653589793 * f);
            return m;
        }

        public double omin(double om1, double om2)
        {
            double a1 = Math.Abs(om1);
            double a2 = Math.Abs(om2);
            return a1 < a2 ? a1 : a2;
        }

        /// <summary>
        /// Applies the lowpass-to-bandpass frequency mapping (om² − wh·wl) / ((wh − wl)·om), using
        /// the prewarped band limits.
        /// </summary>
        public double bpsub(double om, double fh, double fl)
        {
            return (om * om - warp(fh) * warp(fl)) / ((warp(fh) - warp(fl)) * om);
        }

        /// <summary>
        /// Returns the inverse hyperbolic cosine, which is real only for x ≥ 1.
        /// </summary>
        public double cosh1(double x)
        {
            return Math.Log(x + Math.Sqrt(x * x - 1));
        }

        public void fblt(double[] d, double[] c, int n, int band, double fln, double fhn, double[] b, double[] a)
        {
            int i, k, nn, ln, len, idx;
            double pi, om1, om2, bw, om0, coef, s, t, temp;
            double[] u;

            pi = 4.0 * Math.Atan(1.0);
            om1 = Math.Tan(pi * fln);

            // nn becomes the highest degree where either polynomial has a nonzero coefficient.
            for (i = n; i >= 0; i--)
            {
                if (c[i] != 0.0 || d[i] != 0.0)
                    break;
            }
            nn = i;

            switch (band)
            {
                case 1:
                case 2:
                    // Reversing the coefficient order substitutes 1/s for s, which turns the
                    // lowpass prototype into a highpass one. Band 4 does the same before its
                    // bandpass mapping.
                    if (band == 2)
                    {
                        for (i = 0; i <= nn / 2; i++)
                        {
                            temp = d[i];
                            d[i] = d[nn - i];
                            d[nn - i] = temp;
                            temp = c[i];
                            c[i] = c[nn - i];
                            c[nn - i] = temp;
                        }
                    }
                    // Dividing coefficient i by om1^i scales s to s/om1, which puts the prototype
                    // edge at the warped cutoff.
                    for (i = 0; i <= nn; i++)
                    {
                        d[i] = d[i] / Math.Pow(om1, i);
                        c[i] = c[i] / Math.Pow(om1, i);
                    }
                    break;
                case 3:
                case 4:
                    // Substitutes s → (s² + om0)/(bw·s) and multiplies by (bw·s)^nn, which doubles
                    // the degree to ln. Row 0 of u collects d's result and row 1 (offset len)
                    // collects c's.
                    ln = 2 * nn;
                    len = ln + 1;
                    u = new double[len * len];
                    om2 = Math.Tan(pi * fhn);
                    bw = om2 - om1;
                    om0 = om1 * om2;
                    if (band == 4)
                    {
                        for (i = 0; i <= nn / 2; i++)
                        {
                            temp = d[i];
                            d[i] = d[nn - i];
                            d[nn - i] = temp;
                            temp = c[i];
                            c[i] = c[nn - i];
                            c[nn - i] = temp;
                        }
                    }
                    for (i = 0; i <= ln; i++)
                    {
                        u[i] = 0.0;
                        u[len + i] = 0.0;
                    }
                    for (i = 0; i <= nn; i++)
                    {
                        s = d[i] * Math.Pow(bw, nn - i);
                        t = c[i] * Math.Pow(bw, nn - i);
                        for (k = 0; k <= i; k++)
                        {
                            // The term k of (s² + om0)^i lands at power nn + i − 2k, with weight
                            // C(i,k) = i!/(k!(i−k)!). For example, nn = 2, i = 2, k = 1 gives idx
                            // 2 and coef 2.
                            idx = nn + i - 2 * k;
                            coef = combin(i, i) / (combin(k, k) * combin(i - k, i - k));
                            u[idx] += s * Math.Pow(om0, k) * coef;
                            u[len + idx] += t * Math.Pow(om0, k) * coef;
                        }
                    }
                    for (i = 0; i <= ln; i++)
                    {
                        d[i] = u[i];
                        c[i] = u[len + i];
                    }
                    break;
            }

            bilinear(d, c, ref b, ref a, n);
        }

        /// <summary>
        /// Multiplies i1 down through i1 − i2 + 1. With i2 = i1 this gives i1!, so combin(3,3) = 6
        /// and combin(0,0) = 1.
        /// </summary>
        public double combin(int i1, int i2)
        {
            int i = i1;
            double c = (double)1.0;
            while (i > (i1 - i2))
            {
                c *= i;
                i--;
            }
            return c;
        }

        /// <summary>
        /// Applies the bilinear transform s = (1 − z⁻¹)/(1 + z⁻¹) to polynomials of degree n in d
        /// (numerator) and c (denominator). The results go into b and a, scaled so that a[0] = 1.
        /// </summary>
        public void bilinear(double[] d, double[] c, ref double[] b, ref double[] a, int n)
        {
            int l, f, h;
            double x, temp, g;
            double[] p;

            g = 0.0;
            h = n + 1;
            p = new double[h * h];
            // Row f of p holds the coefficients of (1 − z⁻¹)^f (1 + z⁻¹)^(n−f). Column 0 is all
            // ones and row 0 holds the binomial coefficients of n.
            for (f = 0; f <= n; f++)
                p[f * h] = 1.0;

            x = 1.0;
            for (l = 1; l <= n; l++)
            {
                x = x * (n - l + 1) / l;
                p[l] = x;
            }

            // With n = 1, this recurrence gives row 1 as [1, −1], which is 1 − z⁻¹.
            for (l = 1; l <= n; l++)
            {
                for (f = 1; f <= n; f++)
                    p[f * h + l] = p[(f - 1) * h + l] - p[f * h + l - 1] - p[(f - 1) * h + l - 1];
            }

            // The loop runs downward so that g ends as the l = 0 denominator sum, which the next
            // loop divides everything by. For example, n = 1, d = [1, 0] and c = [1, 1] give b =
            // [0.5, 0.5] and a = [1, 0].
            for (l = n; l >= 0; l--)
            {
                b[l] = 0.0;
                temp = 0.0;
                for (f = 0; f <= n; f++)
                {
                    b[l] = b[l] + p[f * h + l] * d[f];
                    temp += p[f * h + l] * c[f];
                }
                g = temp;
                if (l != 0)
                    a[l] = temp;
            }

            for (l = 0; l <= n; l++)
            {
                b[l] = b[l] / g;
                a[l] = a[l] / g;
            }
            a[0] = 1.0;
        }

        public ChebshFilter()
        {
        }

    }
}
