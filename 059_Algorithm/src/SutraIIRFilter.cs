/*
 * Designs an IIR filter by merging cascaded coefficient sections into one numerator and one
 * denominator polynomial, then checking stability from the denominator's roots. GetSysCoief chains
 * conv over the sections and copies the results into m_pDenominator and m_pNumerator. It then
 * builds a companion matrix through roots and hands it to ehhqr, whose double-shift QR iteration
 * returns the roots' real and imaginary parts. morderb prewarps band edges with tan(πf/fs), turns
 * two decibel values into 10^(x/10)-1 form, and passes them with an edge ratio to the overridable
 * GetMorderb. m_dPassFlat and m_dStopAtten are only stored by their setters.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// <see cref="SutraIIRFilter"/>表示IIR滤波器
    /// </summary>
    public class SutraIIRFilter : IIRFilter
    {
        /// <summary>
        /// Floor on |q|+|r|+|s| in ehhqr; at or below it the reflector for that step is skipped,
        /// since its entries are built by dividing by that vector's norm.
        /// </summary>
        public const double MIN = 1e-28;
        /// <summary>
        /// 通带波动
        /// </summary>
        protected double m_dPassFlat;

        /// <summary>
        /// 阻带衰落
        /// </summary>
        protected double m_dStopAtten;

        /// <summary>
        /// 设置频率1、频率2
        /// </summary>
        /// <param name="df1"></param>
        /// <param name="df2"></param>
        public void SetFreq12(double df1, double df2)
        {
            // Delegates to SetFreq1 and then SetFreq2; nothing is checked here.
            SetFreq1(df1);
            SetFreq2(df2);
        }

        /// <summary>
        ///  设置频率3、频率4
        /// </summary>
        /// <param name="df3"></param>
        /// <param name="df4"></param>
        public void SetFreq34(double df3, double df4)
        {
            SetFreq3(df3);
            SetFreq4(df4);
        }

        /// <summary>
        /// 获取系数
        /// </summary>
        /// <param name="an">分母多项式系数矩阵</param>
        /// <param name="bn">分子多项式系数矩阵</param>
        /// <param name="ns">N值</param>
        /// <param name="ln">阶数N+1</param>
        /// <returns></returns>
        protected bool GetSysCoief(double[][] an, double[][] bn, int ns, int ln)
        {
            // a and b are 200-element work buffers, so the combined length ns*(ln-1)+1 must not
            // exceed 200. an and bn must each hold ns sections of at least ln coefficients.
            double[] a = null, b = null, c = null, d = null;
            int e;
            bool j = true;
            int k, l;
            double[][] f = null;
            double[] g = null, h = null, p = null;
            double q;
            int r;
            double s;
            int t;
            /// 分母多项式
            a = new double[200];
            /// 分子多项式
            b = new double[200];
            // e is the degree of one section, so the product has degree ns*e; for example, ns=2
            // sections with ln=3 give e=2 and a degree-4 polynomial.
            e = ln - 1;

            /// 分子
            c = bn[0];
            d = bn[1];
            for (k = 0; k < ns - 1; k++)
            {
                // l is the length of the running product after k+2 sections, because each extra
                // convolution adds ln-1 terms; with ln=3 it is 5, then 7, then 9. conv takes l as
                // its output length.
                l = (k + 2) * ln - k - 1;
                /// 卷积
                conv(c, d, ln, l, ref b);
                // Except after the last section, the product in b becomes the next second operand;
                // this works because conv copies x2 before writing z, even when both are the same
                // array.
                if (k + 2 < ns)
                {
                    c = bn[k + 2];
                    d = b;
                }
            }

            /// 分母
            c = an[0];
            d = an[1];
            // The denominator is merged the same way into a, and its roots decide the return
            // value.
            for (k = 0; k < ns - 1; k++)
            {
                l = (k + 2) * ln - k - 1;
                /// 卷积
                conv(c, d, ln, l, ref a);
                if (k + 2 < ns)
                {
                    c = an[k + 2];
                    d = a;
                }
            }

            // Fresh 200-element copies, so the coefficient fields share no storage with the work
            // buffers; they are set before the root check and so stay set even when false is
            // returned.
            m_pDenominator = new double[200];
            m_pNumerator = new double[200];
            for (k = 0; k < 200; k++)
            {
                m_pDenominator[k] = a[k];
                m_pNumerator[k] = b[k];
            }

            /// 计算系统函数 特征多项式
            q = 1e-30;
            r = 2000;
            /// 实部
            g = new double[ns * e];
            /// 虚部
            h = new double[ns * e];
            // p reverses a: a holds the denominator in powers of z^-1 starting at z^0, so after
            // multiplying by z^(ns*e), p[i] is the coefficient of z^i and the roots found are
            // z-plane poles. For example, a={1,-0.5} with ns*e=1 gives p={-0.5,1} and the root
            // 0.5.
            p = new double[ns * e + 1];
            // f is the square matrix of size ns*e that roots fills as a companion matrix and ehhqr
            // then overwrites in place.
            f = new double[ns * e][];
            for (k = 0; k < ns * e; k++)
            {
                f[k] = new double[ns * e];
            }
            for (k = 0; k <= ns * e; k++)
            {
                p[k] = a[ns * e - k];
            }
            roots(p, ns * (ln - 1), ref g, ref h, q, r, ref f);
            // Any root with magnitude above 1, meaning a pole outside the unit circle, makes the
            // result false; roots exactly on the circle still pass.
            t = 0;
            while (t < ns * e)
            {
                s = System.Math.Sqrt(g[t] * g[t] + h[t] * h[t]);
                if (s > 1d)
                {
                    j = false;
                    return j;
                }
                t++;
            }
            return j;
        }

        /// <summary>
        /// 卷积
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <param name="z"></param>
        protected void conv(double[] x1, double[] x2, int n1, int n2, ref double[] z)
        {
            // Direct linear convolution with x1 used as an n1-tap filter: b is a delay line of the
            // last n1 inputs, and z[k] is the sum of x1[i]*x2[k-i]. Only the first n2-(n1-1)
            // entries of x2 are read, then n1-1 zeros flush the delay line, so z must hold at
            // least n2 values.
            int i, j, k;
            double a;
            double[] b, c, d;
            int e;

            e = n1;
            /// 缓冲区
            b = new double[n1];
            c = new double[n2];
            d = new double[n2];
            for(i = 0; i < n1; i ++)
            {
                b[i] = 0d;
            }
            // Copying x2 into d first is what lets callers pass the same array as x2 and z, as
            // GetSysCoief does.
            for(i = 0; i < n2 - (e - 1); i ++)
            {
                d[i] = x2[i];
            }
            for(j = 0; j < e - 1; j ++)
            {
                d[n2 - (e - 1) + j] = 0d;
            }
            /// 乘加
            for(k = 0; k < n2; k ++)
            {
                // Trace with x1={1,2}, x2={3,4}, n1=2, n2=3: d={3,4,0}; k=0 gives 1*3=3, k=1 gives
                // 1*4+2*3=10, k=2 gives 1*0+2*4=8, so z={3,10,8}.
                b[n1 - 1] = d[k];
                a = 0d;
                for(i = 0; i < n1; i ++)
                {
                    a += x1[i] * b[n1 - 1 - i];
                }
                c[k] = a;
                for(i = 0; i < n1 - 1; i ++)
                {
                    b[i] = b[i + 1];
                }
                z[k] = c[k];
            }
        }

        /// <summary>
        /// 求多项式的根
        /// </summary>
        /// <param name="a">多项式系数</param>
        /// <param name="n">阶数</param>
        /// <param name="xr">实部</param>
        /// <param name="xi">虚部</param>
        /// <param name="eps">误差</param>
        /// <param name="jt">迭代最大数量</param>
        /// <param name="q">友矩阵</param>
        /// <returns></returns>
        protected int roots(double[] a,int n, ref double[] xr, ref double[] xi, double eps, int jt, ref double[][] q)
        {
            int i, j;
            // Builds the companion matrix of the sum of a[i]x^i, with a[n] as the leading
            // coefficient, which must be nonzero. The first row is -a[n-1-j]/a[n] and the
            // subdiagonal is ones, so the eigenvalues are the roots, and the matrix is already
            // upper Hessenberg as ehhqr needs. For x²-3x+2 (a={2,-3,1}, n=2) the matrix is
            // [[3,-2],[1,0]].
            for(j = 0; j < n; j ++)
            {
                q[0][j] = -a[n - j - 1] / a[n];
            }
            for(i = 1; i < n; i ++)
            {
                for(j = 0; j < n; j ++)
                {
                    q[i][j] = 0d;
                }
            }
            for(i = 0; i < n - 1; i ++)
            {
                q[i + 1][i] = 1d;
            }
            i = ehhqr(ref q, n, ref xr, ref xi, eps, jt);
            return i;
        }
        /// <summary>
        /// 求根
        /// </summary>
        /// <param name="a">矩阵</param>
        /// <param name="n">阶数</param>
        /// <param name="u">实部</param>
        /// <param name="v">虚部</param>
        /// <param name="eps">误差</param>
        /// <param name="jt">迭代最大数量</param>
        /// <returns></returns>
        protected int ehhqr(ref double[][] a,int n, ref double[] u, ref double[] v, double eps, int jt)
        {
            int b, c, d, e, f, h, i;
            double j, k, m, o, p, q, r, s, t, w, x, y;
            int z;
            // Double-shift QR on an upper Hessenberg matrix, working on the leading f-by-f block
            // and shrinking f as eigenvalues split off at the bottom. e counts sweeps since the
            // last split; reaching jt returns -1 with only the u and v entries at index f and
            // above filled. a is overwritten.
            e = 0;
            f = n;
            while (f != 0)
            {
                // Scans upward for a subdiagonal entry that is negligible against its two diagonal
                // neighbours; h ends at the top row of the unreduced bottom block, or 0 if there
                // is none.
                h = f - 1;
                i = 1;
                while (h > 0 && i == 1)
                {
                    if (System.Math.Abs(a[h][h - 1]) > eps * (System.Math.Abs(a[h - 1][h - 1]) + System.Math.Abs(a[h][h])))
                    {
                        h--;
                    }
                    else
                    {
                        i = 0;
                    }
                }
                if (h == f - 1)
                {
                    // A 1x1 block: its diagonal entry is a real eigenvalue.
                    u[f - 1] = a[f - 1][f - 1];
                    v[f - 1] = 0d;
                    f--;
                    e = 0;
                }
                else if (h == f - 2)
                {
                    // A 2x2 block: its eigenvalues solve λ²+jλ+k=0, with j the negated trace and k
                    // the determinant. Real roots take the larger one as (-j - sign(j)·m)/2 to
                    // avoid cancellation and the other as k divided by it; l of exactly 0 takes
                    // the complex branch with zero imaginary part. [[3,-2],[1,0]] gives j=-3, k=2,
                    // m=1 and roots 2 and 1.
                    j = -(a[f - 1][f - 1] + a[f - 2][f - 2]);
                    k = a[f - 1][f - 1] * a[f - 2][f - 2] - a[f - 1][f - 2] * a[f - 2][f - 1];
                    double l = j * j - 4d * k;
                    m = System.Math.Sqrt(System.Math.Abs(l));
                    if (l > 0d)
                    {
                        z = 1;
                        if (j < 0d)
                        {
                            z = -1;
                        }
                        u[f - 1] = (-j - z * m) / 2d;
                        u[f - 2] = k / u[f - 1];
                        v[f - 1] = 0d;
                        v[f - 2] = 0d;
                    }
                    else
                    {
                        u[f - 1] = -j / 2d;
                        u[f - 2] = u[f - 1];
                        v[f - 1] = m / 2d;
                        v[f - 2] = -v[f - 1];
                    }
                    f -= 2;
                    e = 0;
                }
                else
                {
                    // No split yet, so one QR sweep over rows h..f-1 is run and counted against
                    // jt.
                    if (e >= jt)
                    {
                        return -1;
                    }
                    e++;
                    // Zeroes the positions two and three below the diagonal in the active block,
                    // so it is treated as exactly Hessenberg before the sweep.
                    for (c = h + 2; c < f; c++)
                    {
                        a[c][c - 2] = 0d;
                    }
                    for (c = h + 3; c < f; c++)
                    {
                        a[c][c - 3] = 0d;
                    }
                    for (d = h; d < f - 1; d++)
                    {
                        // At the first step, q, r and s form the first column of (A-σ1)(A-σ2),
                        // where σ1 and σ2 are the eigenvalues of the trailing 2x2 block, expressed
                        // through its trace o and determinant m so that no complex arithmetic is
                        // needed. Later steps take the bulge in column d-1.
                        if (d != h)
                        {
                            q = a[d][d - 1];
                            r = a[d + 1][d - 1];
                            s = 0d;
                            if (d != f - 2)
                            {
                                s = a[d + 2][d - 1];
                            }
                        }
                        else
                        {
                            o = a[f - 1][f - 1] + a[f - 2][f - 2];
                            m = a[f - 2][f - 2] * a[f - 1][f - 1] - a[f - 2][f - 1] * a[f - 1][f - 2];
                            q = a[h][h] * (a[h][h] - o) + a[h][h + 1] * a[h + 1][h] + m;
                            r = a[h + 1][h] * (a[h][h] + a[h + 1][h + 1] - o);
                            s = a[h + 1][h] * a[h + 2][h + 1];
                        }
                        if (System.Math.Abs(q) + System.Math.Abs(r) + System.Math.Abs(s) > MIN)
                        {
                            // t carries the sign of q, so q+t never cancels. o, w, x and m, y, p
                            // are the entries of the symmetric Householder reflector that maps
                            // (q,r,s) to (-t,0,0), and -t becomes the new a[d][d-1]. When d is
                            // f-2, s is 0 and only two rows are touched.
                            z = 1;
                            if (q < 0d)
                            {
                                z = -1;
                            }
                            t = z * System.Math.Sqrt(q * q + r * r + s * s);
                            if (d != h)
                            {
                                a[d][d - 1] = -t;
                            }
                            w = -r / t;
                            x = -s / t;
                            o = -q / t;
                            m = -o - x * s / (q + t);
                            y = w * s / (q + t);
                            p = -o - w * r / (q + t);
                            // Applies the reflector from the left to rows d..d+2 over columns
                            // d..f-1.
                            for (c = d; c < f; c++)
                            {
                                q = o * a[d][c] + w * a[d + 1][c];
                                r = w * a[d][c] + m * a[d + 1][c];
                                s = x * a[d][c] + y * a[d + 1][c];
                                if (d != f - 2)
                                {
                                    q += x * a[d + 2][c];
                                    r += y * a[d + 2][c];
                                    s += p * a[d + 2][c];
                                    a[d + 2][c] = s;
                                }
                                a[d + 1][c] = r;
                                a[d][c] = q;
                            }
                            // Then applies it from the right to columns d..d+2 over rows h to
                            // min(d+3, f-1), which covers the Hessenberg part plus the bulge.
                            c = d + 3;
                            if (c >= f - 1)
                            {
                                c = f - 1;
                            }
                            for (b = h; b < c + 1; b++)
                            {
                                q = o * a[b][d] + w * a[b][d + 1];
                                r = w * a[b][d] + m * a[b][d + 1];
                                s = x * a[b][d] + y * a[b][d + 1];
                                if (d != f - 2)
                                {
                                    q += x * a[b][d + 2];
                                    r += y * a[b][d + 2];
                                    s += p * a[b][d + 2];
                                    a[b][d + 2] = s;
                                }
                                a[b][d + 1] = r;
                                a[b][d] = q;
                            }
                        }
                    }
                }
            }
            // Reached only once f falls to 0, so u holds all n real parts and v all n imaginary
            // parts.
            return 1;
        }

        /// <summary>
        /// 计算滤波器阶数
        /// </summary>
        /// <param name="f1"></param>
        /// <param name="f2"></param>
        /// <param name="f3"></param>
        /// <param name="f4"></param>
        /// <param name="fs"></param>
        /// <param name="alpha1"></param>
        /// <param name="alpha2"></param>
        /// <param name="l"></param>
        /// <param name="iband"></param>
        /// <returns></returns>
        protected int morderb(ref double f1, ref double f2, ref double f3, ref double f4, double fs, double alpha1, double alpha2, ref int l, int iband)
        {
            double a, b, c, d, e, f, h, i, j, k, m, n, o, p, q, r, s;
            // Returns 1 for iband outside 1..4 without touching l or the frequencies; otherwise it
            // sets l and returns 0.
            int t = 1;
            if (iband < 1 || iband > 4)
            {
                return t;
            }
            // a is π, and tan(π·f/fs) is the bilinear-transform prewarp of a frequency at sampling
            // rate fs, so b and c are the warped f1 and f2.
            a = 4d * System.Math.Atan(1d);
            b = System.Math.Tan(a * f1 / fs);
            c = System.Math.Tan(a * f2 / fs);
            // d and e map alpha1 and alpha2 through 10^(x/10)-1; for example, 3 gives about 0.995
            // and 40 gives 9999.
            d = alpha1 / 10d;
            d = System.Math.Pow(10d, d) - 1d;
            e = alpha2 / 10d;
            e = System.Math.Pow(10d, e) - 1d;
            // f is the warped edge ratio b/c; iband 1 and 2 keep it, while 3 and 4 replace it.
            // With iband 2 only the ref arguments change: f1 takes f2 and f2 becomes 0.
            f = b / c;
            if (iband == 2)
            {
                f1 = f2;
                f2 = 0d;
            }
            if (iband == 3)
            {
                // Uses the warped f3 and f4, the width k=h-c and the geometric centre j=sqrt(h·c),
                // with everything divided by k. Each edge x is mapped to (x²-q²)/x, and f keeps
                // the larger of the two side ratios r and s; f1 and f2 are rewritten to the old f2
                // and f3.
                h = System.Math.Tan(a * f3 / fs);
                i = System.Math.Tan(a * f4 / fs);
                f1 = f2;
                f2 = f3;
                k = h - c;
                j = h * c;
                j = System.Math.Sqrt(j);
                m = b / k;
                n = c / k;
                o = h / k;
                p = i / k;
                q = j / k;
                b = (o * o - q * q) / o;
                c = (p * p - q * q) / p;
                r = b / c;
                b = (n * n - q * q) / n;
                c = (m * m - q * q) / m;
                s = b / c;
                f = r;
                if (r < s)
                {
                    f = s;
                }
            }
            else if (iband == 4)
            {
                // Same scheme with width k=i-b and centre sqrt(i·b), built from the warped f4 and
                // f1, but each edge maps to x/(x²-q²); only f2 is rewritten, to f4.
                h = System.Math.Tan(a * f3 / fs);
                i = System.Math.Tan(a * f4 / fs);
                f2 = f4;
                k = i - b;
                j = i * b;
                j = System.Math.Sqrt(j);
                m = b / k;
                n = c / k;
                o = h / k;
                p = i / k;
                q = j / k;
                b = m / (m * m - q * q);
                c = n / (n * n - q * q);
                r = b / c;
                b = p / (p * p - q * q);
                c = o / (o * o - q * q);
                s = b / c;
                f = r;
                if (r < s)
                {
                    f = s;
                }
            }
            // The double from GetMorderb is truncated toward zero, so 3.7 gives 3; with the
            // GetMorderb shown here, l becomes -1.
            l = (int)GetMorderb(d, e, f);
            return 0;
        }

        /// <summary>
        /// 设置通带波动
        /// </summary>
        /// <param name="dFlat"></param>
        public void SetPassFlat(double dFlat)
        {
            m_dPassFlat = dFlat;
        }

        /// <summary>
        /// 设置阻带衰落
        /// </summary>
        /// <param name="dAtten"></param>
        public void SetStopAtten(double dAtten)
        {
            m_dStopAtten = dAtten;
        }
        /// <summary>
        /// 计算IIR滤波器G阶数
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="b1"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual double GetMorderb(double a1, double b1, double p)
        {
            // Returns -1, which morderb stores in l; an override receives the two 10^(x/10)-1
            // values and the edge ratio from morderb.
            return -1;
        }
    }
}
