/*
 * Static numeric routines for vibration test data: force amplitude, truncated FFT spectra, the
 * peak-bin amplitude and phase of a response, a summed force-response product, two coherence-style
 * scores over equal segments, a curve fit, modal frequency and damping, the nearest-frequency
 * index and modal mass. The methods share no state, and each call allocates its own buffers.
 * CalcModalParams passes its data through GetManyValue's cubic spline before it searches for a
 * zero crossing. GetMassMatrix builds the row-major matrix that CalcModalMass reads. Three
 * spectral methods look only at the first n*100/256+1 bins.
 */
using System;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// The class has no fields, so calls depend only on their arguments. FFT objects and FFTW plans
    /// are created and dropped within each call.
    /// </summary>
    public class PureModal
    {
        /// <summary>
        /// 计算稳定段振动力幅值
        /// </summary>
        /// <param name="ptimedata">时域数据数组</param>
        /// <returns>振动力幅值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetForceAmp(float[] ptimedata)
        {
            // A null array returns 0. Otherwise the array needs at least one element, because the
            // first sample seeds both extremes.
            if (ptimedata == null)
                return 0;
            int i;
            int n = ptimedata.Length;
            float fmax = ptimedata[0];
            float fmin = ptimedata[0];

            for (i = 1; i < n; i++)
            {
                if (fmax < ptimedata[i])
                    fmax = ptimedata[i];
                if (fmin > ptimedata[i])
                    fmin = ptimedata[i];
            }
            // The result is half the peak-to-peak span: samples ranging from -3 to 5 give (5 -
            // (-3)) / 2 = 4.
            return (fmax - fmin) / 2;
        }

        /// <summary>
        /// 计算快速傅立叶数据谱
        /// </summary>
        /// <param name="ptimedata">时域数据数组</param>
        /// <param name="fs">采样频率</param>
        /// <param name="pXdata">横坐标数据</param>
        /// <param name="pImagdata">虚部数据</param>
        /// <param name="pAmpdata">幅值数据</param>
        /// <param name="pRealdata">实部数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetFFTAmpData(float[] ptimedata,float fs,
            out float[] pXdata, out float[] pImagdata,out float[] pAmpdata,
            out float[] pRealdata)
        {
            int n, n2;
            FFT fft;
            float[] pimag, pamp, pre;
            if (ptimedata == null)
            {
                pXdata = null;
                pImagdata = null;
                pAmpdata = null;
                pRealdata = null;
                return;
            }
            //取FFT点数
            n = ptimedata.Length;
            // The bin count uses integer arithmetic: n = 1024 gives 102400/256 + 1 = 401 bins,
            // which is below the n/2 half spectrum.
            n2 = n * 100 / 256 + 1;
            //申请谱数据存储空间
            pXdata = new float[n2];
            pRealdata = new float[n2];
            pImagdata = new float[n2];
            pAmpdata = new float[n2];
            // These full-length buffers take all n values from the FFT object, and then only the
            // first n2 are copied out.
            pimag = new float[n];
            pamp = new float[n];
            pre = new float[n];
            fft = new FFT();
            //执行FFT
            fft.fft(n, ptimedata);
            fft.GetImag(pimag);
            fft.GetReal(pre);
            fft.GetAmple(pamp);
            //填充谱数据
            for (int i = 0; i < n2; i++)
            {
                // Bins are spaced by fs / n: fs = 1000 and n = 1024 put bin 1 at about 0.977 and
                // bin 400 at 390.625.
                pXdata[i] = i * fs / n;
                pImagdata[i] = pimag[i];
                pAmpdata[i] = pamp[i];
                pRealdata[i] = pre[i];
            }
            //为了处理图形更加合理，归零处理
            pImagdata[0] = 0;
            // Bin 0 is overwritten after the copy, so the returned spectra lose the DC term while
            // pXdata keeps its 0 entry.
            pRealdata[0] = 0;
            pAmpdata[0] = 0;
        }

        /// <summary>
        /// 计算试件响应幅值
        /// </summary>
        /// <param name="ptimedata">响应时域数据</param>
        /// <param name="famp">极值</param>
        /// <param name="fpha">极值处相位</param>
        /// <param name="freal">极值处实部</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetResponseAmpPhaReal(float[] ptimedata,out float famp,out float fpha,out float freal)
        {
            int n, n2;
            FFT fft;
            fcomplex[] pspec;
            float[] pamp;
            float fmax;
            int i, ikeep;
            // All outputs start at zero, so a null input returns zeros.
            famp = 0;
            fpha = 0;
            freal = 0;
            if (ptimedata == null)
                return;
            //取FFT点数
            n = ptimedata.Length;
            // This uses the same bin limit as GetFFTAmpData: the peak is searched only among the
            // first n*100/256+1 bins.
            n2 = n * 100 / 256 + 1;
            //创建变量
            fft = new FFT();
            //执行FFT
            fft.fft(n, ptimedata);
            //计算幅值
            pamp = new float[n];
            pspec = new fcomplex[n];
            fft.GetAmple(pamp);
            // Clearing bin 0 stops a DC offset from winning the peak search. pspec is read
            // separately and keeps its own bin 0.
            pamp[0] = 0;
            fft.GetSpec(pspec);
            //求极值
            fmax = 0;
            ikeep = 0;
            // The strict comparison keeps the first of equal peaks. If every amplitude is 0, ikeep
            // stays 0 and famp is 0.
            for (i = 0; i < n2; i++)
            {
                if (fmax < pamp[i])
                {
                    fmax = pamp[i];
                    ikeep = i;
                }
            }
            //根据极值求相位
            famp = fmax;
            // This is the phase of the complex bin at the peak index, in degrees between -180 and
            // 180: a bin of 0 + 1i gives 90.
            fpha = (float)(System.Math.Atan2(pspec[ikeep].im, pspec[ikeep].re) * 180 / System.Math.PI);
            freal = pspec[ikeep].re;
        }

        /// <summary>
        /// 计算激励响应的复数比
        /// </summary>
        /// <param name="pForceAmp">力幅值</param>
        /// <param name="pResponseAmp">响应幅值</param>
        /// <param name="pResponsePha">响应相位</param>
        /// <param name="freal">实部输出</param>
        /// <param name="fimag">虚部输出</param>
        /// <returns>数组长度一致时返回true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetComplexPower(float[] pForceAmp, float[] pResponseAmp, float[] pResponsePha,
            out float freal, out float fimag)
        {
            int ifmaxnum,irmaxnum,iagnum;
            int i;
            float fAmplitude;
            float fPhase;
            int n;

            freal = 0;
            fimag = 0;
            ifmaxnum = pForceAmp.Length;
            irmaxnum = pResponseAmp.Length;
            iagnum = pResponsePha.Length;

            // All three lengths must match; on a mismatch, false is returned with both outputs 0.
            // Empty arrays pass the checks and return true with zeros.
            if (ifmaxnum != irmaxnum)
                return false;
            if (iagnum != irmaxnum)
                return false;

            n = ifmaxnum;
            
            for (i = 0; i < n; i++)
            {
                // fAmplitude holds the sine component A*sin(phase) and fPhase the cosine component
                // A*cos(phase), with the phase taken in degrees.
                fAmplitude = pResponseAmp[i] * (float)System.Math.Sin(pResponsePha[i]*System.Math.PI/180);
                fPhase = pResponseAmp[i] * (float)System.Math.Cos(pResponsePha[i] * System.Math.PI / 180);

                // Each term adds half the product with the force amplitude: A = 2, phase = 90 and
                // F = 4 add 2*1*4/2 = 4 to freal and about 0 to fimag.
                freal = freal + fAmplitude * pForceAmp[i] / 2;
                fimag = fimag + fPhase * pForceAmp[i] / 2;
            }
            return true;
        }

        /// <summary>
        /// 相干计算
        /// </summary>
        /// <param name="ptimedata">多段响应时域数据</param>
        /// <param name="nResponseNum">响应段数</param>
        /// <param name="fltValueChundu">相干值</param>
        /// <param name="fltValueRealsum">实部绝对值累加值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalChunDu(float[] ptimedata, int nResponseNum, out float fltValueChundu, out float fltValueRealsum)
        {
            int n1, n2;
            dcomplex[] pcomfft;
            dcomplex[] pcomTime;
            dcomplex[] pcomOut;
            IntPtr fftw;
            double dMaxValFy, dValCur;
            double dSumY;

            // The outputs stay 0 for a null input or when the length does not split evenly into
            // nResponseNum segments. nResponseNum must be nonzero, or the division throws.
            fltValueRealsum = 0;
            fltValueChundu = 0;
            if (ptimedata == null)
            {
                return;
            }

            n1 = ptimedata.Length;

            // The segment length comes from integer division: 1000 samples and 4 segments give
            // 250. 1001 samples fail the check because 250*4 = 1000.
            n2 = n1 / nResponseNum;
            if (n2 * nResponseNum != n1)
            {
                return;
            }

            pcomfft = new dcomplex[n1];
            pcomTime = new dcomplex[n2];
            pcomOut = new dcomplex[n2];

            // One FFTW plan of length n2 with sign -1, the forward direction in FFTW, is reused
            // for every segment and destroyed at the end.
            fftw = KKFFT.fftw_create_plan(n2, -1, (int)FftwFlags.Estimate);

            //逐段执行FFT并保存谱数据
            for (int i = 0; i < nResponseNum; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // Segment i covers samples i*n2 through i*n2+n2-1. They are copied in as real
                    // parts with zero imaginary parts.
                    pcomTime[j].re = ptimedata[i * n2 + j];
                    pcomTime[j].im = 0.0;
                    pcomOut[j].re = 0.0;
                    pcomOut[j].im = 0.0;
                }
                // Passing the first elements by ref gives the native transform the whole input and
                // output arrays.
                KKFFT.fftw_one(fftw, ref pcomTime[0], ref pcomOut[0]);

                for (int j = 0; j < n2; j++)
                {
                    // Each segment's full n2-bin spectrum is stored back to back, so pcomfft has
                    // the same layout as ptimedata.
                    pcomfft[i * n2 + j].re = pcomOut[j].re;
                    pcomfft[i * n2 + j].im = pcomOut[j].im;
                }
            }

            dMaxValFy = 0;
            dSumY = 0;
            dValCur = 0;
            // The sums run over every bin of every segment, not just the low band used by the
            // other overload.
            for (int i = 0; i < n1; i++)
            {
                dValCur = pcomfft[i].re * pcomfft[i].re + pcomfft[i].im * pcomfft[i].im;
                fltValueRealsum += (float)System.Math.Abs(pcomfft[i].re);
                // Each bin adds |Im|*|X| here and |X|^2 to dSumY: a bin of 3 + 4i adds 4*5 = 20
                // and 25.
                dMaxValFy += System.Math.Abs(pcomfft[i].im) * System.Math.Sqrt(dValCur);
                dSumY += dValCur;
            }

            // The summed absolute real parts are divided by n2/2 in integer arithmetic: n2 = 250
            // divides by 125.
            fltValueRealsum = fltValueRealsum / (n2 / 2);
            // The score is 1 minus the |X|^2-weighted mean of |Im|/|X|, so spectra with no
            // imaginary part score 1. A total below 1e-10 yields 0 instead of dividing by almost
            // nothing.
            if (dSumY >= 1e-10)
                fltValueChundu = (float)(1 - dMaxValFy / dSumY);
            else
                fltValueChundu = 0;

            KKFFT.fftw_destroy_plan(fftw);
        }
        /// <summary>
        /// 相干计算，使用相位值的相干计算
        /// </summary>
        /// <param name="ptimedata">多段响应时域数据</param>
        /// <param name="nResponseNum">响应段数</param>
        /// <param name="frefpha">参考相位</param>
        /// <param name="fltValueChundu">相干值</param>
        /// <param name="fltValueRealsum">投影分量累加值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalChunDu(float[] ptimedata, int nResponseNum,float frefpha,
            out float fltValueChundu,out float fltValueRealsum)
        {
            int n1, n2;
            dcomplex[] pcomfft;
            dcomplex[] pcomfft1;
            dcomplex[] pcomTime;
            int iKeepIndex;
            IntPtr fftw;
            double dMaxVal, dValCur;
            double dSum,dTmp;
            double dLocal;
            double dProj;

            fltValueRealsum = 0;
            fltValueChundu = 0;
            if (ptimedata == null)
            {
                return;
            }

            n1 = ptimedata.Length;

            n2 = n1 / nResponseNum;
            if (n2 * nResponseNum != n1)
            {
                return;
            }

            // Only one complex value per segment is kept: the peak bin of that segment's spectrum.
            pcomfft = new dcomplex[nResponseNum];
            pcomfft1 = new dcomplex[n2];
            pcomTime = new dcomplex[n2];

            fftw = KKFFT.fftw_create_plan(n2, -1, (int)FftwFlags.Estimate);

            //取每段响应谱的峰值谱线
            for (int i = 0; i < nResponseNum; i++)
            {
                // These are reset for each segment so that every segment finds its own peak.
                dMaxVal = 0;
                iKeepIndex = 0;
                for (int j = 0; j < n2; j++)
                {
                    pcomTime[j].re = ptimedata[i * n2 + j];
                    pcomTime[j].im = 0.0;
                    pcomfft1[j].re = 0.0;
                    pcomfft1[j].im = 0.0;
                }
                KKFFT.fftw_one(fftw, ref pcomTime[0], ref pcomfft1[0]);

                // The search covers bins 1 to n2*100/256 and skips DC. The strict comparison keeps
                // the first largest bin, and a segment whose bins are all zero falls back to bin
                // 0.
                for (int j = 1; j < n2 * 100 / 256 + 1; j++)
                {
                    dValCur = pcomfft1[j].re * pcomfft1[j].re + pcomfft1[j].im * pcomfft1[j].im;
                    if (dMaxVal < dValCur)
                    {
                        dMaxVal = dValCur;
                        iKeepIndex = j;
                    }
                }

                pcomfft[i] = pcomfft1[iKeepIndex];
            }

            dTmp = 0;
            dSum = 0;
            for (int i = 0; i < nResponseNum; i++)
            {
                dValCur = pcomfft[i].re * pcomfft[i].re + pcomfft[i].im * pcomfft[i].im;
                // This is the peak phase in degrees relative to the reference phase frefpha.
                dLocal = System.Math.Atan2(pcomfft[i].im, pcomfft[i].re) * 180 / System.Math.PI - frefpha;
                // This is the size of the peak's component perpendicular to the reference: |X|
                // times |sin| of the phase difference.
                dProj = System.Math.Abs(System.Math.Sqrt(dValCur) * System.Math.Sin(dLocal * System.Math.PI / 180));
                fltValueRealsum += (float)dProj;
                // dTmp / dSum is the |X|^2-weighted mean of |sin| of the phase differences. It
                // lies between 0 and 1, and is 0 when every peak is in or against the reference
                // phase. A peak of 5 at 30 degrees against reference 0 gives dProj 2.5, dTmp 12.5,
                // dSum 25 and a ratio of 0.5.
                dTmp += dProj * System.Math.Sqrt(dValCur);
                dSum += dValCur;
            }

            // The scaling by integer n2/2 is the same as in the other overload.
            fltValueRealsum = fltValueRealsum / (n2 / 2);
            if (dSum >= 1e-10)
                fltValueChundu = (float)(dTmp / dSum);
            else
                fltValueChundu = 0;

            KKFFT.fftw_destroy_plan(fftw);
        }

        /// <summary>
        /// Fits a Polynomial built with argument 2 to the points (pxdata1, pydata1) and writes the
        /// fitted value at each pxdata2 into pydata2, which must be at least as long as pxdata2.
        /// Invalid input returns without writing anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalcNiheCurve(float[] pxdata1, float[] pydata1, 
            float[] pxdata2, float[] pydata2)
        {
            int fCount;
            Polynomial fitPoly;
            int im;
            if (pxdata1 == null || pydata1 == null || pxdata2==null)
            {
                return;
            }
            if (pxdata1.Length != pydata1.Length)
            {
                return;
            }

            fCount = pxdata1.Length;
            fitPoly = new Polynomial(2);
            fitPoly.SetData(pxdata1, pydata1, fCount);
            // fitPoly is replaced by the object that GetPoly returns, and only that object is
            // evaluated below.
            fitPoly = fitPoly.GetPoly();//获取拟合多项式
            //计算曲线
            for (im = 0; im < pxdata2.Length; im++)
            {
                pydata2[im] = (float)fitPoly.GetValue(pxdata2[im]);
            }
        }

        /// <summary>
        /// 计算 模态参数
        /// </summary>
        /// <param name="preal">实部数据</param>
        /// <param name="pimag">虚部数据</param>
        /// <param name="pfreq">频率数据</param>
        /// <param name="nfitnum">插值点数</param>
        /// <param name="prealfit">插值后实部</param>
        /// <param name="pimagfit">插值后虚部</param>
        /// <param name="pfreqfit">插值后频率</param>
        /// <param name="dmodalF">模态频率</param>
        /// <param name="dmodalD">模态阻尼</param>
        /// <returns>找到模态时返回true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CalcModalParams(float[] preal, float[] pimag, float[] pfreq,int nfitnum,
            out float[] prealfit,out float[] pimagfit,out float[] pfreqfit,out double dmodalF,out double dmodalD)
        {
            int eLen,pLen,fLen;
            float[] ex;
            float devfreq,devx;
            float[] tmpAmp;
            float fmax;
            int kStart,kEnd,kCount;
            int ikeep;
            float fdown,fdown1,fup,fup1;
            float ffreq,fslope,fval;
            bool bfind;
            int i;
            double dtmp;

            prealfit = null;
            pimagfit = null;
            pfreqfit = null;
            dmodalF = 0;
            dmodalD = 0;

            if (preal == null || pimag == null || pfreq == null)
                return false;

            eLen = preal.Length;
            pLen = pimag.Length;
            fLen = pfreq.Length;

            // All three arrays must match in length, eLen must be at most 20 and nfitnum at least
            // eLen. A single point also fails, because its first and last frequencies are the same
            // element, so the spline always gets at least two nodes.
            if (eLen != pLen || pLen != fLen)
                return false;
            //数据数量过多或插值点数不足
            if (eLen > 20 || nfitnum < eLen)
                return false;
            //频率序列可能有问题
            if (pfreq[fLen - 1] == pfreq[0])
                return false;

            //x轴数据均匀化
            ex = new float[eLen];
            // The node abscissae are centred on 0 with unit spacing: 5 nodes give -2..2 and 4
            // nodes give -1.5..1.5. The frequencies are treated as evenly spaced, so the two grids
            // map linearly.
            if (eLen % 2 != 0)
            {
                for (i = 0; i < eLen; i++)
                {
                    ex[i] = -(eLen - 1) / 2 + i;
                }
            }
            else
            {
                for (i = 0; i < eLen; i++)
                {
                    ex[i] = -eLen / 2 + 0.5f + i;
                }
            }

            //初始化
            prealfit = new float[nfitnum];
            pimagfit = new float[nfitnum];
            pfreqfit = new float[nfitnum];

            // These are the grid steps in frequency and in node abscissa: frequencies 10..20 with
            // 101 points step by 0.1, and nodes -2..2 step by 0.04.
            devfreq = (pfreq[eLen - 1] - pfreq[0]) / (nfitnum - 1);
            devx = (ex[eLen - 1] - ex[0]) / (nfitnum - 1);

            fmax = 0;
            tmpAmp = new float[nfitnum];
            ikeep = 0;
            for (i = 0; i < nfitnum; i++)
            {
                // tmpAmp holds the interpolation abscissae, not amplitudes. Point i lines up with
                // frequency pfreqfit[i].
                tmpAmp[i] = ex[0] + i * devx;
            }
            GetManyValue(eLen, ex, preal, nfitnum, tmpAmp, prealfit);  // 样条插值，产生 nfitnum 个数据
            GetManyValue(eLen, ex, pimag, nfitnum, tmpAmp, pimagfit);  // 样条插值，产生 nfitnum 个数据

            //查找实部绝对值最大的点
            for (i = 0; i < nfitnum; i++)
            {
                pfreqfit[i] = pfreq[0] + i * devfreq;
                if (fmax < System.Math.Abs(prealfit[i]))
                {
                    fmax = System.Math.Abs(prealfit[i]);
                    ikeep = i;
                }
            }

            // Clamping keeps the peak index off both ends, so kStart-1 and kEnd+1 stay in range.
            if (ikeep < 1) ikeep = 1;
            if (ikeep > nfitnum - 2) ikeep = nfitnum - 2;

            //从峰值点向两侧查找虚部过零点
            kCount = ikeep < nfitnum - 1 - ikeep ? ikeep : nfitnum - 1 - ikeep;
            // kCount is the distance from the peak to the nearer end: 101 points with a peak at 30
            // allow 30 steps.
            kStart = ikeep;
            kEnd = ikeep;

            bfind = false;
            ffreq = 0;
            fslope = 0;
            fval = 0;
            // Each step widens the window [kStart, kEnd] by one point on each side. Exact zeros
            // are checked first, then a sign change below the peak before one above it, and the
            // first hit ends the search.
            for (i = 0; i < kCount; i++)
            {
                fdown = pimagfit[kStart];
                fdown1 = pimagfit[kStart - 1];
                fup = pimagfit[kEnd];
                fup1 = pimagfit[kEnd + 1];

                if (fdown == 0)
                {
                    ffreq = pfreqfit[kStart];
                    fslope = (fdown - fdown1) / devfreq;
                    fval = prealfit[kStart];
                    bfind = true;
                    break;
                }
                if (fdown1 == 0)
                {
                    ffreq = pfreqfit[kStart - 1];
                    fslope = (fdown - fdown1) / devfreq;
                    fval = prealfit[kStart - 1];
                    bfind = true;
                    break;
                }
                if (fup == 0)
                {
                    ffreq = pfreqfit[kEnd];
                    fslope = (fdown - fdown1) / devfreq;
                    fval = prealfit[kEnd];
                    bfind = true;
                    break;
                }
                if (fup1 == 0)
                {
                    ffreq = pfreqfit[kEnd + 1];
                    fslope = (fdown - fdown1) / devfreq;
                    fval = prealfit[kEnd + 1];
                    bfind = true;
                    break;
                }
                if (fdown * fdown1 < 0)
                {
                    // The zero crossing is found by linear interpolation. With fdown = 0.2 at 15.0
                    // and fdown1 = -0.6 one step of 0.1 below, the crossing is 15 - 0.2/0.8*0.1 =
                    // 14.975. fval is the real part interpolated at that same point, 0.75 of the
                    // way up from kStart-1.
                    ffreq = pfreqfit[kStart] - System.Math.Abs(fdown)
                        / (System.Math.Abs(fdown1) + System.Math.Abs(fdown)) * devfreq;
                    fslope = (fdown - fdown1) / devfreq;
                    fval = prealfit[kStart - 1] + System.Math.Abs(fdown1)
                        / (System.Math.Abs(fdown1) + System.Math.Abs(fdown)) * (prealfit[kStart] - prealfit[kStart - 1]);
                    bfind = true;
                    break;
                }
                if (fup * fup1 < 0)
                {
                    // The same interpolation runs on the upper side and places the crossing
                    // |fup|/(|fup|+|fup1|) of a step above kEnd.
                    ffreq = pfreqfit[kEnd] + System.Math.Abs(fup)
                        / (System.Math.Abs(fup1) + System.Math.Abs(fup)) * devfreq;
                    fslope = (fup1 - fup) / devfreq;
                    fval = prealfit[kEnd] + System.Math.Abs(fup)
                        / (System.Math.Abs(fup1) + System.Math.Abs(fup)) * (prealfit[kEnd + 1] - prealfit[kEnd]);
                    bfind = true;
                    break;
                }

                kStart--;
                // The walk stops when either side reaches an end, so a crossing beyond that point
                // is never found and false is returned.
                if (kStart <= 0)
                    break;
                kEnd++;
                if (kEnd >= nfitnum - 1)
                    break;
            }

            if (!bfind)
                return false;

            dmodalF = ffreq;
            // A slope below 1e-6 gives a damping of 0 but still reports success.
            dtmp = System.Math.Abs(-fslope);
            if (dtmp < 1e-6)
            {
                dmodalD = 0;
                return true;
            }
            // Damping is in percent: the real value at the crossing divided by the slope of the
            // imaginary part and by 2*pi*f. fval = 2, slope -40 and f = 15 give 2/40/94.25*100,
            // about 0.053.
            dmodalD = System.Math.Abs(fval) / dtmp / (2 * System.Math.PI * dmodalF) * 100;
            return true;
        }

        /// <summary>
        /// 三次样条插值
        /// </summary>
        /// <param name="n">节点个数</param>
        /// <param name="x">节点自变量</param>
        /// <param name="y">节点函数值</param>
        /// <param name="m">插值点个数</param>
        /// <param name="t">插值点自变量</param>
        /// <param name="z">插值点函数值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetManyValue(int n, float[] x, float[] y,
                    int m, float[] t, float[] z)
        {
            int i, km;
            float e, f, h0, h1;
            float u, v, q, r;
            float[] AO, AN;

            AN = new float[n];
            AO = new float[n];

            //端点一阶导数
            AO[0] = (y[1] - y[0]) / (x[1] - x[0]);
            // The end derivatives are fixed to the secant slopes of the first and last intervals.
            // AN[0] holds the start value, and AO[0] = 0 makes the back sweep return it unchanged.
            AO[n - 1] = (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]);
            AN[0] = AO[0];
            AO[0] = 0;

            //追赶法求各节点一阶导数
            h0 = x[1] - x[0];
            // This is the forward sweep of the tridiagonal system for the node derivatives: AO
            // keeps the elimination factors and AN the reduced right-hand sides.
            for (i = 1; i <= n - 2; i++)
            {
                h1 = x[i + 1] - x[i];
                e = h0 / (h0 + h1);
                f = (1 - e) * (y[i] - y[i - 1]) / h0;
                f = 3 * (f + e * (y[i + 1] - y[i]) / h1);
                AO[i] = -e / (2 + (1 - e) * AO[i - 1]);
                AN[i] = f - (1 - e) * AN[i - 1];
                AN[i] = AN[i] / (2 + (1 - e) * AO[i - 1]);
                h0 = h1;
            }
            // Back substitution overwrites AO with the derivative at each node, starting from the
            // fixed end value AO[n-1].
            for (i = n - 2; i >= 0; i--)
            {
                AO[i] = AO[i] * AO[i + 1] + AN[i];
            }

            //节点间距
            for (i = 0; i <= n - 2; i++)
            {
                // AN is reused for the interval widths once the derivatives are known. x must be
                // strictly increasing, because a zero width would divide by zero.
                AN[i] = x[i + 1] - x[i];
            }

            //计算插值点
            for (km = 0; km <= m - 1; km++)
            {
                // Points at or past the last node use the last interval, and points at or before
                // x[1] use the first. Values outside the nodes are therefore extrapolated from the
                // end cubics.
                if (t[km] >= x[n - 1])
                {
                    i = n - 2;
                }
                else
                {
                    i = 0;
                    while (t[km] > x[i + 1])
                        i++;
                }
                // u and v are the fractions of the interval from the right and left nodes, and
                // they sum to 1. The four terms form the cubic Hermite basis on node values and
                // derivatives; at the midpoint, each node value gets weight 0.5.
                u = (x[i + 1] - t[km]) / AN[i];
                q = u * u;
                z[km] = (3 * q - 2 * q * u) * y[i];
                z[km] = z[km] + AN[i] * (q - q * u) * AO[i];
                v = (t[km] - x[i]) / AN[i];
                r = v * v;
                z[km] = z[km] + (3 * r - 2 * r * v) * y[i + 1];
                z[km] = z[km] - AN[i] * (r - r * v) * AO[i + 1];
            }
        }

        /// <summary>
        /// 查找主模频率点
        /// </summary>
        /// <param name="pfreq">自变量数据</param>
        /// <param name="dmodalF">主模频率</param>
        /// <returns>最接近主模频率的点序号，数据为空时返回0</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetVecPos(float[] pfreq, float dmodalF)
        {
            int nret;
            float dvalue;
            int ii;

            nret = 0;
            if (pfreq == null)
                return nret;

            // This returns the index of the entry nearest dmodalF, and the strict comparison keeps
            // the first of equal distances. {10, 12, 14} with 12.9 gives distances 2.9, 0.9 and
            // 1.1, so the index is 1. A non-null array needs at least one element.
            dvalue = System.Math.Abs(pfreq[0] - dmodalF);
            for (ii = 1; ii < pfreq.Length; ii++)
            {
                if (dvalue > System.Math.Abs(pfreq[ii] - dmodalF))
                {
                    dvalue = System.Math.Abs(pfreq[ii] - dmodalF);
                    nret = ii;
                }
            }

            return nret;
        }

        /// <summary>
        /// 获取对角化质量矩阵
        /// </summary>
        /// <param name="mass">质量</param>
        /// <returns>质量矩阵</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float[] GetMassMatrix(float[] mass)
        {
            int datacount;
            float[] op;
            int i,j;

            if (mass == null)
                return null;
            datacount = mass.Length;

            // The matrix is a row-major datacount x datacount layout with mass[i] at (i, i) and
            // zeros elsewhere, which is the layout CalcModalMass indexes. {2, 3} gives {2, 0, 0,
            // 3}.
            op = new float[datacount * datacount];

            for (i = 0; i < datacount; i++)
            {
                for (j = 0; j < datacount; j++)
                {
                    if (i == j)
                    {
                        op[i * datacount + j] = mass[i];
                    }
                    else
                    {
                        op[i * datacount + j] = 0;
                    }
                }
            }

            return op;
        }
        //计算模态质量
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float CalcModalMass(float[] shapeamp, float[] massmatrix)
        {
            int datacount, massmcount;
            float ftmp,fsum;
            int i, j;

            // The method returns -1 for a null input or when massmatrix does not hold exactly
            // datacount squared entries.
            if (shapeamp == null)
                return -1;
            if (massmatrix == null)
            {
                return -1;
            }
            datacount = shapeamp.Length;
            massmcount = massmatrix.Length;
            //质量矩阵是方阵
            if (datacount * datacount != massmcount)
                return -1;

            fsum = 0;
            // This computes the quadratic form shape·M·shape, where ftmp is the shape vector times
            // column i. Shape {1, 2} with diagonal {2, 3} gives 1*2*1 + 2*3*2 = 14.
            for (i = 0; i < datacount; i++)
            {
                ftmp = 0;
                for (j = 0; j < datacount; j++)
                {
                    ftmp += shapeamp[j] * massmatrix[j * datacount + i];
                }
                fsum += ftmp * shapeamp[i];
            }
            return fsum;
        }
    }
}
