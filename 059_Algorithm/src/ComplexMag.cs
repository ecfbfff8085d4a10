/*
 * Base for the magnitude calculators: it owns a float buffer that subclasses size with
 * AllocBuffer, fill and return, and converts interleaved real/imaginary floats into fcomplex
 * values.
 */
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public abstract class ComplexMag
    {
        protected float[] m_BufferData;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static fcomplex[] GetComplex(float[] datas, int blockSize)
        {
            // Null, empty or odd-length input yields an empty array rather than throwing.
            if (datas == null || datas.Length == 0 || (datas.Length % 2) != 0)
            {
                return new fcomplex[0];
            }
            fcomplex[] fcomplexes = new fcomplex[blockSize];
            int dataCount = datas.Length;
            // Pairs are read in order, e.g. {1,2,3,4} with blockSize 4 gives 1+2i, 3+4i and two
            // zero entries; blockSize must be at least half the input length or indexing throws.
            for (int i = 0; i < (dataCount / 2); i++)
            {
                fcomplexes[i].re = datas[2 * i];
                fcomplexes[i].im = datas[(2 * i) + 1];
            }
            return fcomplexes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AllocBuffer(int nAnalysisFFTBlockSize)
        {
            // The buffer is reused while the size is unchanged, so callers holding an earlier
            // result see it overwritten.
            if (this.m_BufferData == null || this.m_BufferData.Length != nAnalysisFFTBlockSize)
            {
                this.m_BufferData = new float[nAnalysisFFTBlockSize];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ComplexMag() { }
    }
}
