/*
 * Turns sampled key and tooth pulse signals, held as float, into per-tooth angles, instantaneous
 * rotation series and a torsion spectrum. Each signal is upsampled to twice its rate, its rising
 * Zeroline crossings are found, and each crossing is pinned to a fraction of a half-sample by a
 * Lagrange fit. Constant_speed turns those positions into per-revolution angle shares.
 * Torsion_angle turns crossing times into speed, displacement, acceleration and torsion series,
 * and TorsionFFT spline-resamples the torsion series onto an even grid before its FFT. Filter taps
 * and the integration and differentiation sums are evaluated in double and cast back to float when
 * stored.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    public partial class NiuZhenMath
    {
        /// <summary>
        /// Estimates the angle each tooth spans from the key and tooth signals. Every full
        /// revolution between two key pulses is normalised to 2π, then each tooth's share is
        /// averaged over the revolutions. The caller must size angle_tooth_ave to Tooth_num. It is
        /// left untouched when the inputs are null, empty or of unequal length, or when fewer than
        /// four key or two tooth crossings are found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Constant_speed(float[] x_key, float[] x_tooth, int Tooth_num, float Zeroline, ref float[] angle_tooth_ave)
        {
            if (x_key == null || x_tooth == null) return;
            if (x_key.Length <= 0) return;
            if (x_tooth.Length > 0 && x_key.Length == x_tooth.Length)
            {
                int nKeyNum = x_key.Length;
                // Twice the input length: upsampling writes one value per half-sample, so all
                // crossing indices below are in half-samples.
                int nFlagNum = nKeyNum * 2;
                int i, j, k;
                float[] fX = new float[nFlagNum];
                // upsampling needs at least nine samples in each signal, since it reads
                // InputData[8] and InputData[nDataCount-9].
                upsampling(x_key, nKeyNum, fX);
                float[] fY = new float[nFlagNum];
                upsampling(x_tooth, nKeyNum, fY);
                int[] itemp = new int[nFlagNum];
                for (i = 0; i < nFlagNum; i++)
                {
                    itemp[i] = i;
                }
                // Key_change records j, the half-sample just before each rising key crossing, so
                // its first nKeyCount entries increase.
                int[] Key_change = new int[nFlagNum];
                int nKeyCount = 0;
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
                // Two key crossings bound one revolution, and at least two kept revolutions are
                // needed. Fewer give nothing to normalise, so the output is left as it was.
                if (nKeyCount <= 3) return;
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
                if (nToothCount <= 1) return;

                // Tooth_coordinate gets n-1 = nKeyCount-2 rows, and row r-1 takes the teeth
                // between key crossings r-1 and r; six key crossings give four rows, from K0–K1 to
                // K3–K4.
                int n = nKeyCount - 1;
                int[][] Tooth_coordinate = new int[n - 1][];
                for (i = 0; i < n - 1; i++)
                {
                    Tooth_coordinate[i] = new int[Tooth_num];
                }
                for (int r = 1; r < n; r++)
                {
                    int q = 0;
                    for (int s = 0; s < nToothCount; s++)
                    {
                        // A tooth exactly on a key crossing index fits both neighbouring rows,
                        // since both bounds are inclusive; once a row holds Tooth_num teeth the
                        // rest are skipped.
                        if (Signal_change[s] < Key_change[r - 1] || Signal_change[s] > Key_change[r]) continue;
                        if (q >= Tooth_num) break;
                        Tooth_coordinate[r - 1][q] = Signal_change[s];
                        q++;
                    }
                }

                int nRound = n - 1;
                float[][] zeroPoint = new float[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    zeroPoint[i] = new float[Tooth_num];
                }
                // Buffers reused for every tooth: 34 evaluation points across one half-sample, and
                // a window of at most 17 samples around the crossing.
                float[] yyy = new float[34];
                float[] xxx = new float[34];
                float[] xxy = new float[17];
                float[] yyx = new float[17];
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        int idx = Tooth_coordinate[i][j];
                        // itemp[idx] is idx, so the step is 1/33 and xxx[k] = idx + k/33.
                        float step = (itemp[idx + 1] - itemp[idx]) / 33f;
                        for (k = 0; k < 34; k++)
                        {
                            xxx[k] = itemp[idx] + step * k;
                        }
                        yyy[0] = fY[itemp[idx]];
                        // Near the end of the data, with nFlagNum 100 and idx 95, nA2 becomes 99
                        // and nA1 87, so the polynomial runs through 13 points.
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
                        // The first of the 33 sub-steps that straddles Zeroline gives the crossing
                        // by straight-line interpolation; with Zeroline 0, idx 40, yyy[0] = -0.2
                        // and yyy[1] = 0.6, the result is 40 + (1/33)·(0.2/0.8) ≈ 40.0076.
                        for (k = 0; k < 33; k++)
                        {
                            if ((yyy[k] - Zeroline) * (yyy[k + 1] - Zeroline) < 0)
                            {
                                float zy2 = (xxx[k + 1] - xxx[k]) * (Zeroline - yyy[k]);
                                float zy3 = yyy[k + 1] - yyy[k];
                                zeroPoint[i][j] = zy2 / zy3 + xxx[k];
                                break;
                            }
                        }
                    }
                }

                // ychafen holds the spacing in half-samples from each tooth to the next one around
                // the shaft, wrapping from a round's last tooth to the next round's first.
                float[][] ychafen = new float[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    ychafen[i] = new float[Tooth_num];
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
                // With no next round, the final round borrows the previous round's closing gap,
                // which exists because the key-count return above guarantees nRound of at least 2.
                ychafen[nRound - 1][Tooth_num - 1] = ychafen[nRound - 2][Tooth_num - 1];

                float[][] ysum = new float[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    ysum[i] = new float[Tooth_num];
                }
                // A round's spacings sum to its length in half-samples, so dividing by that sum
                // makes each round's shares add to one before scaling by 2π.
                float[] fsum = new float[nRound];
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

                float[][] fangle = new float[nRound][];
                for (i = 0; i < nRound; i++)
                {
                    fangle[i] = new float[Tooth_num];
                }
                for (i = 0; i < nRound; i++)
                {
                    for (j = 0; j < Tooth_num; j++)
                    {
                        fangle[i][j] = ychafen[i][j] / ysum[i][j] * 6.2831855f;
                    }
                }
                // Plain mean over rounds: 0.5π in one round and 0.6π in another give 0.55π for
                // that tooth.
                for (j = 0; j < Tooth_num; j++)
                {
                    angle_tooth_ave[j] = 0f;
                    for (i = 0; i < nRound; i++)
                    {
                        angle_tooth_ave[j] += fangle[i][j];
                    }
                    angle_tooth_ave[j] /= nRound;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Torsion_angle(float fs, float[] x_key_no, float[] x_tooth_no, int Tooth_num, float[] angle_tooth_ave, float Zeroline, out float[] zerotimes, out float[] V_instantaneous, out float[] D_instantaneous, out float[] A_instantaneous, out float[] V_instantRotate, out float[] Torsion_angle)
        {
            zerotimes = V_instantaneous = D_instantaneous = A_instantaneous = V_instantRotate = Torsion_angle = null;
            if (x_key_no == null || x_tooth_no == null) return -1;
            if (x_key_no.Length <= 0) return -1;
            if (x_tooth_no.Length <= 0) return -1;
            if (angle_tooth_ave.Length != Tooth_num) return -1;

            int a = x_key_no.Length, b = a * 2;
            int i, j, k;
            float[] x = new float[b];
            upsampling(x_key_no, a, x);
            float[] y = new float[b];
            upsampling(x_tooth_no, a, y);

            // nStart is the half-sample before the first rising key crossing, so tooth times count
            // from there; if the key never crosses, analysis starts at 0.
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
            float[] fY = new float[nFlagNum];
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

            float[] ZeroTime = new float[n];
            float[] yyy = new float[34];
            float[] xxx = new float[34];
            float[] xxy = new float[17];
            float[] yyx = new float[17];
            // Each crossing's refined half-sample position is divided by 2·fs, the upsampled rate,
            // to give seconds; position 3000 at fs = 500 gives 3 s. A crossing no sub-step
            // straddles keeps 0.
            for (i = 0; i < n; i++)
            {
                int idx = Signal_change[i];
                float step = (itemp[idx + 1] - itemp[idx]) / 33f;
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
                        float zy2 = (xxx[k + 1] - xxx[k]) * (Zeroline - yyy[k]);
                        float zy3 = yyy[k + 1] - yyy[k];
                        ZeroTime[i] = zy2 / zy3 + xxx[k];
                        ZeroTime[i] /= 2f * fs;
                        break;
                    }
                }
            }

            // Only whole revolutions count: with 12 teeth, 30 crossings give 2 rounds and the last
            // 6 crossings are not used as round starts.
            int nRound = n / Tooth_num;
            float[] fRoundTime = new float[nRound];
            for (i = 0; i < nRound; i++)
            {
                fRoundTime[i] = ZeroTime[Tooth_num * i];
            }
            if (nRound < 2) return -1;
            float[] fRoundSpeed = new float[nRound - 1];
            for (i = 0; i < nRound - 1; i++)
            {
                // 2π over the time from one round start to the next gives that round's mean speed
                // in rad/s.
                fRoundSpeed[i] = 6.2831855f / (fRoundTime[i + 1] - fRoundTime[i]);
            }
            // Stored at i·Tooth_num + j, so each entry sits beside the tooth interval it is
            // compared with in the torsion product.
            float[] fAveSpeed = new float[Tooth_num * (nRound - 1)];
            for (j = 0; j < Tooth_num; j++)
            {
                for (i = 0; i < nRound - 1; i++)
                {
                    fAveSpeed[i * Tooth_num + j] = fRoundSpeed[i];
                }
            }

            int nTooth = angle_tooth_ave.Length;
            // nCount counts the teeth of the first nRound-1 rounds; the final round start serves
            // only to close the previous round's timing.
            int nCount = nTooth * (nRound - 1);
            int nLast = n - 1;
            float[] fDeltaT = new float[nCount];
            // Interval i runs from tooth crossing i to i+1, in seconds; any positions past the n-1
            // intervals that exist get 1.
            if (nCount > nLast)
            {
                for (i = 0; i < nLast; i++)
                {
                    fDeltaT[i] = ZeroTime[i + 1] - ZeroTime[i];
                }
                for (i = nLast; i < nCount; i++)
                {
                    fDeltaT[i] = 1f;
                }
            }
            else
            {
                for (i = 0; i < nCount; i++)
                {
                    fDeltaT[i] = ZeroTime[i + 1] - ZeroTime[i];
                }
            }
            float[] fAngle = new float[nCount];
            for (i = 0; i < nRound - 1; i++)
            {
                for (j = 0; j < nTooth; j++)
                {
                    fAngle[i * nTooth + j] = angle_tooth_ave[j];
                }
            }

            V_instantaneous = new float[nCount];
            D_instantaneous = new float[nCount];
            A_instantaneous = new float[nCount];
            // Speed in rad/s: a tooth spanning 0.5236 rad passed in 0.001 s gives 523.6 rad/s.
            for (i = 0; i < nCount; i++)
            {
                V_instantaneous[i] = fAngle[i] / fDeltaT[i];
            }
            // Integration removes the mean from its input array in place, so each helper gets its
            // own fresh copy of the speeds.
            float[] fTemp = new float[nCount];
            Array.Copy(V_instantaneous, fTemp, nCount);
            Integration(fs, nCount, fTemp, D_instantaneous, 1f);
            Array.Copy(V_instantaneous, fTemp, nCount);
            Differential(fs, nCount, fTemp, A_instantaneous, 1f);
            V_instantRotate = new float[nCount];
            Torsion_angle = new float[nCount];
            zerotimes = new float[nCount];
            // Results leave in degree units: 180/π turns rad/s into deg/s and also scales
            // displacement and acceleration, while V_instantRotate uses 60/(2π) for revolutions
            // per minute.
            for (i = 0; i < nCount; i++)
            {
                fAveSpeed[i] *= 57.29578f;
                V_instantRotate[i] = V_instantaneous[i] * 9.549296f;
                V_instantaneous[i] *= 57.29578f;
                D_instantaneous[i] *= 57.29578f;
                A_instantaneous[i] *= 57.29578f;
                // Torsion is the speed deviation from the round mean times the interval over which
                // it held: 2 deg/s above average for 0.01 s gives 0.02 deg.
                Torsion_angle[i] = (V_instantaneous[i] - fAveSpeed[i]) * fDeltaT[i];
                zerotimes[i] = ZeroTime[i];
            }
            return nCount;
        }

        /// <summary>
        /// 扭转角离散点做FFT
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TorsionFFT(float[] zerotimes, float[] Torsion_angle, int nAnalysePoints, ref float[] px, ref float[] py)
        {
            // Leaves px and py unchanged on bad input; otherwise writes their first nAnalysePoints
            // entries, so both must be at least that long.
            if (zerotimes == null) return;
            if (Torsion_angle == null) return;
            if (zerotimes.Length != Torsion_angle.Length) return;
            if (nAnalysePoints <= 1) return;

            int n = zerotimes.Length, i;
            float[] newzerotime = new float[nAnalysePoints];
            float[] data = new float[nAnalysePoints];
            float timemax = zerotimes[0], timemin = zerotimes[0];
            for (i = 0; i < n; i++)
            {
                if (timemax < zerotimes[i]) timemax = zerotimes[i];
                if (timemin > zerotimes[i]) timemin = zerotimes[i];
            }
            // Grid spacing: times 0.2 to 1.2 s with 101 points give timesub 0.01 s.
            float timesub = (timemax - timemin) / (nAnalysePoints - 1);
            for (i = 0; i < nAnalysePoints; i++)
            {
                newzerotime[i] = timemin + i * timesub;
            }
            // GetChaZhi needs zerotimes rising strictly; the grid stays inside [timemin, timemax],
            // so no point is extrapolated.
            GetChaZhi(n, zerotimes, Torsion_angle, nAnalysePoints, newzerotime, data); //插值等距以作FFT

            FFT fFT = new FFT();
            fFT.fft(nAnalysePoints, data);
            float[] ps = new float[nAnalysePoints];
            fFT.GetAmple(ps);

            // Bin i lies at i/(N·timesub) Hz; with N = 101 and timesub 0.01 s, bin 1 is about 0.99
            // Hz.
            for (i = 0; i < nAnalysePoints; i++)
            {
                px[i] = i / timesub / nAnalysePoints;
                py[i] = ps[i];
            }
        }

        /// <summary>
        /// Computes a trapezoid running integral of the mean-removed input at step
        /// 1/fltSampleFrequency, subtracts its least-squares line and scales by aa; data1 is left
        /// mean-removed. The mean is taken in float and the line-fit sums in double.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Integration(float fltSampleFrequency, int nDataCount, float[] data1, float[] data2, float aa = 1.0f)
        {
            int i;
            double c, d, e, f, h, k, t, theta;
            float sum = 0f;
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
            data2[0] = 0.0f;
            c = data1[0];
            // Each data2[i] adds the average of neighbours c and d over one step; c carries the
            // previous sample forward.
            for (i = 1; i < nDataCount; i++)
            {
                d = data1[i];
                data2[i] = data2[i - 1] + (float)((c + d) / fltSampleFrequency / 2d);
                t = i / fltSampleFrequency;
                e += t;
                f += data2[i];
                h += t * t;
                k += t * data2[i];
                c = d;
            }
            // Normal equations for y ≈ c + d·t over nDataCount points; theta is zero for a single
            // point, so at least two are needed.
            theta = nDataCount * h - e * e;
            c = (f * h - e * k) / theta;
            d = (nDataCount * k - e * f) / theta;
            for (i = 0; i < nDataCount; i++)
            {
                data2[i] += (float)(-c - d * i / fltSampleFrequency);
            }
            for (i = 0; i < nDataCount; i++)
            {
                data2[i] = data2[i] * aa;
            }
        }

        /// <summary>
        /// Takes the derivative at rate fltSampleFrequency: m is twice the sample step, so
        /// (x[i+1]-x[i-1])/m is a central difference, and the first sample uses the one-sided form
        /// (-3x0+4x1-x2)/m. Needs three or more samples.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Differential(float fltSampleFrequency, int nDataCount, float[] data1, float[] data2, float aa = 1.0f)
        {
            double x0, x1, x2, m;
            m = 2.0 / fltSampleFrequency;
            x0 = data1[0]; x1 = data1[1]; x2 = data1[2];
            data2[0] = (float)((-3 * x0 + 4 * x1 - x2) / m);
            for (int i = 1; i < nDataCount - 1; i++)
            {
                x2 = data1[i + 1];
                data2[i] = (float)((x2 - x0) / m);
                x0 = x1; x1 = x2;
            }
            // The last two outputs are forced to 0, including index nDataCount-2, which the loop
            // had already filled.
            data2[nDataCount - 2] = 0; data2[nDataCount - 1] = 0;
            for (int i = 0; i < nDataCount; i++)
            {
                data2[i] = data2[i] * aa;
            }
        }

        /// <summary>
        /// Evaluates a cubic spline in float: knot derivatives u come from a tridiagonal sweep with
        /// end slopes taken from the end segments, then each t is mapped to its interval and
        /// evaluated with Hermite weights.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetChaZhi(int n, float[] x, float[] y, int m, float[] t, float[] z)
        {
            int i, j;
            float h0, h1, lamta, f, d, d2;
            float[] h = new float[n];
            float[] u = new float[n];

            // End values: knots at x 0 and 1 with y 2 and 5 give both end slopes 3, so with n = 2
            // the spline is the line y = 2 + 3x.
            u[0] = (y[1] - y[0]) / (x[1] - x[0]);
            u[n - 1] = (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]);
            h[0] = u[0];
            u[0] = 0.0f;
            h0 = x[1] - x[0];
            for (i = 1; i <= n - 2; i++)
            {
                h1 = x[i + 1] - x[i];
                // lamta = h0/(h0+h1) is the left interval's share; equal spacings give 0.5,
                // weighting both neighbouring segment slopes evenly.
                lamta = h0 / (h0 + h1);
                f = (1 - lamta) * (y[i] - y[i - 1]) / h0;
                f = 3 * (f + lamta * (y[i + 1] - y[i]) / h1);
                u[i] = -lamta / (2 + (1 - lamta) * u[i - 1]);
                h[i] = f - (1 - lamta) * h[i - 1];
                h[i] = h[i] / (2 + (1 - lamta) * u[i - 1]);
                h0 = h1;
            }
            // Runs from n-2 down to 0: u[n-1] stays the fixed end slope, and each earlier
            // derivative follows from the one after it.
            for (i = n - 2; i >= 0; i--)
            {
                u[i] = u[i] * u[i + 1] + h[i];
            }
            for (i = 0; i <= n - 2; i++)
            {
                h[i] = x[i + 1] - x[i];
            }
            // A linear search runs for each point, so cost grows with n·m; a t[j] equal to a knot
            // lands in the interval ending at that knot.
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
                // d runs from 1 at x[i] to 0 at x[i+1]; the 3d²-2d³ weights blend the end values,
                // and h·(d²-d³) brings in the derivatives, so the curve passes through each knot.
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
        /// Interpolates to twice the rate in float by zero-stuffing, filtering, then realigning.
        /// Mirrored extensions handle the edges: one before the first input primes the filter
        /// state, one after the last flushes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void upsampling(float[] InputData, int nDataCount, float[] OutputData)
        {
            int i, k;
            float[] g, w;
            int nAnalysePoints1 = 8, width = 2, nOrder = 17;

            Array.Clear(OutputData, 0, nDataCount * width);
            for (i = 0; i < nDataCount; i++)
            {
                OutputData[i * width] = InputData[i];
            }
            g = new float[nOrder - 1];
            w = new float[nOrder - 1];
            // Only even slots of g are filled, matching the zero-stuffed layout; for inputs 1 to 9
            // the reflected run goes from 2·1-9 = -7 up to 2·1-2 = 0.
            for (i = 0; i < nAnalysePoints1; i++)
            {
                g[i * width] = 2 * InputData[0] - InputData[nAnalysePoints1 - i];
            }
            fir_filter(g, nOrder - 1, w);
            fir_filter(OutputData, nDataCount * width, w);

            // Moves outputs eight half-samples earlier, the offset of the centre tap among the 17.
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

            // k = 2·nDataCount - 8, so the flushed values fill exactly the last eight slots.
            k = (nDataCount - 4) * width;
            for (i = 0; i < nAnalysePoints1; i++)
            {
                OutputData[k + i] = g[i];
            }
        }

        /// <summary>
        /// Runs float data through double taps in transposed form: each input updates the 16-value
        /// state in Zstart, and the output replaces the input in place. Filtering g first leaves
        /// the main run starting from that state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void fir_filter(float[] nInputData, int nDataCount, float[] Zstart)
        {

            int i, j;
            float cVar;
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
                cVar = (float)(pDoub[0] * nInputData[i] + Zstart[0]);
                for (j = 1; j < nOrder; j++)
                {
                    Zstart[j - 1] = (float)(pDoub[j] * nInputData[i] + Zstart[j]);
                }
                Zstart[nOrder - 1] = (float)(pDoub[nOrder] * nInputData[i]);
                nInputData[i] = cVar;
            }
        }

        /// <summary>
        /// Evaluates a Lagrange polynomial in float; with two points it reduces to the line through
        /// them, so (0,1) and (2,5) at t = 1 give (1·(1-2) - 5·(1-0))/(0-2) = 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float GetValueLagrange(float[] pXdata, float[] pYdata, int nCount, float t)
        {
            float ddValue = -1, vCha = 0, vCha1 = 0, xChaa = 1;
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
            // For three or more points, each y is weighted by its basis polynomial, which is 1 at
            // its own x and 0 at every other x; close x values make the denominators small.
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
