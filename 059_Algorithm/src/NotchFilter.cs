/*
 * Designs a notch filter from a list of frequencies to reject, runs it over sample blocks, and
 * computes its frequency response for plotting. CreateNotch builds one target pair per notch,
 * adjusts targets through validcond, and solves a linear system with mx2lup for the denominator.
 * It then derives the numerator from that denominator. Filter depends on the coefficients and the
 * m_Zi state that CreateNotch sets up, and carries that state from one call to the next. filtFreqz
 * evaluates both polynomials with Hornerpv, stores the response in the public arrays, and derives
 * axis limits through GetMaxMin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// api = StopBandEliminatFilter
    /// 带阻滤波器类
    /// </summary>
    public class NotchFilter
    {

        #region 变量
        /// <summary>
        /// Numerator coefficients; CreateNotch gives it the same length as m_ASen, so eqfiltcoef
        /// never pads it.
        /// </summary>
        protected List<double> m_Bnum;
        /// <summary>
        /// Denominator coefficients with the leading coefficient fixed at 1, which is why Filter
        /// never divides by m_ASen[0].
        /// </summary>
        protected List<double> m_ASen;
        /// <summary>
        /// Filter state with one entry fewer than the denominator; it keeps its values between
        /// Filter calls.
        /// </summary>
        protected double[] m_Zi;
        /// <summary>
        /// Set to true once filtFreqz has stored a response, and to false by GetMaxMin when no
        /// amplitudes exist.
        /// </summary>
        public bool m_bStability = false;
        public double[] m_pFreq;       // 频率值
        public double[] m_pAmple;      // 幅值
        public double[] m_pPhase;      // 相位
        /// <summary>
        /// Point count that GetMaxMin iterates over; filtFreqz sets it to N before filling the
        /// arrays.
        /// </summary>
        public int m_nfreqPoints;

        // 坐标轴范围
        public double m_dbMinX; // X轴最小值
        /// <summary>
        /// GetMaxMin computes only m_dbMaxX and m_dbMinY from the data; m_dbMinX and m_dbMaxY are
        /// just reset to zero.
        /// </summary>
        public double m_dbMaxX; // X轴最大值
        public double m_dbMinY; // Y轴最小值
        public double m_dbMaxY; // Y轴最大值

        #endregion 变量

        /// <summary>
        ///   Create a notch filter structure, (Bnum, Aden), using the sample frequencies in sw.
        /// </summary>
        /// <param name="sw">需要滤除的频率</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreateNotch(List<double> sw)
        {
            List<double> dw = new List<double>();
            for (int i = 0; i < sw.Count; ++i)
            {
                // Every notch gets the same fixed half bandwidth.
                dw.Add(0.0025132741228718345);   // half bandwidth
            }
            // Two coefficients per notch; validcond may raise this by one.
            int m = 2 * sw.Count;             // filters order
            // determine the m targets for the m filter coefficients.
            List<double> wi = new List<double>();
            List<double> th = new List<double>();
            for (int i = 1; i <= m; ++i)
            {
                // Targets come in pairs: for odd i, di is 0.5, and for even i it is 0. With one
                // notch w1 (m = 2), i=1 gives wi = w1 - 0.5*dw and th = -pi/2, and i=2 gives wi =
                // w1 and th = -pi.
                int ni = (i + 1) / 2;
                double di = 0.25 * (1 - Math.Pow(-1, i % 2));
                wi.Add(sw[ni - 1] - di * dw[ni - 1]);
                th.Add(-(2 * ni - 1) * Math.PI + di * Math.PI);
            }
            // If (targets outside circle) || (poles not in LHP)
            // Then increment zero/pole pairs
            bool bSuccess = validcond(wi, th, ref m);

            List<double> tj = new List<double>();
            List<List<double>> mA = new List<List<double>>();
            // Compute m_Aden coefficients from targets
            for (int i = 0; i < m; ++i)
            {
                // Each target adds one equation in the m unknown denominator coefficients: row i
                // of mA times the coefficients equals tj[i].
                double vi = th[i] + m * wi[i];
                tj.Add(Math.Cos(vi) + Math.Sin(vi) - 1);
                List<double> arow = new List<double>();
                for (int j = 0; j < m; ++j)
                {
                    double value = Math.Cos(wi[i] * (j + 1)) + Math.Sin(wi[i] * (j + 1))
                            - Math.Cos(wi[i] * (j + 1) - vi) + Math.Sin(wi[i] * (j + 1) - vi);
                    arow.Add(value);              // one matrix row
                }
                mA.Add(arow);                // the m-I/P matrix
            }
            List<double> xv = new List<double>();
            // mx2lup overwrites mA with its LU factors, so mA cannot be used after this call.
            mx2lup(mA, tj, out xv);    // m_Aden coefficients
            // Prepending 1 makes xv the full denominator of length m+1.
            xv.Insert(0, 1);
            // Compute m_Bnum coefficients from m_Aden
            List<double> num = new List<double>();
            // Each numerator coefficient is the mean of the denominator and its reversal, so num
            // reads the same from both ends.
            for (int i = 0; i <= m; ++i)
                num.Add((xv[i] + xv[m - i]) / 2);

            m_ASen = xv;
            m_Bnum = num;

            // Allocating fresh zero state here means a new design never inherits history from an
            // earlier filter.
            m_Zi = new double[this.m_ASen.Count - 1];   // 分配第一次输入状态记忆内存

            return bSuccess;
        }

        /// <summary>
        /// 设置输入状态的初始值为零
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFirstInputState()
        {
            // Clears the filter history so the next Filter call starts a new signal instead of
            // continuing the previous block.
            m_Zi = new double[m_ASen.Count() - 1];
        }


        /// <summary>
        /// 滤波器的主程序
        /// </summary>
        /// <param name="xin">滤波器的输入数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Filter(float[] xin)
        {
            double xn = 0, yn = 0;
            int nb = 0, na = 0, i = 0, j = 0;
            // Equalises the two coefficient lists and drops positions where both coefficients are
            // zero; the lists are mutated in place.
            eqfiltcoef(m_Bnum, m_ASen);

            nb = m_Bnum.Count();
            na = m_ASen.Count();

            for (i = 0; i < xin.Length; i++)
            {
                xn = xin[i];
                // Transposed direct form: the output is the current input term plus the first
                // state. With na = 3 the update is z0 = b1*x - a1*y + z1 and z1 = b2*x - a2*y.
                yn = m_Bnum[0] * xn + m_Zi[0];
                // Results overwrite the input array, and each sample is narrowed back to float.
                xin[i] = (float)yn;

                // 更新状态 m_Zi
                for (j = 1; j < na - 1; j++)
                    m_Zi[j - 1] = m_Bnum[j] * xn - m_ASen[j] * yn + m_Zi[j];
                // The last state takes no carried-in term, so it depends only on the current input
                // and output.
                m_Zi[m_ASen.Count - 2] = m_Bnum[nb - 1] * xn - m_ASen[na - 1] * yn;
            }
        }

        /**
        * @brief 检索数据中最大最小值
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetMaxMin()
        {
            // Starting from zero means the maximum X is never below 0 and the minimum Y is never
            // above 0.
            m_dbMaxY = 0;
            m_dbMinY = 0;
            m_dbMaxX = 0;
            m_dbMinX = 0;
            if (m_pAmple == null)
            {
                m_bStability = false;
                return;
            }

            // X-轴 最大值, Y-轴 最小值
            for (int x = 0; x < m_nfreqPoints; x++)
            {
                if (m_dbMinY > m_pAmple[x])
                    m_dbMinY = m_pAmple[x];
                if (m_dbMaxX < m_pFreq[x])
                    m_dbMaxX = m_pFreq[x];
            }

            // Y-轴 最小值
            int e = (int)m_dbMinY / 50;

            if ((int)m_dbMinY % 50 == 0)
            {
                m_dbMinY = 50 * e;
            }
            else
            {
                m_dbMinY = 50 * (e - 1);
            }

            // X-轴 最大值
            if ((int)m_dbMaxX % 50 == 0)
            {
                // Rounds the maximum frequency up to a multiple of 50. For 1012.5, the result is
                // (1012/50 + 1)*50 = 1050, while 1000 stays 1000.
                m_dbMaxX = (int)m_dbMaxX / 50 * 50;
            }
            else
            {
                m_dbMaxX = ((int)m_dbMaxX / 50 + 1) * 50;
            }
        }


        /// <summary>
        /// 滤波增益
        /// </summary>
        /// <param name="N">数组长度</param>
        /// <param name="Fs">单位时间内的采样点数</param>
        /// <param name="absH">频域增益</param>
        /// <param name="phsH">频域相位</param>
        /// <param name="fr">频率值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void filtFreqz(int N, double Fs, out List<double> absH, out List<double> phsH, out List<double> fr)
        {
            m_nfreqPoints = N;
            // Compute frequency method
            double fd = 0;
            fr = new List<double>();
            absH = new List<double>();
            phsH = new List<double>();
            // The grid steps by pi/N from 0, so the last point is pi*(N-1)/N rather than pi.
            double k = Math.PI / N;
            for (int i = 0; i < N; i++)
            {
                fr.Add(k * i);
            }

            List<double> xv, yv, xv2, yv2;
            // get amplitude;
            Hornerpv(m_Bnum, fr, out xv, out yv);   // vectorised Horner pv
            Hornerpv(m_ASen, fr, out xv2, out yv2);   // vectorised Horner pv

            // Convert 0 : pi -> 0 : Fs/2
            fd = 0.5 * Fs / Math.PI;
            for (int i = 0; i < N; i++)
            {
                // The response is B/A computed as B*conj(A)/|A|^2, which avoids a complex
                // division.
                double yv2Value = xv2[i] * xv2[i] + yv2[i] * yv2[i];
                double realValue = xv2[i] * xv[i] + yv2[i] * yv[i];
                double imagValue = xv2[i] * yv[i] - yv2[i] * xv[i];
                // abs value
                absH.Add(20 * Math.Log10(Math.Sqrt(realValue * realValue + imagValue * imagValue) / yv2Value));

                // phase value
                phsH.Add(Math.Atan2(imagValue, realValue));

                fr[i] = fd * fr[i];
            }

            m_pFreq = fr.ToArray();
            m_pAmple = absH.ToArray();
            m_pPhase = phsH.ToArray();
            m_bStability = true;

            // Axis limits are recomputed from the arrays just stored.
            GetMaxMin();
        }

        /** Hornerpv 
        * @ brief
        * @param ps 参数
        * @param x 产生的数据
        * @param rv 
        * @param iv 
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Hornerpv(List<double> ps, List<double> x, out List<double> rv, out List<double> iv)
        {
            rv = new List<double>();
            iv = new List<double>();
            for (int i = 0; i < x.Count; i++)
            {
                rv.Add(0);
                iv.Add(0);
            }
            // For each angle x, the polynomial sum of ps[i]*e^(-j*i*x) is evaluated by Horner's
            // rule, with rv and iv as the real and imaginary parts.
            for (int k = 0; k < x.Count; k++)
            {
                double g = Math.Cos(x[k]), h = Math.Sin(x[k]);
                for (int i = ps.Count - 1; i >= 0; i--)
                {
                    double r = rv[k];
                    // This multiplies the running complex value by e^(-j*x) = g - j*h, then adds
                    // the next real coefficient.
                    rv[k] = r * g + iv[k] * h + ps[i];
                    iv[k] = iv[k] * g - r * h;
                }
            }
        }

        /** eqfiltcoef
        * @ brief 等价系数0值优化
        * @param Bnum 数据集
        * @param Aden 数据集
        */
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void eqfiltcoef(List<double> Bnum, List<double> Aden)
        {
            //1、数组大小为最大系数的数组
            if (Aden.Count > Bnum.Count)
            {
                int t = Aden.Count - Bnum.Count;
                for (int i = 0; i < t; i++)
                {
                    Bnum.Add(0);
                }
            }
            if (Aden.Count < Bnum.Count)
            {
                int t = Bnum.Count - Aden.Count;
                for (int i = 0; i < t; i++)
                {
                    Aden.Add(0);
                }
            }
            //3、0值优化
            int n = Aden.Count;
            // Index 0 is never removed, and any higher index where both lists hold zero is
            // removed, not only trailing ones.
            for (int i = n - 1; i != 0; i--)
            {
                if ((Aden[i] == 0) && (Bnum[i] == 0))
                {
                    Bnum.RemoveAt(i);
                    Aden.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// mx2lup
        /// </summary>
        /// <param name="mA">原始矩阵数据</param>
        /// <param name="vb">向量数据</param>
        /// <param name="xv">求解结果</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void mx2lup(List<List<double>> mA, List<double> vb, out List<double> xv)
        {
            List<int> vp = new List<int>();
            int n = mA.Count;
            vp.Capacity = n;
            xv = new List<double>();
            for (int i = 0; i < n; i++)
            {
                vp.Add(i);
                xv.Add(0);
            }
            // 分解LUP
            for (int k = 0; k < n - 1; k++)
            {
                // Partial pivoting: the row with the largest magnitude in column k becomes the
                // pivot, and vp records the swap so vb can be permuted the same way.
                double p = 0;
                int idx = 0;
                for (int i = k; i < n; i++)
                {
                    if (Math.Abs(mA[i][k]) > p)
                    {
                        p = Math.Abs(mA[i][k]);
                        idx = i;
                    }
                }

                int tmpInt = vp[k];
                vp[k] = vp[idx];
                vp[idx] = tmpInt;

                List<double> tmpList = mA[k];
                mA[k] = mA[idx];
                mA[idx] = tmpList;

                for (int i = k + 1; i < n; i++)
                {
                    // Multipliers are stored below the diagonal in place, forming L with an
                    // implicit unit diagonal, while U takes the upper part.
                    mA[i][k] /= mA[k][k];
                    for (int j = k + 1; j < n; j++)
                    {
                        mA[i][j] = mA[i][j] - mA[i][k] * mA[k][j];
                    }
                }

            }
            // 正向替换计算x
            for (int i = 0; i < n; ++i)
            {
                double sum = 0;
                for (int j = 0; j < i; j++)
                {
                    sum += mA[i][j] * xv[j];
                }
                // Forward substitution with unit-diagonal L and the permuted right-hand side, so
                // no division is needed.
                xv[i] = vb[vp[i]] - sum;
            }
            // 向后替换计算x
            for (int i = n - 1; i >= 0; i--)
            {
                double sum = 0;
                for (int j = i + 1; j < n; j++)
                {
                    sum += mA[i][j] * xv[j];
                }
                // Back substitution divides by U's diagonal and turns the intermediate values into
                // the solution.
                xv[i] = (xv[i] - sum) / mA[i][i];
            }
        }

        /// <summary>
        /// validcond; check for valid conditions.
        /// </summary>
        /// <param name="wi"></param>
        /// <param name="th"></param>
        /// <param name="M2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool validcond(List<double> wi, List<double> th, ref int M2)
        {
            for (int i = 0; i < M2; ++i)
            {
                double vi = th[i] + M2 * wi[i];
                // This detects a target whose angle vi gives sin(vi) within 1e-10 of 1.
                if (1 - Math.Sin(vi) < 1.0e-10)
                {
                    // For an odd index, an extra target at pi with phase -2*pi is appended and the
                    // order grows by one. For an even index, the frequency is moved 10% of the way
                    // toward its pair partner.
                    if (i % 2 != 0)
                    {
                        wi.Add(Math.PI);
                        th.Add(-2 * Math.PI);
                        ++M2;
                        break;
                    }
                    wi[i] += (wi[i + 1] - wi[i]) * 0.1;
                    break;
                }
            }
            bool bSuccess = true;
            // This second pass nudges any target still at that condition and reports failure,
            // while CreateNotch continues the design anyway.
            for (int i = 0; i < M2; ++i)
            {
                double vi = th[i] + M2 * wi[i];
                if (1 - Math.Sin(vi) < 1.0e-10)
                {
                    if (i % 2 != 0)
                        wi[i] += (wi[i] - wi[i - 1]) * 0.1;
                    else
                        wi[i] += (wi[i + 1] - wi[i]) * 0.1;
                    bSuccess = false;
                }
            }
            return bSuccess;
        }
    }
}
