/*
 * Turns a once-per-revolution key signal and a per-tooth signal into tooth angles, instantaneous
 * rotation figures and a torsion spectrum. Both signals are first doubled in rate by upsampling.
 * Each rising crossing of Zeroline is then placed to a fraction of a sample with a local Lagrange
 * polynomial. Constant_speed uses these positions over whole key-to-key revolutions to fill the
 * per-tooth angles that Torsion_angle takes as angle_tooth_ave. Torsion_angle turns tooth crossing
 * times into speed, displacement, acceleration and torsion series, and TorsionFFT resamples the
 * torsion series onto an even time grid with a cubic spline before taking its spectrum.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public partial class NiuZhenMath
    {
        /// <summary>
        /// Fills angle_tooth_ave[0..Tooth_num-1] with each tooth's angle in radians, averaged over
        /// revolutions; the caller sizes the array. Rising key crossings mark revolution
        /// boundaries, and the tooth crossings inside each pair of boundaries are refined and their
        /// spacings normalised so one revolution totals 2π. Each signal needs at least nine samples
        /// for upsampling. The key crossings must leave at least two revolutions, because the last
        /// gap is copied from the round before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Constant_speed(double[] x_key, double[] x_tooth, int Tooth_num, double Zeroline, ref double[] angle_tooth_ave)
        {
            if (x_key == null) return;
            if (x_tooth == null || x_key.Length <= 0) return;
            if (x_tooth.Length > 0 && x_key.Length == x_tooth.Length)
            {
                int nKeyNum = x_key.Length;
                // Upsampling doubles the rate, so every later index counts half-samples of the
                // input.
                int nFlagNum = nKeyNum * 2;
                int i, j, k;
                double[] fX = new double[nFlagNum];
                upsampling(x_key, nKeyNum, fX);
                double[] fY = new double[nFlagNum];
                upsampling(x_tooth, nKeyNum, fY);
                int[] itemp = new int[nFlagNum];
                for (i = 0; i < nFlagNum; i++)
                {
                    itemp[i] = i;
                }
                int[] Key_change = new int[nFlagNum];
                int nKeyCount = 0;
                // A crossing is kept when the product of neighbours falls below Zeroline and the
                // signal rises; with Zeroline 0, samples -0.3 then 0.5 give -0.15 and a rise, so
                // j, the sample before the crossing, is stored.
                for (j = 0; j < nFlagNum - 1; j++)
                {
                    if (fX[j] * fX[j + 1] < Zeroline)
                    {
                        if (fX[j + 1] - fX[j] > 0)
                        {
                            Key_change[nKeyCount] = j;
                            nKeyCount++;
                        }
                    }
                }
                int[] Signal_change = new int[nFlagNum];
                int nToothCount = 0;
                for (j = 0; j < nFlagNum - 1; j++)
                {
                    if (fY[j] * fY[j + 1] < Zeroline)
                    {
                        if (fY[j + 1] - fY[j] > 0)
                        {
                            Signal_change[nToothCount] = j;
                            nToothCount++;
                        }
                    }
                }

                // Rows use key crossings 0 to n-1 as boundaries, so five key crossings give n = 4
                // and three rows over [K0,K1], [K1,K2] and [K2,K3]; the last key crossing closes
                // no row.
                int n = nKeyCount - 1;
                int[][] Tooth_coordinate = new int[n - 1][];
                for (i = 0; i < n - 1; i++)
                {
                    Tooth_coordinate[i] = new int[Tooth_num];
                }
                // Tooth crossings inside a revolution's key bounds, ends included, are taken in
                // order until Tooth_num are stored; a row with fewer teeth keeps 0 in its unused
                // slots.
                for (int r = 1; r < n; r++)
                {
                    int q = 0;
                    for (int s = 0; s < nToothCount; s++)
                    {
                        if (Signal_change[s] < Key_change[r - 1] || Signal_change[s] > Key_change[r]) continue;
                        if (q >= Tooth_num) break;
                        Tooth_coordinate[r - 1][q] = Signal_change[s];
                        q++;
                    }
                }

                int nRound = n - 1;
                double[][] zeroPoint = new double[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    zeroPoint[i] = new double[Tooth_num];
                }
                double[] yyy = new double[34];
                double[] xxx = new double[34];
                double[] xxy = new double[17];
                double[] yyx = new double[17];
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        int idx = Tooth_coordinate[i][j];
                        // Neighbouring indices differ by 1, so the 34 points run from idx to idx+1
                        // in steps of 1/33.
                        double step = (itemp[idx + 1] - itemp[idx]) / 33d;
                        for (k = 0; k < 34; k++)
                        {
                            xxx[k] = itemp[idx] + step * k;
                        }
                        yyy[0] = fY[itemp[idx]];
                        // The fit window is idx-8 to idx+8, clipped to the array, so it shrinks
                        // near the ends; idx = 3 gives samples 0 to 11, twelve points.
                        int nA1 = idx - 8;
                        if (nA1 < 0) nA1 = 0;
                        int nA2 = idx + 8;
                        if (nA2 >= nFlagNum) nA2 = nFlagNum - 1;
                        for (k = nA1; k <= nA2; k++)
                        {
                            xxy[k - nA1] = itemp[k];
                            yyx[k - nA1] = fY[k];
                        }
                        // Only the 32 interior points come from the polynomial; the two end points
                        // are the measured samples, so the curve is pinned to the data on both
                        // sides.
                        for (k = 1; k <= 32; k++)
                        {
                            yyy[k] = GetValueLagrange(xxy, yyx, nA2 - nA1 + 1, xxx[k]);
                        }
                        yyy[33] = fY[itemp[idx] + 1];
                        // The first sub-step whose ends straddle Zeroline is solved by
                        // straight-line interpolation, x = xxx[k] +
                        // (xxx[k+1]-xxx[k])·(Zeroline-yyy[k])/(yyy[k+1]-yyy[k]); if none
                        // straddles, zeroPoint keeps its default 0.
                        for (k = 0; k < 33; k++)
                        {
                            if ((yyy[k] - Zeroline) * (yyy[k + 1] - Zeroline) < 0)
                            {
                                double zy2 = (xxx[k + 1] - xxx[k]) * (Zeroline - yyy[k]);
                                double zy3 = yyy[k + 1] - yyy[k];
                                zeroPoint[i][j] = zy2 / zy3 + xxx[k];
                                break;
                            }
                        }
                    }
                }

                double[][] ychafen = new double[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    ychafen[i] = new double[Tooth_num];
                }
                for (j = 0; j < Tooth_num - 1; j++)
                {
                    for (i = 0; i < nRound; i++)
                    {
                        ychafen[i][j] = zeroPoint[i][j + 1] - zeroPoint[i][j];
                    }
                }
                for (i = 0; i < nRound - 1; i++)
                {
                    ychafen[i][Tooth_num - 1] = zeroPoint[i + 1][0] - zeroPoint[i][Tooth_num - 1];
                }
                // The final round has no following round to close its last gap, so it copies the
                // previous round's; this index needs nRound of at least 2.
                ychafen[nRound - 1][Tooth_num - 1] = ychafen[nRound - 2][Tooth_num - 1];

                double[][] ysum = new double[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    ysum[i] = new double[Tooth_num];
                }
                double[] fsum = new double[nRound];
                Array.Clear(fsum, 0, nRound);
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        fsum[i] += ychafen[i][j];
                    }
                }
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        ysum[i][j] = fsum[i];
                    }
                }

                double[][] fangle = new double[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    fangle[i] = new double[Tooth_num];
                }
                // Each gap becomes its share of 2π: gaps 10, 12, 8 and 10 (sum 40) give 0.5π,
                // 0.6π, 0.4π and 0.5π.
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        fangle[i][j] = ychafen[i][j] / ysum[i][j] * 6.2831853;
                    }
                }
                for (j = 0; j < Tooth_num; j++)
                {
                    angle_tooth_ave[j] = 0d;
                    for (i = 0; i < nRound; i++)
                    {
                        angle_tooth_ave[j] += fangle[i][j];
                    }
                    angle_tooth_ave[j] /= nRound;
                }
            }
        }

        /// <summary>
        /// Returns the length nCount = Tooth_num·(nRound-1) shared by every output series, or -1
        /// when inputs are null or empty, angle_tooth_ave's length differs from Tooth_num, fewer
        /// than two tooth crossings are found, or fewer than two whole revolutions of teeth remain.
        /// The out arrays are set to null first, so each early return leaves them null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Torsion_angle(double fs, double[] x_key_no, double[] x_tooth_no, int Tooth_num, double[] angle_tooth_ave, double Zeroline, out double[] zerotimes, out double[] V_instantaneous, out double[] D_instantaneous, out double[] A_instantaneous, out double[] V_instantRotate, out double[] Torsion_angle)
        {
            zerotimes = V_instantaneous = D_instantaneous = A_instantaneous = V_instantRotate = Torsion_angle = null;
            if (x_key_no == null || x_tooth_no == null) return -1;
            if (x_key_no.Length <= 0) return -1;
            if (x_tooth_no.Length <= 0) return -1;
            if (angle_tooth_ave.Length != Tooth_num) return -1;

            int a = x_key_no.Length, b = a * 2;
            int i, j, k;
            double[] x = new double[b];
            upsampling(x_key_no, a, x);
            double[] y = new double[b];
            upsampling(x_tooth_no, a, y);

            // Analysis starts at the first rising key crossing, so tooth times are measured from
            // that point; with no such crossing nStart stays 0 and the whole signal is used.
            int nStart = 0;
            for (i = 0; i < b - 1; i++)
            {
                if (x[i] * x[i + 1] < Zeroline && x[i + 1] - x[i] > 0)
                {
                    nStart = i;
                    break;
                }
            }
            int nFlagNum = b - nStart;
            double[] fY = new double[nFlagNum];
            Array.Copy(y, nStart, fY, 0, nFlagNum);
            int[] itemp = new int[nFlagNum];
            for (i = 0; i < nFlagNum; i++)
            {
                itemp[i] = i;
            }
            int[] Signal_change = new int[nFlagNum];
            int n = 0;
            for (i = 0; i < nFlagNum - 1; i++)
            {
                if (fY[i] * fY[i + 1] < Zeroline)
                {
                    if (fY[i + 1] - fY[i] > 0)
                    {
                        Signal_change[n] = i;
                        n++;
                    }
                }
            }
            if (n <= 1) return -1;

            double[] ZeroTime = new double[n];
            double[] yyy = new double[34];
            double[] xxx = new double[34];
            double[] xxy = new double[17];
            double[] yyx = new double[17];
            // Each tooth crossing is refined as in Constant_speed, and the half-sample position is
            // divided by 2·fs to give seconds, since upsampling doubled the rate; position 2001.5
            // at fs = 1000 gives 1.00075 s. A crossing that no sub-step straddles keeps ZeroTime
            // 0.
            for (i = 0; i < n; i++)
            {
                int idx = Signal_change[i];
                double step = (itemp[idx + 1] - itemp[idx]) / 33d;
                for (k = 0; k < 34; k++)
                {
                    xxx[k] = itemp[idx] + step * k;
                }
                yyy[0] = fY[itemp[idx]];
                int nA1 = idx - 8;
                if (nA1 < 0) nA1 = 0;
                int nA2 = idx + 8;
                if (nA2 >= nFlagNum) nA2 = nFlagNum - 1;
                for (k = nA1; k <= nA2; k++)
                {
                    xxy[k - nA1] = itemp[k];
                    yyx[k - nA1] = fY[k];
                }
                for (k = 1; k <= 32; k++)
                {
                    yyy[k] = GetValueLagrange(xxy, yyx, nA2 - nA1 + 1, xxx[k]);
                }
                yyy[33] = fY[itemp[idx] + 1];
                for (k = 0; k < 33; k++)
                {
                    if ((yyy[k] - Zeroline) * (yyy[k + 1] - Zeroline) < 0)
                    {
                        double zy2 = (xxx[k + 1] - xxx[k]) * (Zeroline - yyy[k]);
                        double zy3 = yyy[k + 1] - yyy[k];
                        ZeroTime[i] = zy2 / zy3 + xxx[k];
                        ZeroTime[i] /= 2d * fs;
                        break;
                    }
                }
            }

            // Integer division drops teeth past the last whole revolution; 25 crossings with
            // Tooth_num 12 give 2 rounds.
            int nRound = n / Tooth_num;
            if (nRound < 2) return -1;
            double[] fRoundTime = new double[nRound];
            for (i = 0; i < nRound; i++)
            {
                fRoundTime[i] = ZeroTime[Tooth_num * i];
            }
            double[] fRoundSpeed = new double[nRound - 1];
            for (i = 0; i < nRound - 1; i++)
            {
                // Mean speed of a round is 2π over the time between round starts, in rad/s; a 0.02
                // s round gives about 314.16 rad/s.
                fRoundSpeed[i] = 6.2831853 / (fRoundTime[i + 1] - fRoundTime[i]);
            }
            double[] fAveSpeed = new double[Tooth_num * (nRound - 1)];
            for (j = 0; j < Tooth_num; j++)
            {
                for (i = 0; i < nRound - 1; i++)
                {
                    fAveSpeed[i * Tooth_num + j] = fRoundSpeed[i];
                }
            }

            int nTooth = angle_tooth_ave.Length;
            // nCount covers every tooth of all but the last round, since the last round start only
            // closes the previous round's duration.
            int nCount = nTooth * (nRound - 1);
            int nLast = n - 1;
            double[] fDeltaT = new double[nCount];
            if (nCount > nLast)
            {
                for (i = 0; i < nLast; i++)
                {
                    fDeltaT[i] = ZeroTime[i + 1] - ZeroTime[i];
                }
                for (i = nLast; i < nCount; i++)
                {
                    fDeltaT[i] = 1d;
                }
            }
            else
            {
                for (i = 0; i < nCount; i++)
                {
                    fDeltaT[i] = ZeroTime[i + 1] - ZeroTime[i];
                }
            }
            double[] fAngle = new double[nCount];
            for (i = 0; i < nRound - 1; i++)
            {
                for (j = 0; j < nTooth; j++)
                {
                    fAngle[i * nTooth + j] = angle_tooth_ave[j];
                }
            }

            V_instantaneous = new double[nCount];
            D_instantaneous = new double[nCount];
            A_instantaneous = new double[nCount];
            for (i = 0; i < nCount; i++)
            {
                V_instantaneous[i] = fAngle[i] / fDeltaT[i];
            }
            // Integration subtracts the mean from its input in place, so each helper gets a fresh
            // copy of the speeds in fTemp; fs is passed as their sample rate.
            double[] fTemp = new double[nCount];
            Array.Copy(V_instantaneous, fTemp, nCount);
            Integration(fs, nCount, fTemp, D_instantaneous, 1d);
            Array.Copy(V_instantaneous, fTemp, nCount);
            Differential(fs, nCount, fTemp, A_instantaneous, 1d);
            V_instantRotate = new double[nCount];
            Torsion_angle = new double[nCount];
            zerotimes = new double[nCount];
            // 180/π turns rad/s into deg/s and the displacement and acceleration into degree
            // units, 60/(2π) gives revolutions per minute, and each torsion entry is the speed
            // excess over the round mean times its tooth interval.
            for (i = 0; i < nCount; i++)
            {
                fAveSpeed[i] *= 57.295779;
                V_instantRotate[i] = V_instantaneous[i] * 9.549296;
                V_instantaneous[i] *= 57.295779;
                D_instantaneous[i] *= 57.295779;
                A_instantaneous[i] *= 57.295779;
                Torsion_angle[i] = (V_instantaneous[i] - fAveSpeed[i]) * fDeltaT[i];
                zerotimes[i] = ZeroTime[i];
            }
            return nCount;
        }

        /// <summary>
        /// 扭转角离散点做FFT
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TorsionFFT(double[] zerotimes, double[] Torsion_angle, int nAnalysePoints, ref double[] px, ref double[] py)
        {
            // Returns without touching px or py on null or mismatched input or fewer than two
            // analysis points; otherwise the caller must size px and py to at least
            // nAnalysePoints. GetChaZhi also needs two or more strictly rising times.
            if (zerotimes == null) return;
            if (Torsion_angle == null) return;
            if (zerotimes.Length != Torsion_angle.Length) return;
            if (nAnalysePoints <= 1) return;

            int n, i;
            double[] newzerotime = new double[nAnalysePoints];
            double[] newdata = new double[nAnalysePoints];
            n = zerotimes.Length;
            double timemax = zerotimes[0], timemin = zerotimes[0];
            for (i = 0; i < n; i++)
            {
                if (timemax < zerotimes[i]) timemax = zerotimes[i];
                if (timemin > zerotimes[i]) timemin = zerotimes[i];
            }
            double timesub = (timemax - timemin) / (nAnalysePoints - 1);
            for (i = 0; i < nAnalysePoints; i++)
            {
                newzerotime[i] = timemin + i * timesub;
            }
            GetChaZhi(n, zerotimes, Torsion_angle, nAnalysePoints, newzerotime, newdata); //插值等距以作FFT

            float[] data = new float[nAnalysePoints];
            for (i = 0; i < nAnalysePoints; i++) data[i] = (float)newdata[i];

            FFT fFT = new FFT();
            fFT.fft(nAnalysePoints, data);
            float[] ps = new float[nAnalysePoints];
            fFT.GetAmple(ps);

            // Bin i lies at i/(nAnalysePoints·timesub) Hz; 1024 points spaced 0.001 s put bin 1
            // near 0.977 Hz.
            for (i = 0; i < nAnalysePoints; i++)
            {
                px[i] = i / timesub / nAnalysePoints;
                py[i] = ps[i];
            }
        }

        /// <summary>
        /// Integrates data1 into data2 by the trapezoid rule at step 1/fltSampleFrequency,
        /// subtracts the least-squares line through the result, then scales by aa; data1 is left
        /// with its mean removed. At rate 1, [0,2,4] becomes [-2,0,2], integrates to [0,-1,0], and
        /// removing the fitted line (intercept -1/3, slope 0) gives [1/3,-2/3,1/3].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Integration(double fltSampleFrequency, int nDataCount, double[] data1, double[] data2, double aa = 1.0)
        {
            int i;
            double c, d, e, f, h, k, t, sum, theta;
            sum = 0;
            for (i = 0; i < nDataCount; i++)
            {
                sum += data1[i];
            }
            sum /= nDataCount;
            for (i = 0; i < nDataCount; i++)
            {
                data1[i] -= sum;
            }
            h = 0; k = 0; f = 0; e = 0;
            data2[0] = 0.0;
            c = data1[0];
            for (i = 1; i < nDataCount; i++)
            {
                d = data1[i];
                data2[i] = data2[i - 1] + (c + d) / fltSampleFrequency / 2d;
                t = i / fltSampleFrequency;
                e += t;
                f += data2[i];
                h += t * t;
                k += t * data2[i];
                c = d;
            }
            // Intercept c and slope d come from the normal equations, with theta = NΣt² - (Σt)² as
            // their determinant; point 0 adds nothing to the sums but counts in N.
            theta = nDataCount * h - e * e;
            c = (f * h - e * k) / theta;
            d = (nDataCount * k - e * f) / theta;
            for (i = 0; i < nDataCount; i++)
            {
                data2[i] += -c - d * i / fltSampleFrequency;
            }
            for (i = 0; i < nDataCount; i++)
            {
                data2[i] *= aa;
            }
        }

        /// <summary>
        /// Writes the derivative of data1 into data2: a central difference (x[i+1]-x[i-1])·fs/2
        /// inside, a three-point forward difference at the first sample and 0 for the last two,
        /// then scales by aa. Needs three or more samples, since it reads data1[2]. At rate 1,
        /// [0,1,4,9] gives [0,2,0,0].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Differential(double fltSampleFrequency, int nDataCount, double[] data1, double[] data2, double aa = 1.0)
        {
            double x0, x1, x2, m;
            m = 2.0 / fltSampleFrequency;
            x0 = data1[0]; x1 = data1[1]; x2 = data1[2];
            data2[0] = (-3 * x0 + 4 * x1 - x2) / m;
            for (int i = 1; i < nDataCount - 1; i++)
            {
                x2 = data1[i + 1];
                data2[i] = (x2 - x0) / m;
                x0 = x1; x1 = x2;
            }
            data2[nDataCount - 2] = 0; data2[nDataCount - 1] = 0;
            for (int i = 0; i < nDataCount; i++)
            {
                data2[i] = data2[i] * aa;
            }
        }

        /// <summary>
        /// Evaluates a cubic spline through the n points (x, y) at the m times in t, writing z. A
        /// tridiagonal sweep finds the first derivative at each knot, held in u, with the end
        /// derivatives fixed to the slopes of the first and last segments; each value is then built
        /// from cubic Hermite weights on its interval. x must rise strictly and n must be at least
        /// 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetChaZhi(int n, double[] x, double[] y, int m, double[] t, double[] z)
        {
            int i, j;
            double h0, h1, lamta, f, d, d2;
            double[] h = new double[n];
            double[] u = new double[n];

            u[0] = (y[1] - y[0]) / (x[1] - x[0]);
            u[n - 1] = (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]);
            h[0] = u[0];
            u[0] = 0.0;
            h0 = x[1] - x[0];
            for (i = 1; i <= n - 2; i++)
            {
                h1 = x[i + 1] - x[i];
                lamta = h0 / (h0 + h1);
                f = (1 - lamta) * (y[i] - y[i - 1]) / h0;
                f = 3 * (f + lamta * (y[i + 1] - y[i]) / h1);
                u[i] = -lamta / (2 + (1 - lamta) * u[i - 1]);
                h[i] = f - (1 - lamta) * h[i - 1];
                h[i] = h[i] / (2 + (1 - lamta) * u[i - 1]);
                h0 = h1;
            }
            for (i = n - 2; i >= 0; i--)
            {
                u[i] = u[i] * u[i + 1] + h[i];
            }
            for (i = 0; i <= n - 2; i++)
            {
                h[i] = x[i + 1] - x[i];
            }
            // The search walks up from 0 until t[j] is at most x[i+1]; times at or past the last
            // knot use the last interval, and times before x[0] use the first, so they
            // extrapolate.
            for (j = 0; j <= m - 1; j++)
            {
                if (t[j] >= x[n - 1])
                {
                    i = n - 2;
                }
                else
                {
                    i = 0;
                    while (t[j] > x[i + 1])
                    {
                        i++;
                    }
                }
                d = (x[i + 1] - t[j]) / h[i];
                d2 = d * d;
                z[j] = (3 * d2 - 2 * d2 * d) * y[i];
                z[j] = z[j] + h[i] * (d2 - d2 * d) * u[i];
                d = (t[j] - x[i]) / h[i];
                d2 = d * d;
                z[j] = z[j] + (3 * d2 - 2 * d2 * d) * y[i + 1];
                z[j] = z[j] - h[i] * (d2 - d2 * d) * u[i + 1];
            }
        }

        /// <summary>
        /// Doubles the rate of nDataCount inputs into OutputData, which must hold 2·nDataCount
        /// values: inputs fill even slots, zeros odd ones, and fir_filter smooths the result. A
        /// point-reflected run of the first inputs primes the filter state and a reflected run of
        /// the last inputs flushes it. Needs at least nine inputs, since it reads InputData[8] and
        /// InputData[nDataCount-9].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void upsampling(double[] InputData, int nDataCount, double[] OutputData)
        {
            int i, k;
            double[] g, w;
            int nAnalysePoints1 = 8, width = 2, nOrder = 17;

            Array.Clear(OutputData, 0, nDataCount * width);
            for (i = 0; i < nDataCount; i++)
            {
                OutputData[i * width] = InputData[i];
            }
            g = new double[nOrder - 1];
            w = new double[nOrder - 1];
            for (i = 0; i < nAnalysePoints1; i++)
            {
                g[i * width] = 2 * InputData[0] - InputData[nAnalysePoints1 - i];
            }
            fir_filter(g, nOrder - 1, w);
            fir_filter(OutputData, nDataCount * width, w);

            // Moves outputs eight half-samples earlier, the offset of the centre tap among the 17;
            // the freed last eight slots are refilled from the tail run below.
            for (i = 0; i < (nDataCount - 4) * width; i++)
            {
                OutputData[i] = OutputData[i + nAnalysePoints1];
            }
            Array.Clear(g, 0, nOrder - 1);
            for (i = 0; i < nAnalysePoints1; i++)
            {
                g[i * width] = 2 * InputData[nDataCount - 1] - InputData[nDataCount - 2 - i];
            }
            fir_filter(g, nOrder - 1, w);

            k = (nDataCount - 4) * width;
            for (i = 0; i < nAnalysePoints1; i++)
            {
                OutputData[k + i] = g[i];
            }
        }

        /// <summary>
        /// Runs the 17 fixed taps over nInputData in place in transposed form: each output is tap 0
        /// times the input plus Zstart[0], and the 16 state values shift down while adding their
        /// tap times the input. Zstart carries state between calls, so filtering one array after
        /// another continues one stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void fir_filter(double[] nInputData, int nDataCount, double[] Zstart)
        {

            int i, j;
            double cVar;
            double[] pDoub;
            int nOrder = 16;
            pDoub = new double[]
            {
-2.27373675443232E-13,
-0.00677751383057057,
0,
0.0394577742299589,
0,
-0.142658093426689,
1.81898940354586E-12,
0.609836360663394,
1.00000000000091,
0.609836360663394,
1.81898940354586E-12,
-0.142658093426689,
0,
0.0394577742299589,
0,
-0.00677751383057057,
-2.27373675443232E-13
            };

            for (i = 0; i < nDataCount; i++)
            {
                cVar = (double)(pDoub[0] * nInputData[i] + Zstart[0]);
                for (j = 1; j < nOrder; j++)
                {
                    Zstart[j - 1] = pDoub[j] * nInputData[i] + Zstart[j];
                }
                Zstart[nOrder - 1] = pDoub[nOrder] * nInputData[i];
                nInputData[i] = cVar;
            }
        }

        /// <summary>
        /// Evaluates at t the Lagrange polynomial through nCount points, weighting each y by the
        /// product of (t - x_i)/(x_j - x_i) over the other points. Returns -1 for nCount below 1,
        /// the single y for one point and the straight line for two; x values must be distinct.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetValueLagrange(double[] pXdata, double[] pYdata, int nCount, double t)
        {
            double ddValue = -1, vCha = 0, vCha1 = 0, xChaa = 1;
            int i, j;
            if (nCount < 1) return ddValue;
            if (nCount == 1)
            {
                ddValue = pYdata[0];
                return ddValue;
            }
            if (nCount == 2)
            {
                vCha = pYdata[0] * (t - pXdata[1]) - pYdata[1] * (t - pXdata[0]);
                vCha1 = pXdata[0] - pXdata[1];
                ddValue = vCha / vCha1;
                return ddValue;
            }
            ddValue = 0;
            for (j = 0; j < nCount; j++)
            {
                xChaa = 1;
                for (i = 0; i < nCount; i++)
                {
                    if (i != j)
                    {
                        xChaa = xChaa * ((t - pXdata[i]) / (pXdata[j] - pXdata[i]));
                    }
                }
                ddValue = ddValue + xChaa * pYdata[j];
            }
            return ddValue;
        }

    }
}
