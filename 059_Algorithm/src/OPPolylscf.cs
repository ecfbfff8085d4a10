/*
 * Static spectral helpers for a reference and a non-reference channel. CalcCrossSpectrum cuts both
 * signals into overlapping frames, removes DC, windows and transforms each frame, multiplies the
 * spectra per bin and averages the frames. CalcHalfSpectrum correlates the tail of both signals
 * and transforms a block of the correlation output. CalcAutoSpectrumCoef reduces two spectra to
 * one ratio of their total power. The input checks shown return null or 0 instead of computing.
 */
using System;

namespace Algorithm
{
    public class OPPolylscf
    {
        public static dcomplex[] CalcCrossSpectrum(float[] pRefdata, float[] pNorefdata, int nFFT, WIN_TYPE nWintype, float doverlap, AVERAGE_TYPE nAvetype)
        {
            dcomplex[] pCrossSpec = null;

            if (pRefdata == null) return null;
            if (pNorefdata == null || nFFT <= 0 || doverlap < 0) return null;
            if (doverlap > 1) return null;

            int nDataLen = pRefdata.Length;
            int nDataLen2 = pNorefdata.Length;

            int nLen = (nDataLen < nDataLen2) ? nDataLen : nDataLen2;
            if (nLen < nFFT) return null;

            if (nWintype != WIN_TYPE.WIN_TYPE_RECTANGLE &&
                nWintype != WIN_TYPE.WIN_TYPE_HANNING &&
                nWintype != WIN_TYPE.WIN_TYPE_HAMMING)
                return null;

            float[] pWin1 = new float[nFFT];

            WindowCoef.GetWindowCoef(pWin1, nWintype, true);

            FFT pFFT = new FFT();
            float[] pRealRef = new float[nFFT];
            float[] pImgRef = new float[nFFT];
            float[] pRealNoRef = new float[nFFT];
            float[] pImgNoRef = new float[nFFT];
            float[] pTemp = new float[nFFT];

            //实际使用的频点数 m  m = nFFT/2.56 +1;
            int m = (int)(nFFT / 2.56 + 1);

            // Only the first m bins are kept; for nFFT 1024 this is (int)(400 + 1) = 401.
            fcomplex[] pTempSpec = new fcomplex[m];

            //初始化各变量
            int nNoverlap = (int)(doverlap * nFFT);
            // An overlap of exactly 1 passes the earlier range check but makes nNoverlap equal
            // nFFT; this guard keeps the frame count from dividing by zero.
            if (nNoverlap >= nFFT) return null;
            // Number of frames that fit in the shorter input; e.g. nLen 4096, nFFT 1024, overlap
            // 0.5 gives (4096-512)/512 = 7. An overlap that leaves no frame step returns null above.
            int numAveg = (nLen - nNoverlap) / (nFFT - nNoverlap);

            ComplexAverage fltCrossAverage = new ComplexAverage();
            fltCrossAverage.SetAttribute(false, m, nAvetype, numAveg);
            for (int voltr = 0; voltr < numAveg; voltr++)
            {
                // Frame voltr starts at voltr·(nFFT − nNoverlap); the frame count ensures the last
                // frame ends inside both arrays.
                Array.Copy(pRefdata, (nFFT - nNoverlap) * voltr, pTemp, 0, nFFT);
                CommonFunc.MoveDC(pTemp, nFFT);
               
                CommonFunc.AddWin(pTemp, pWin1, nFFT);
                pFFT.fft(nFFT, pTemp);
                // The reference parts go into their own arrays now, because pTemp and pFFT are
                // reused for the non-reference channel.
                pFFT.GetReal(pRealRef);
                pFFT.GetImag(pImgRef);
                Array.Copy(pNorefdata, (nFFT - nNoverlap) * voltr, pTemp, 0, nFFT);
                CommonFunc.MoveDC(pTemp, nFFT);
               
                CommonFunc.AddWin(pTemp, pWin1, nFFT);
                pFFT.fft(nFFT, pTemp);
                pFFT.GetReal(pRealNoRef);
                pFFT.GetImag(pImgNoRef);

                for (int i = 0; i < m; i++)
                {
                    // Per bin this is conj(Ref)·NoRef: real part Rr·Rn + Ir·In, imaginary part
                    // Rr·In − Ir·Rn.
                    pTempSpec[i].re = pRealRef[i] * pRealNoRef[i] + pImgRef[i] * pImgNoRef[i];
                    pTempSpec[i].im = pRealRef[i] * pImgNoRef[i] - pImgRef[i] * pRealNoRef[i];
                }

                fltCrossAverage.SetOrginalData(pTempSpec);

            }
            // The average over all fed frames is written back into pTempSpec, then widened to
            // double below.
            fltCrossAverage.GetAverageData(pTempSpec);

            pCrossSpec = new dcomplex[m];

            for (int i = 0; i < m; i++)
            {
                pCrossSpec[i].re = pTempSpec[i].re;
                pCrossSpec[i].im = pTempSpec[i].im;
            }

            return pCrossSpec;
        }


        public static dcomplex[] CalcHalfSpectrum(float[] pRefdata, float[] pNorefdata, int nFFT)
        {
            dcomplex[] pCrossSpec = null;

            if (pRefdata == null) return null;
            if (pNorefdata == null) return null;
            if (nFFT <= 0) return null;

            int nDataLen = pRefdata.Length;
            int nDataLen2 = pNorefdata.Length;
            int nLen = (nDataLen < nDataLen2) ? nDataLen : nDataLen2;

            // Finds the largest power of two not above nLen: for 5000 the loop stops at 8192,
            // halved to 4096; for 4096 it also stops at 8192 and halves to 4096. An empty input
            // gives 0 and returns null below.
            int nCorrLen = 1;
            for (; nCorrLen <= nLen; nCorrLen *= 2)
            {
            }
            if (nCorrLen != nLen)
                nCorrLen /= 2;
            if (nCorrLen > 65536)
                nCorrLen = 65536;
            // Data too short for one nFFT block after the 65536 cap returns null.
            if (nCorrLen < nFFT) return null;

            float[] pRealRef = new float[nCorrLen];
            float[] pRealNoRef = new float[nCorrLen];
            // The offset selects the last nCorrLen samples of each signal.
            int nOffset = nLen - nCorrLen;
            for (int i = 0; i < nCorrLen; i++)
            {
                pRealRef[i] = pRefdata[nOffset + i];
                pRealNoRef[i] = pNorefdata[nOffset + i];
            }

            Correlation pCorr = new Correlation();
            // The result is read from the static Correlation.m_ppfltxx, not from pCorr, so this
            // relies on that shared buffer being filled by this call.
            pCorr.CalCorrelation(nCorrLen, 1, pRealRef, pRealNoRef);

            float[] pWin1 = new float[nFFT];
            float pWinSqr;
            pWinSqr = 1.0f;
            // nFFT values are taken from index nCorrLen − 1 onward; dividing by pWinSqr, fixed at
            // 1, leaves them unchanged.
            for (int i = 0; i < nFFT; i++)
                pWin1[i] = Correlation.m_ppfltxx[nCorrLen - 1 + i] / pWinSqr;

            //求频谱
            FFT pFFT = new FFT();
            pFFT.fft(nFFT, pWin1);
            fcomplex[] pTempSpec = new fcomplex[nFFT];
            pFFT.GetSpec(pTempSpec);

            //半谱点数
            int numFreq = nFFT * 100 / 256 + 1;

            // Integer arithmetic: nFFT 1024 gives 102400/256 + 1 = 401 bins from the front of the
            // full spectrum.
            pCrossSpec = new dcomplex[numFreq];
            for (int i = 0; i < numFreq; i++)
            {
                pCrossSpec[i].re = pTempSpec[i].re;
                pCrossSpec[i].im = pTempSpec[i].im;
            }

            return pCrossSpec;
        }

        public static double CalcAutoSpectrumCoef(dcomplex[] pRefAutoSpec1, dcomplex[] pRefAutoSpec2)
        {
            // Null or empty input returns 0; if the lengths differ, only the shorter length is
            // used.
            if (pRefAutoSpec1 == null) return 0;
            if (pRefAutoSpec2 == null) return 0;

            int len = pRefAutoSpec1.Length;

            if (pRefAutoSpec2.Length < len) len = pRefAutoSpec2.Length;
            if (len <= 0) return 0;

            double fltH1Coef = 0;
            double fltF = 0;
            double fltS = 0;
            double fltS2 = 0;
            for (int i = 0; i < len; i++)
            {
                fltF = (pRefAutoSpec1[i].re * pRefAutoSpec1[i].re) + (pRefAutoSpec1[i].im * pRefAutoSpec1[i].im);
                fltS += fltF;

                fltF = (pRefAutoSpec2[i].re * pRefAutoSpec2[i].re) + (pRefAutoSpec2[i].im * pRefAutoSpec2[i].im);
                fltS2 += fltF;
            }
            // The denominator is floored at 1e-20 so an all-zero second spectrum does not divide
            // by zero.
            if (fltS2 < 0.00000000000000000001)
            {
                fltS2 = 0.00000000000000000001;
            }
            // Two square roots give the fourth root of the power ratio: sums 16 and 1 give
            // sqrt(16) = 4, then sqrt(4) = 2.
            fltH1Coef = Math.Sqrt(fltS / fltS2);
            fltH1Coef = Math.Sqrt(fltH1Coef);

            return fltH1Coef;
        }
    }
}
