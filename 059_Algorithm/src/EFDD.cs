/*
 * Declares static P/Invoke bindings to a native library and adds two managed helpers. The first
 * helper turns matching real and imaginary arrays into magnitudes. The second, an overload of
 * GetDampData, calls the native routine and then returns only the last contiguous block where the
 * native polynomial damping differs from the estimated damping. Callers allocate every array
 * handed to the native functions.
 */
using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class EFDD
    {
        /// <summary>
        /// Every binding below names this file, so the platform loader resolves it when one of them
        /// is first called.
        /// </summary>
        public const String EFDD_LIB = "EFDDArithmetic.dll";
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetNFFTParams(ref int bok, int nWintype, int nAvetype, int nFFT, float fOverlap);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void SetInnerParams(ref int bok, float fs, int nBatchs, int nDataCount, int[] nLines, int[] bRef);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void CalcEigVulueCurve(ref int bok, double[] pindata, double[] poutdata, double[] poutampr, double[] poutampi);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void EigTodB( double[] poutdata ,double[] pdB );
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void GetFreqPosFormMAC(ref int bok, int nBatchNum, int nNodeNum, float fMAC, int nFreqPos, ref int nStartPos, ref int nEndPos);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int GetCorrData(int nFreqPos, int nStartPos, int nEndPos, double[] pXCorrData);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int SetCorrData(double[] pXCorrData);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void GetTimePos(float fMinCorr, float fMaxCorr, ref int nTimeStartPos, ref int nTimeEndPos);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern void GetFreqDamp(ref double freq, ref double damp, ref float  fTimeMin ,ref float  fTimeMax);
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int GetnPeakDamp();
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int GetDampData( int nPeakDamp ,double[] pXPos ,double[] pEstimateDamp ,double[] pPolyDamp );
        [DllImport(EFDD_LIB, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int GetVec(int nFreqNum, int nNodeNum, int[] nFreqPos, double[] pVecreal, double[] pVecimag);
        /// <summary>
        /// Each output element is sqrt(r*r + i*i); for example, 3 and 4 give 5. Null input or
        /// unequal lengths give null rather than an exception.
        /// </summary>
        public static double[] CalcAmpdata(double[] poutampr, double[] poutampi)
        {
            double[] poutdata;
            if (poutampr == null || poutampi == null)
            {
                return null;
            }
            else if (poutampr.Length != poutampi.Length)
            {
                return null;
            }
            else
            {
                int len = poutampr.Length;
                poutdata = new double[len];
                for (int i = 0; i < len; ++i)
                {
                    poutdata[i] = Math.Sqrt(poutampr[i] * poutampr[i] + poutampi[i] * poutampi[i]);
                }
                return poutdata;
            }

        }
        /// <summary>
        /// Fails with 0 and null outputs if the native call returns 0 or if the chosen block has
        /// fewer than two points. Otherwise it returns the native result along with copies of that
        /// block.
        /// </summary>
        public static int GetDampData(int nPeakDamp ,double[] pEstimateXPos,double[] pEstimateDamp ,out double[]pPolyXPos ,out double[] pPolyDamp)
        {
            int ok;
            // The native call fills this buffer, which holds exactly nPeakDamp values. A negative
            // nPeakDamp makes this allocation throw.
            double[] EstimatePolyDamp = new double[nPeakDamp];
            ok = EFDD.GetDampData(nPeakDamp, pEstimateXPos, pEstimateDamp, EstimatePolyDamp);
            if (ok == 0)
            {
                pPolyXPos = null;
                pPolyDamp = null;
                return 0;
            }
            // These defaults stay when no element differs, so the full range 0..nPeakDamp-1 is
            // copied.
            int nStartPos = 0, nEndPos = nPeakDamp - 1;
            bool bfind=true;
            // Both input arrays need at least nPeakDamp entries, or indexing throws.
            for (int i = 0; i < nPeakDamp; ++i)
            {
                // Uses exact double equality. A later differing run resets nStartPos, so the last
                // run wins; with 8 points and differences at 2..5 only, the block is 2..5.
                if (pEstimateDamp[i] != EstimatePolyDamp[i])
                {
                    if (bfind)
                    {
                        nStartPos = i;
                        nEndPos = nPeakDamp - 1;
                        bfind = false;
                    }
                }
                else if (!bfind)
                {
                    // The run ends just before the first equal element that follows it.
                    nEndPos = i - 1;
                    bfind = true;
                }
            }
            // A single differing point, for example only at index 7 of 8, gives start equal to end
            // and is rejected.
            if (nStartPos >= nEndPos)
            {
                pPolyXPos = null;
                pPolyDamp = null;
                return 0;
            }
            else
            {
                int nMaxPeakDampArraylen;
                nMaxPeakDampArraylen=nEndPos - nStartPos+1;
                pPolyXPos = new double[nMaxPeakDampArraylen];
                pPolyDamp = new double[nMaxPeakDampArraylen];
                for (int i = nStartPos; i <= nEndPos; ++i)
                {
                    pPolyXPos[i - nStartPos] = pEstimateXPos[i];
                    pPolyDamp[i - nStartPos] = EstimatePolyDamp[i];
                }
            }
            return ok;

        }
    }
}
