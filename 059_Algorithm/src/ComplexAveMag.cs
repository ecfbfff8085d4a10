/*
 * Builds a magnitude array from complex input by loading it into a ComplexAverage with the
 * requested averaging type, reading its amplitudes into the inherited buffer, then passing that
 * buffer through Spectrum.CalSpectrum.
 */
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public class ComplexAveMag : ComplexMag
    {
        private ComplexAverage m_ComplexAverage = new ComplexAverage();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] CalMag(fcomplex[] fcData, float freq, int blockSize, AVERAGE_TYPE m_nAverageType, int m_nSpectrumType, int m_nWinType)
        {
            this.AllocBuffer(blockSize);
            this.m_ComplexAverage.SetAttribute(blockSize, m_nAverageType, 0);
            this.m_ComplexAverage.SetPrepResult(fcData, blockSize, 0);
            this.m_ComplexAverage.GetAmp(this.m_BufferData);
            Spectrum.CalSpectrum(m_nSpectrumType, this.m_BufferData, blockSize, 0, freq, m_nWinType);
            // The returned array is the shared buffer, so the next call with the same blockSize
            // overwrites it.
            return this.m_BufferData;
        }
    }
}
