/*
 * Computes a magnitude array from complex input without averaging: FFT takes the data, its
 * amplitudes fill the inherited buffer, and Spectrum.CalSpectrum is applied to that buffer before
 * it is returned.
 */
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class ComplexRealMag : ComplexMag
    {
        private FFT m_FFT = new FFT();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] CalMag(fcomplex[] fcData, float freq, int blockSize, int m_nSpectrumType, int m_nWinType)
        {
            this.AllocBuffer(blockSize);
            this.m_FFT.SetfComplexData(blockSize, fcData);
            this.m_FFT.GetAmple(this.m_BufferData);
            Spectrum.CalSpectrum(m_nSpectrumType, this.m_BufferData, blockSize, 0, freq, m_nWinType);
            return this.m_BufferData;
        }
    }
}
