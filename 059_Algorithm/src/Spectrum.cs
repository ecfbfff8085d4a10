using System;

namespace Algorithm
{
    public class Spectrum
    {
        public const int SPECTRUM_TYPE_EU = 0;
        public const int SPECTRUM_TYPE_EUrms = 1;
        public const int SPECTRUM_TYPE_EUEU = 2;
        public const int SPECTRUM_TYPE_EUrmsEUrms = 3;
        public const int SPECTRUM_TYPE_EUEUHZ = 4;
        public const int SPECTRUM_TYPE_EUrmsEUrmsHZ = 5;
        public const int SPECTRUM_TYPE_EURootHZ = 6;
        public const int SPECTRUM_TYPE_EUrmsRootHZ = 7;
        public const int SPECTRUM_TYPE_EU2 = 8;


        /// <summary>
        /// Converts an amplitude spectrum in place into the unit chosen by nSpectrumType; an
        /// unknown type leaves the data untouched.
        /// </summary>
        public static void CalSpectrum(
            int nSpectrumType, 
            float[] fltData, 
            int nAnalysisBlockSize, 
            int nOffset, 
            float fltFreq, 
            int nWinType)
        {
            // Bin width must use the block size before it is shifted by the offset; at 1000 Hz
            // over 500 points each bin is 2 Hz.
            double d_freq = fltFreq / nAnalysisBlockSize;
            // From here the block size is an end index, so the loops touch fltData[nOffset] up to
            // fltData[nOffset + size - 1] in place.
            nAnalysisBlockSize += nOffset;

            switch (nSpectrumType)
            {
                case SPECTRUM_TYPE_EU://幅值谱
                    break;
                case SPECTRUM_TYPE_EUrms://有效值谱
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / Math.Sqrt(2));
                    break;
                case SPECTRUM_TYPE_EUEU://幅值自功率谱
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i]);
                    break;
                case SPECTRUM_TYPE_EUrmsEUrms://有效值自功率谱
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / 2);
                    break;
                case SPECTRUM_TYPE_EUEUHZ://幅值功率谱密度
                    // Density divides power by the effective noise bandwidth, which is the window
                    // factor times the bin width; Hanning with 2 Hz bins divides by 3.
                    double d_div = GetWinBandCoef(nWinType);
                    d_div = d_div * d_freq;
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EUrmsEUrmsHZ://有效值功率谱密度
                    d_div = GetWinBandCoef(nWinType);
                    d_div = d_div * 2 * d_freq;
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EURootHZ://幅值谱密度
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / Math.Sqrt(d_freq));
                    break;
                case SPECTRUM_TYPE_EUrmsRootHZ://有效值谱密度
                    d_div = Math.Sqrt(2) * Math.Sqrt(d_freq);
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] / d_div);
                    break;
                case SPECTRUM_TYPE_EU2:
                    for (int i = nOffset; i < nAnalysisBlockSize; i++)
                        fltData[i] = Convert.ToSingle(fltData[i] * 2);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns the noise bandwidth factor in bins for a window type; exponent, force, hann,
        /// kaiser and any unknown value fall back to 1.0, as for a rectangle.
        /// </summary>
        public static float GetWinBandCoef(int nWinType)
        {
            float winbandcoef = 1.0f;

            WIN_TYPE wintype = (WIN_TYPE)nWinType;
            switch (wintype)
            {
                case WIN_TYPE.WIN_TYPE_RECTANGLE: winbandcoef = 1.0f; break;
                case WIN_TYPE.WIN_TYPE_HANNING: winbandcoef = 1.5f; break;
                case WIN_TYPE.WIN_TYPE_HAMMING: winbandcoef = 1.362825f; break;
                case WIN_TYPE.WIN_TYPE_FLATTOP: winbandcoef = 3.769786f; break;
                case WIN_TYPE.WIN_TYPE_TRIANGLE: winbandcoef = 1.333333f; break;
                case WIN_TYPE.WIN_TYPE_BLACKMAN: winbandcoef = 1.726757f; break;
                default: break;
            }

            return winbandcoef;
        }
    }
}
